namespace torneTec.PlatformObjects.FlexRay
{
  using System;
  using System.Runtime.InteropServices;

  using torneTec.Common.Automation;
  using torneTec.PlatformManagement.Automation;

  /// <summary>
  /// The class <c>PmFlexRayController</c> wraps the FlexRay controller object.
  /// </summary>
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.AutoDispatch)]
  [ComDefaultInterface(typeof(IPmFlexRayController))]
  [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  public class PmFlexRayController : FlexRayInterfaceSelectionlHelper, IPmFlexRayController
  {
    /// <summary>
    /// Platform Manager of the device containing the DAS FlexRay system.
    /// </summary>
    private DeviceExtensionBase m_BasePlatform;

    /// <summary>
    /// Returns the controller index.
    /// </summary>
    private int m_ControllerIndex;

    /// <summary>
    /// Instance of the <c>PmFlexRayInterface</c> object.
    /// </summary>
    private PmFlexRayInterface m_iFlexRayInterface;

    /// <summary>
    /// Wrapper for calls in STA apartment.
    /// </summary>
    private STAInvoker m_STAInvoker = new STAInvoker();

    /// <summary>
    /// Instantiate a new <c>PmFlexRayController</c> object.
    /// </summary>
    /// <param name="basePlatform">Platform Manager of the device containing the DAS FlexRay system.</param>
    /// <param name="controllerIndex">Controller index.</param>
    /// <param name="iFlexRayInterface">Instance of the <c>PmFlexRayInterface</c> object.</param>
    public PmFlexRayController(DeviceExtensionBase basePlatform, int controllerIndex, PmFlexRayInterface iFlexRayInterface)
      :
      base(basePlatform)
    {
      this.m_BasePlatform = basePlatform;
      this.m_ControllerIndex = controllerIndex;
      this.m_iFlexRayInterface = iFlexRayInterface;
    }

    /// <summary>
    /// Returns the concatenated string of <c>FlexRay Interface Vendor Name</c>, 
    /// <c>FlexRay Interface Model Name</c> and <c>Controller Index</c> 
    /// values of the <c>FlexRay Controller</c>.
    /// </summary>
    /// <returns>Concatenated string of vendor name, model name and controller index.</returns>
    public override string ToString()
    {
      return this.Interface.Vendor.Name
        + ", " + this.Interface.ToString() 
        + ", Controller " + this.ControllerIndex.ToString();
    }

    /// <summary>
    /// Gets the hash code of this object.
    /// </summary>
    /// <returns>A hash code of this object.</returns>
    public override int GetHashCode()
    {
      // The hash code is based on the controller index, which is part of every value compared by Equals.
      return this.m_ControllerIndex.GetHashCode();
    }

    /// <summary>
    /// Compares two objects.
    /// </summary>
    /// <param name="obj">The object to compare with this object.</param>
    /// <returns>true if both objects are equal, otherwise false.</returns>
    public override bool Equals(object obj)
    {
      // Equality compares the controller info built from index, interface name, serial number and
      // vendor name, so two distinct controller objects with the same values are equal.
      switch (Convert.GetTypeCode(obj))
      {
        case TypeCode.Object:
          // A FlexRayCtrInfo argument is compared directly, letting a controller match a raw info
          // record; when it does not match, the check continues to the next type test and then
          // returns false.
          if (typeof(FlexRayCtrInfo) == obj.GetType())
          {
            FlexRayCtrInfo ctrInfo = this.BuildCtrInfo();
            if (ctrInfo.Equals((FlexRayCtrInfo)obj))
            {
              return true;
            }
          }
          if (typeof(PmFlexRayController) == obj.GetType())
          {
            PmFlexRayController controller = (PmFlexRayController)obj;
            FlexRayCtrInfo ctrInfo = this.BuildCtrInfo();
            FlexRayCtrInfo ctrInfo2 = controller.BuildCtrInfo();
            if (ctrInfo.Equals(ctrInfo2))
            {
              return true;
            }
          }
          break;
        // Non-object arguments such as numbers or strings are treated as a controller index, for
        // example 2 or "2" both match controller index 2.
        default:
          // try to convert obj to int
          try
          {
            // Convert.ChangeType can also throw FormatException for text that is not a number or
            // OverflowException for values out of int range; only InvalidCastException is caught
            // here.
            int newIndex = (int)Convert.ChangeType(obj, typeof(int));
            if (this.ControllerIndex == newIndex)
            {
              return true;
            }
          }
          catch (System.InvalidCastException )
          {
            return false;
          }
          // An index that does not match ends in the reference comparison of the base class, which
          // is false for a boxed value.
          return base.Equals(obj);
      }
      return false;
    }

    /// <summary>
    /// Returns the controller index.
    /// </summary>
    /// <value>The controller index.</value>
    public int ControllerIndex
    {
      get
      {
        return this.m_ControllerIndex;
      }
    }

    /// <summary>
    /// Gets the <c>FlexRay Interface</c> object.
    /// </summary>
    /// <value>Instance of the <c>PmFlexRayInterface</c> object.</value>
    public PmFlexRayInterface Interface
    {
      get
      {
        return this.m_iFlexRayInterface;
      }
    }

    /// <summary>
    /// Selects this controller for use.
    /// </summary>
    public void Select()
    {
      // The device must be disconnected before the selection changes; this check runs before any
      // property is written.
      this.m_BasePlatform.CheckDeviceStateDisconnected();
      // Offline configuration and automatic assignment are switched off before the selected
      // controller is set, so the explicit selection is the one in effect.
      this.SetOfflineConfigurationProperty(false);
      this.SetAutomaticAssigmentProperty(false);
      this.SetSelectedDeviceControllerProperties(this.BuildCtrInfo());
    }

    /// <summary>
    /// Build the FlexRayCtrInfo structure
    /// </summary>
    /// <returns>the FlexRayCtrInfo structure</returns>
    private FlexRayCtrInfo BuildCtrInfo()
    {
      FlexRayCtrInfo ctrInfo = new FlexRayCtrInfo();
      ctrInfo.CtrIndex = this.m_ControllerIndex;
      // Building the info reads the interface and its vendor, so a controller without an interface
      // fails here and in Equals.
      ctrInfo.InterfaceName = this.m_iFlexRayInterface.Name;
      ctrInfo.InterfaceSerialNumber = this.m_iFlexRayInterface.SerialNumber;
      ctrInfo.VendorName = this.m_iFlexRayInterface.Vendor.Name;
      // User IDs are always written empty and marked unsupported, so they never take part in the
      // equality of two infos.
      ctrInfo.InterfaceUserID = "";
      ctrInfo.InterfaceSupportsUserID = false;

      return ctrInfo;
    }

    /// <summary>
    /// Gets the <c>FlexRay Interface</c> object.
    /// </summary>
    /// <value>Instance of the <c>PmFlexRayInterface</c> object.</value>
    IPmFlexRayInterface IPmFlexRayController.Interface
    {
      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmFlexRayInterface> interfaceGetter = new STAInvoker.STACallWrapper<IPmFlexRayInterface>(() => ((IPmFlexRayController)this).Interface);
          return this.m_STAInvoker.Call<IPmFlexRayInterface>(interfaceGetter);
        }
        IPmFlexRayInterface result;
        using (new AutomationFlag(true))
        {
          result = this.Interface;
        }
        return result;
      }
    }

    /// <summary>
    /// Returns the controller index.
    /// </summary>
    /// <value>The controller index.</value>
    int IPmFlexRayController.ControllerIndex
    {
      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<int> controllerIndexGetter = new STAInvoker.STACallWrapper<int>(() => ((IPmFlexRayController)this).ControllerIndex);
          return this.m_STAInvoker.Call<int>(controllerIndexGetter);
        }
        int result;
        using (new AutomationFlag(true))
        {
          result = this.ControllerIndex;
        }
        return result;
      }
    }

    /// <summary>
    /// Selects this controller for use.
    /// </summary>
    void IPmFlexRayController.Select()
    {
      // A call from another thread is forwarded to the STA thread, where it re-enters this method
      // and takes the locked-configuration check below.
      if (this.m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid selectCall = new STAInvoker.STACallWrapperVoid(() => ((IPmFlexRayController)this).Select());
        this.m_STAInvoker.Call(selectCall);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          // The lock state is shared through the app domain as a two-element array: a bool that is
          // false when configuration is locked, and the error message to report.
          object[] lockData = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
          if (lockData != null && lockData.Length == 2 && lockData[0] is bool && !(bool)lockData[0])
          {
            string errorMessage = lockData[1] as string;
            // A lock entry without a string message does not block selection; the call proceeds to
            // Select.
            if (errorMessage != null)
            {
              throw new InvalidOperationException(errorMessage);
            }
          }
          // Only the automation path checks the configuration lock; calling the public Select
          // directly bypasses it.
          this.Select();
        }
      }
    }
  }
}
