namespace torneTec.PlatformObjects.FlexRay
{
  using System;
  using System.Runtime.InteropServices;

  using torneTec.Common.Automation;
  using torneTec.PlatformManagement.Automation;

  /// <summary>
  /// The class <c>PmFlexRayInterfaceVendor</c> wraps an own FlexRay interface 
  /// device of a FlexRay interface manufacturer.
  /// </summary>
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.AutoDispatch)]
  [ComDefaultInterface(typeof(IPmFlexRayInterfaceVendor))]
  [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  public class PmFlexRayInterfaceVendor : IPmFlexRayInterfaceVendor
  {
    /// <summary>
    /// Manages the own FlexRay interface device of a FlexRay interface manufacturer.
    /// </summary>
    private DeviceExtensionBase m_BasePlatform;

    /// <summary>
    /// Name of the FlexRay interface manufacturer
    /// </summary>
    private string m_Name;

    /// <summary>
    /// Instance of the <c>PmFlexRayOfflineConfiguration</c>.
    /// </summary>
    private PmFlexRayOfflineConfiguration m_OfflineConfiguration;

    /// <summary>
    /// FlexRay interfaces managed in parallel to the FlexRay SW device of the FlexRay interface manufacturer.
    /// </summary>
    private PmFlexRayInterfaces m_AvailableFlexRayInterfaces;

    /// <summary>
    /// Wrapper for calls in STA apartment.
    /// </summary>
    private STAInvoker m_STAInvoker = new STAInvoker();

    /// <summary>
    /// Instantiate a new <c>PmFlexRayInterfaceVendor</c> object.
    /// </summary>
    /// <param name="basePlatform">Manages the own FlexRay interface device of a FlexRay interface manufacturer.</param>
    /// <param name="name">Name of the FlexRay interface manufacturer </param>
    public PmFlexRayInterfaceVendor(DeviceExtensionBase basePlatform, string name)
    {
      this.m_BasePlatform = basePlatform;
      this.m_Name = name;

      // The offline configuration and interface list are built once here and reuse the same base
      // platform, so the getters always return these same instances for the vendor's lifetime.
      this.m_OfflineConfiguration = new PmFlexRayOfflineConfiguration(this.m_BasePlatform, this);
      this.m_AvailableFlexRayInterfaces = new PmFlexRayInterfaces(this.m_BasePlatform, this);
    }

    /// <summary>
    /// Returns the <c>FlexRay Interface Manufacturer</c> name.
    /// </summary>
    /// <returns>FlexRay interface manufacturer name.</returns>
    public override string ToString()
    {
      return this.Name;
    }

    /// <summary>
    /// Gets the hash code of this object.
    /// </summary>
    /// <returns>A hash code of this object.</returns>
    public override int GetHashCode()
    {
      // The hash code stays reference-based, so two vendors that Equals treats as equal can still
      // hash differently.
      return base.GetHashCode();
    }

    /// <summary>
    /// Compares two objects.
    /// </summary>
    /// <param name="obj">The object to compare with this object.</param>
    /// <returns>true if both objects are equal, otherwise false.</returns>
    public override bool Equals(object obj)
    {
      // Equality depends on the name only; a vendor compares equal to another vendor with the same
      // name, or to a string holding that name. A null argument yields TypeCode.Empty and falls to
      // the default branch, returning false.
      switch (Convert.GetTypeCode(obj))
      {
        case TypeCode.Object:
          // Uses an exact type match, so instances of derived types are never treated as equal
          // here.
          if (typeof(PmFlexRayInterfaceVendor) == obj.GetType())
          {
            PmFlexRayInterfaceVendor vendor = (PmFlexRayInterfaceVendor)obj;
            if (vendor.Name ==  this.Name)
            {
              return true;
            }
            else
            {
              return false;
            }
          }
          break;
        case TypeCode.String:
          if (this.Name == (string)obj)
          {
            return true;
          }
          // A string that differs from the name reaches the reference comparison of the base
          // class, which returns false for a string argument.
          return base.Equals(obj);
        default:
          break;
      }
      return false;
    }
    
    /// <summary>
    /// Gets all FlexRay interfaces managed in parallel to the FlexRay SW device of the FlexRay interface manufacturer.
    /// </summary>
    /// <value>All FlexRay interfaces managed in parallel to the FlexRay SW device of the FlexRay interface manufacturer.</value>
    public PmFlexRayInterfaces AvailableInterfaces
    {
      get
      {
        return this.m_AvailableFlexRayInterfaces;
      }
    }

    /// <summary>
    /// Gets the name of the FlexRay interface manufacturer.
    /// </summary>
    /// <value>The name of the FlexRay interface manufacturer.</value>
    public string Name
    {
      get
      {
        return this.m_Name;
      }
    }

    /// <summary>
    /// Gets the offline interface of the FlexRay interface manufacturer.
    /// </summary>
    /// <value>Instance of the <c>FlexRayOfflineInterface</c>.</value>
    public PmFlexRayOfflineConfiguration OfflineConfiguration
    {
      get
      {
        return this.m_OfflineConfiguration;
      }
    }

    /// <summary>
    /// Gets the name of the FlexRay interface manufacturer.
    /// </summary>
    /// <value>The name of the FlexRay interface manufacturer.</value>
    string IPmFlexRayInterfaceVendor.Name
    {
      get
      {
        // When called from a thread other than the STA one, the same interface getter is re-run
        // through the invoker, which then takes the direct branch below.
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<string> nameGetter = new STAInvoker.STACallWrapper<string>(() => ((IPmFlexRayInterfaceVendor)this).Name);
          return this.m_STAInvoker.Call<string>(nameGetter);
        }
        string result;
        // The automation flag is held only while the public property is read, and disposing it
        // ends that scope even if the read throws.
        using (new AutomationFlag(true))
        {
          result = this.Name;
        }
        return result;
      }
    }

    /// <summary>
    /// Gets the offline interface of the FlexRay interface manufacturer.
    /// </summary>
    /// <value>Instance of the <c>FlexRayOfflineInterface</c>.</value>
    IPmFlexRayOfflineConfiguration IPmFlexRayInterfaceVendor.OfflineConfiguration
    {
      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          // Same marshalling pattern as the Name getter: re-enter through the interface so the STA
          // check and automation flag apply on the target thread.
          STAInvoker.STACallWrapper<IPmFlexRayOfflineConfiguration> offlineConfigurationGetter = new STAInvoker.STACallWrapper<IPmFlexRayOfflineConfiguration>(() => ((IPmFlexRayInterfaceVendor)this).OfflineConfiguration);
          return this.m_STAInvoker.Call<IPmFlexRayOfflineConfiguration>(offlineConfigurationGetter);
        }
        IPmFlexRayOfflineConfiguration result;
        using (new AutomationFlag(true))
        {
          result = this.OfflineConfiguration;
        }
        return result;
      }
    }

    /// <summary>
    /// Gets all FlexRay interfaces managed in parallel to the FlexRay SW device of the FlexRay interface manufacturer.
    /// </summary>
    /// <value>All FlexRay interfaces managed in parallel to the FlexRay SW device of the FlexRay interface manufacturer.</value>
    IPmFlexRayInterfaces IPmFlexRayInterfaceVendor.AvailableInterfaces
    {
      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          // The lambda casts to the interface so the explicit implementation is called again, not
          // the public property that skips the flag.
          STAInvoker.STACallWrapper<IPmFlexRayInterfaces> availableInterfacesGetter = new STAInvoker.STACallWrapper<IPmFlexRayInterfaces>(() => ((IPmFlexRayInterfaceVendor)this).AvailableInterfaces);
          return this.m_STAInvoker.Call<IPmFlexRayInterfaces>(availableInterfacesGetter);
        }
        IPmFlexRayInterfaces result;
        using (new AutomationFlag(true))
        {
          result = this.AvailableInterfaces;
        }
        return result;
      }
    }
  }
}
