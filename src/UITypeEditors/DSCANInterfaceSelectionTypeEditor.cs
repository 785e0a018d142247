/*
 * Lets a property grid edit a CAN interface selection in a modal dialog and writes the chosen
 * channel back into the edited object. EditValue first finds the device among the selected objects
 * and then shows the dialog. While the dialog is open, its help requests go to that device's help
 * display. Cancelling, or a value of any other type, returns the value unchanged.
 */
using System.ComponentModel;
using System.Drawing.Design;

using torneTec.PlatformObjects;
using torneTec.PlatformObjects.CAN;
using System.Windows.Forms;

namespace torneTec.PlatformObjects.UITypeEditors
{
  /// <summary>
  /// Implements the TypeEditor to display DS CAN Interface Selection dialog
  /// </summary>
  public class DSCANInterfaceSelectionTypeEditor : UITypeEditor
  {
    /// <summary>
    /// Set only by EditValue. It keeps the device from an earlier edit when the current selection
    /// holds none.
    /// </summary>
    private DeviceExtensionBase m_Device;

    public override object EditValue(ITypeDescriptorContext Context, System.IServiceProvider Provider, object Value)
    {
      // Only an object[] selection is scanned, and the first DeviceExtensionBase found wins. A
      // single selected object leaves m_Device as it was.
      if (Context.Instance is object[])
      {
        foreach (object item in ((object[])Context.Instance))
        {
          if (item is DeviceExtensionBase)
          {
            m_Device = (DeviceExtensionBase)item;
            break;
          }
        }
      }

      if (Value is torneTec.PlatformObjects.CAN.PmCANInterfaceSelection)
      {
        PmCANInterfaceSelection p = Value as PmCANInterfaceSelection;
        if (p != null)
        {
          DSCANInterfaceSelectionDialog dialog = new DSCANInterfaceSelectionDialog(p);
          // The help handler is attached only while the dialog is shown and is detached once
          // ShowDialog returns.
          dialog.HelpRequested += new HelpEventHandler(OnHelpRequested);
          DialogResult result = dialog.ShowDialog();
          dialog.HelpRequested -= new HelpEventHandler(OnHelpRequested);
          if (DialogResult.OK == result)
          {
            CANSelectedChannelIdentity selCh = dialog.GetSelectedChannel();
            // The channel is written into the same instance that came in. Returning that reference
            // hands the grid the object changed in place.
            p.WriteSelectedChannel(selCh);
            return p;
          }
        }
      }
      return Value;
    }

    /// <summary>
    /// Invokes the DS Interface selection dialog as a modal dialog
    /// </summary>
    /// <param name="Context"></param>
    /// <returns></returns>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext Context)
    {
      return UITypeEditorEditStyle.Modal;
    }

    /// <summary>
    /// Invokes vfg platform help
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnHelpRequested(object sender, HelpEventArgs e)
    {
      // With no device known, the event is left as it arrived and no help is shown.
      if (null != m_Device)
      {
        System.IntPtr wndHndl = System.IntPtr.Zero;
        Form frm = (sender as Form);
        if (frm != null)
        {
          wndHndl = frm.Handle;
        }

        // Only HelpIdEventArgs carry a help ID. Any other help event is marked unhandled, so
        // normal processing can take it.
        torneTec.PlatformObjects.Controls.HelpIdEventArgs helpId = e as torneTec.PlatformObjects.Controls.HelpIdEventArgs;
        if (helpId != null)
        {
          m_Device.DisplayHelpMessage("", helpId.HelpId, wndHndl);
          helpId.Handled = true;
        }
        else
        {
          e.Handled = false;
        }
      }
    }
  }
}
