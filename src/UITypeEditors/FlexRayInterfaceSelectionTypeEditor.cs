/*
 * Provides a modal property-grid editor for FlexRay interface selections. EditValue remembers the
 * first device extension among the edited objects, then shows the selection dialog. While the
 * dialog is open, its help requests go to that device, with the dialog's window handle as parent.
 * The device field links EditValue and the help handler, so it must be set before the dialog
 * opens.
 */
namespace torneTec.PlatformObjects.UITypeEditors
{
  using System;
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Drawing.Design;
  using System.Windows.Forms;
  using torneTec.PlatformObjects.FlexRay;

  /// <summary>
  /// Improved visualization of <see cref="PmFlexRayInterfaceSelection" />.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "C")]
  public class FlexRayInterfaceSelectionTypeEditor : UITypeEditor
  {
    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "m_Device", Justification = "Microsoft is wrong")]
    private DeviceExtensionBase m_Device;

    /// <summary>
    /// Activates the dialog for editing the interfaces.
    /// </summary>
    [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters")]
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // Multi-selection in the property grid yields an object array; a single selected object is
      // looked up as an array of one.
      var instance = context.Instance as object[] ?? new[] { context.Instance };
      if (instance != null)
      {
        foreach (var current in instance)
        {
          if (current is DeviceExtensionBase)
          {
            // The first device found wins; if none of the selected objects is a device, the field
            // keeps whatever it held before.
            this.m_Device = (DeviceExtensionBase)current;
            break;
          }
        }
      }

      using (var dlg = new FlexRayInterfaceSelectionDialog(value as PmFlexRayInterfaceSelection))
      {
        // The handler is attached only for the duration of ShowDialog, so help requests reach this
        // editor only while this modal session runs.
        dlg.HelpRequested += this.OnHelpRequested;
        dlg.ShowDialog();
        dlg.HelpRequested -= this.OnHelpRequested;
      }

      // The same reference is handed back and the dialog's result is not checked, so the grid
      // receives no new object.
      return value;
    }

    /// <summary>
    /// Returns <see cref="UITypeEditorEditStyle.Modal" />.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.Modal;
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    private void OnHelpRequested(object sender, HelpEventArgs e)
    {
      if (this.m_Device != null)
      {
        // When the sender is not a form, IntPtr.Zero is passed and help opens without an owner
        // window.
        IntPtr parent = IntPtr.Zero;
        var senderAsForm = sender as Form;
        if (senderAsForm != null)
        {
          parent = senderAsForm.Handle;
        }

        var flexRayHelpIdEventArgs = e as HelpIdEventArgs; 
        if (flexRayHelpIdEventArgs != null)
        {
          this.m_Device.DisplayHelpMessage(string.Empty, flexRayHelpIdEventArgs.HelpId, parent);
          flexRayHelpIdEventArgs.Handled = true;
        }
        else
        {
          // Only requests carrying a help id can be shown through the device; other requests stay
          // unhandled for default processing.
          e.Handled = false;
        }
      }
    }
  }
}
