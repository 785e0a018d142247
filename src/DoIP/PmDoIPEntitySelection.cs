using NLog;
using torneTec.Common.Automation;
using torneTec.Common.ManagedResources;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.KLine;
using torneTec.ExceptionLogger;

namespace torneTec.PlatformObjects.DoIP
{
  /// <summary>
  /// Represents the Ethernet interface selection for a defined device. 
  /// The interface selection defines if one interface is allocated automatically (default - <see cref="PmDoIPEntitySelection.AutomaticAssignment"/>), or a defined interface is selected.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
  [System.Runtime.InteropServices.ComDefaultInterface(typeof(IPmDoIPEntitySelection))]
  public class PmDoIPEntitySelection : IPmDoIPEntitySelection, IEthernetInterfaceSelectionAccess, IInterfaceSelectionAccess
  {
    /// <summary>
    /// Source for UpdateAvailableChannelsAndCurrentSelection and the connection-state check; set
    /// once in the constructor.
    /// </summary>
    private readonly IEthernetInterfaceInformations informations;
    private bool automaticAssignment;
    private bool valid;

    #region STA-Support

    /// <summary>
    /// Holds platform object STA invoker instance.
    /// </summary> 
    private STAInvoker m_STAInvoker = new STAInvoker();

    #endregion

    /// <summary>
    /// Ethernet interface selection constructor
    /// </summary>
    /// <param name="informations"></param>
    internal PmDoIPEntitySelection(IEthernetInterfaceInformations informations)
    {
      this.informations = informations;
      // New selections start with automatic assignment on and valid until a caller clears Valid.
      this.automaticAssignment = true;
      this.valid = true;
    }

    /// <summary>
    /// Gets the value that indicates if the interface is automatically assigned to the target application by the platform management.
    /// </summary>
    /// <value>
    /// True if automatic assignment is activated (default).
    /// </value>
    bool IPmDoIPEntitySelection.AutomaticAssignment
    {
      get
      {
        // COM callers can arrive on another thread; the call is re-dispatched through the STA
        // invoker, which runs this same getter again on the STA thread.
        if (m_STAInvoker.InvokeRequired)
        {
          return m_STAInvoker.Call<bool>(()=>((IPmDoIPEntitySelection)this).AutomaticAssignment);
        }
        else
        {
          // The automation flag makes ThrowIfInvalid throw for an invalidated object while an automation
          // client is reading, but not for in-process reads.
          using (new AutomationFlag(true))
          {
            return this.AutomaticAssignment;
          }
        }
      }
    }

    /// <summary>
    /// Gets the value that indicates if the interface is automatically assigned to the target application by the platform management.
    /// </summary>
    /// <value>
    /// True if automatic assignment is activated (default).
    /// </value>
    public bool AutomaticAssignment
    {
      get
      {
        // Throws only when invalid and automated, otherwise returns the stored value even for an
        // invalid object.
        ThrowIfInvalid();
        return automaticAssignment;
      }
    }

    /// <summary>
    /// Returns the <see cref="PmDoIPEntitySelection"/> object.
    /// </summary>
    /// <remarks>
    /// Forthwith this object and the returned object are identical.
    /// </remarks>
    public IPmDoIPEntitySelection InterfaceSelection
    {
      get { return this; }
    }

    /// <summary>
    /// Gets whether the object is valid or not.
    /// The object is valid if it has never been changed by a device replacement.
    /// </summary>
    public bool Valid
    {
      get { return valid; }
      set { valid = value; }
    }

    /// <summary>
    /// Updates the current selection from the interface informations.
    /// </summary>
    public void UpdateAvailableChannelsAndCurrentSelection()
    {
      // Pulls Automatic from the informations object; an invalid object reached through automation
      // throws before anything is copied.
      ThrowIfInvalid();
      automaticAssignment = informations.Automatic;
    }

    /// <summary>
    /// Throws a COMException unless the device is in the Disconnected state, for operations that
    /// need the device offline.
    /// </summary>
    internal void CheckDisconnected()
    {
      if (informations.ConnectionState != ConnectionState.Disconnected)
        throw new System.Runtime.InteropServices.COMException(KLine.Resources.KLineResources.EXCEPTION_DEVICE_NOT_DISCONNECTED);
    }

    /// <summary>
    /// Guards public reads; the HRESULT is passed as a signed int to the COMException.
    /// </summary>
    private void ThrowIfInvalid()
    {
      if (!valid && AutomationFlag.IsAutomated)
        throw new System.Runtime.InteropServices.COMException(Resource.Invalidobject, (int)KLineHelper.NativeRPCHResults.RPC_E_DISCONNECTED);
    }

  }
}
