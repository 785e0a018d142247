namespace torneTec.PlatformObjects.FlexRay
{
  using System.Runtime.InteropServices;

  using torneTec.PlatformManagement.Automation;

  /// <summary>
  /// A FlexRay interface of a vendor, with its controllers. It is created around the controller
  /// record that first names it; further controllers of the same interface are added to
  /// <see cref="Controllers"/>.
  /// </summary>
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.AutoDispatch)]
  [ComDefaultInterface(typeof(IPmFlexRayInterface))]
  [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  public class PmFlexRayInterface : IPmFlexRayInterface
  {
    private string m_Name;

    private string m_SerialNumber;

    private PmFlexRayInterfaceVendor m_Vendor;

    private PmFlexRayControllers m_Controllers;

    public PmFlexRayInterface(DeviceExtensionBase basePlatform, FlexRayCtrInfo ctrInfo, PmFlexRayInterfaceVendor vendor)
    {
      this.m_Name = ctrInfo.InterfaceName;
      this.m_SerialNumber = ctrInfo.InterfaceSerialNumber;
      this.m_Vendor = vendor;
      // The controller of the record is at position 0.
      this.m_Controllers = new PmFlexRayControllers(basePlatform, vendor);
      this.m_Controllers.Add(new PmFlexRayController(basePlatform, ctrInfo.CtrIndex, this));
    }

    public override string ToString()
    {
      return this.Name;
    }

    /// <summary>
    /// Interfaces are equal when vendor, name and serial number are.
    /// </summary>
    public override bool Equals(object obj)
    {
      PmFlexRayInterface other = obj as PmFlexRayInterface;
      return other != null && this.m_Vendor.Equals(other.Vendor) && this.m_Name == other.Name && this.m_SerialNumber == other.SerialNumber;
    }

    public override int GetHashCode()
    {
      return (this.m_SerialNumber ?? "").GetHashCode();
    }

    public PmFlexRayControllers Controllers
    {
      get { return this.m_Controllers; }
    }

    public string Name
    {
      get { return this.m_Name; }
    }

    public string SerialNumber
    {
      get { return this.m_SerialNumber; }
    }

    public PmFlexRayInterfaceVendor Vendor
    {
      get { return this.m_Vendor; }
    }
  }
}
