using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using torneTec.PlatformObjects.Ethernet.Resources;
using System.Drawing.Design;

namespace torneTec.PlatformObjects.UITypeEditors
{
    /// <summary>
    /// A custom UI type editor for opening a dialog for a Ethernet logfiles directory.
    /// </summary>
    public class LogFilesDirectoryDialogUIEditor : UITypeEditor
    {
        #region Methods

        /// <summary>
        /// Edits the specified object's value using the editor style indicated by GetEditStyle. 
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // If no folder is chosen, the incoming value is returned as text, so the property
            // keeps its old value.
            string returnValue = null;
            FolderBrowserDialog dialog = new FolderBrowserDialog();

            // A null value or a path that does not exist is not preset
            // and the dialog opens at its default folder.
            if (value != null && Directory.Exists(value.ToString()))
            {
                dialog.SelectedPath = value.ToString();
            }

            // The dialog is never disposed here.
            if (DialogResult.OK == dialog.ShowDialog())
            {
                returnValue = dialog.SelectedPath;
            }
            else
            {
                returnValue = value != null ? value.ToString() : null;
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the editor style used by the EditValue method. 
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <returns>A UITypeEditorEditStyle value that indicates the style of editor used by EditValue. If the UITypeEditor does not support this method, then GetEditStyle will return None.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        #endregion
    }
}
