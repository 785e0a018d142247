using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using torneTec.PlatformObjects.Ethernet.Resources;

namespace torneTec.PlatformObjects.Ethernet
{
    /// <summary>
    /// UITypeEditor class for the network adapter selection.
    /// </summary>
    public class NetworkAdapterSelectionUITypeEditor : UITypeEditor
    {
        #region Fields
        /// <summary>
        /// Holds the first DeviceExtensionBase found among the selected objects, so that help
        /// requests raised by the dialog can be forwarded to it.
        /// </summary>
        private DeviceExtensionBase m_Device = null;
        #endregion

        #region Methods

        /// <summary>
        /// Gets the editor style used by the <see cref="M:EditValue"></see> method. 
        /// </summary>
        /// <param name="context">An <see cref="T:ITypeDescriptorContext"></see> that can be used to gain additional context information.</param>
        /// <returns>A <see cref="T:UITypeEditorEditStyle"></see> value that indicates the style of editor used by <see cref="M:EditValue"></see>. If the <see cref="T:UITypeEditor"></see> does not support this method, then <see cref="M:GetEditStyle"></see> will return <see cref="F:None"></see>.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        /// <summary>
        /// Edits the specified object's value using the editor style indicated by <see cref="M:GetEditStyle"></see>. 
        /// </summary>
        /// <param name="context">An <see cref="T:ITypeDescriptorContext"></see> that can be used to gain additional context information.</param>
        /// <param name="provider">An <see cref="T:IServiceProvider"></see> that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // With a multi-selection the grid passes the instances as an object array; a single
            // instance is not an array and is taken directly.
            m_Device = context.Instance as DeviceExtensionBase;
            var deviceContext = context.Instance as object[];
            if(deviceContext != null)
            {
                foreach (object objectInstance in deviceContext)
                {
                    if (objectInstance is DeviceExtensionBase)
                    {
                        m_Device = (DeviceExtensionBase)objectInstance;
                        break;
                    }
                }
            }
            

            // The same NetworkAdapters instance is always returned; the choice takes effect
            // through adapter.Select() and not through a new property value.
            NetworkAdapters networkAdapters = value as NetworkAdapters;
            if (networkAdapters != null)
            {
                NetworkAdapterSelectionDialog dialog = new NetworkAdapterSelectionDialog(networkAdapters);
                dialog.HelpRequested += new HelpEventHandler(OnHelpRequested);

                DialogResult result = dialog.ShowDialog();

                // The handler is detached again so the dialog does not keep a reference to this
                // editor.
                dialog.HelpRequested -= new HelpEventHandler(OnHelpRequested);

                if (result == DialogResult.OK)
                {
                    NetworkAdapter adapter = dialog.GetSelectedAdapter();

                    if (adapter != null)
                    {
                        adapter.Select();
                    }
                }
            }

            return value;
        }
                
        void OnHelpRequested(object sender, HelpEventArgs e)
        {
            if (m_Device != null)
            {
                // Without a Form sender the help is shown with no owner window.
                IntPtr owner = IntPtr.Zero;

                Form form = sender as Form;

                
                
                if (form != null)
                {
                    owner = form.Handle;
                }
                HelpIdEventArgs helpEventArgs = e as HelpIdEventArgs;
                if (helpEventArgs != null)
                {
                    m_Device.DisplayHelpMessage("", helpEventArgs.HelpId, owner);
                    helpEventArgs.Handled = true;
                }
                else
                {
                    // Plain help requests are left unhandled so default help processing can still
                    // run.
                    e.Handled = false;
                }
                  
            }
        }

        #endregion
    }
}
