/*
 * A modal property-grid editor that lets the user pick a file, filtered to .dll files with an "all
 * files" fallback, and returns the chosen path. If the dialog is cancelled, the incoming value is
 * returned unchanged. GetEditStyle reports Modal, so the grid shows a button that calls EditValue.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace torneTec.PlatformObjects.UITypeEditors
{
   public class PathDialogUIEditor : UITypeEditor
    {
        #region Overriden UITypeEditor methods

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object name = value;
            //// open the fileDialog
            OpenFileDialog ofd = new OpenFileDialog();
                        
            if (value != null)
            {
                // The current value's text becomes the dialog's starting folder, so a null value
                // leaves the dialog's default location in place.
                ofd.InitialDirectory = value.ToString();
            }
           
            // Each filter is a display-text and pattern pair, and every part is separated by '|'.
            string dlls = "Dll(*.dll)|*.dll"
                        +"|All(*.*)|*.*";
            ofd.Filter = dlls;
            // name keeps the current value unless the user confirms with OK.
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                name = ofd.FileName;
            }
            return name;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }       
        #endregion
    }
}
