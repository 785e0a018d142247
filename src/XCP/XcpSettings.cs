/*
 * Exposes an XCP platform's settings both to a property grid and to COM automation. QuickStart and
 * PrepareQuickStart are read from and written to the platform's device properties by name. The
 * advanced, checksum and seed-and-key objects are created once in the constructor and returned as
 * they are. The two quick-start flags are kept mutually exclusive: setting one to true first sets
 * the other to false, and each setter calls CheckDeviceStateDisconnected before writing. The
 * explicit interface members hand the call to an STAInvoker when InvokeRequired is true; otherwise
 * they run the public member inside an AutomationFlag scope.
 */
using System;
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.Automation;
using System.ComponentModel;

namespace torneTec.PlatformObjects.XCP
{
	[System.Runtime.InteropServices.ComVisibleAttribute(true)]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
	[System.Runtime.InteropServices.ComDefaultInterfaceAttribute(typeof(IPmXCPSettings))]
	public class XcpSettings : IPmXCPSettings, INotifyPropertyChanged  
	{
    /// <summary>
    /// Platform whose device properties and connection state back every value here; it is also
    /// passed to each sub-settings object.
    /// </summary>
    private XcpBasePlatform m_platform; 
    private XCPSettingsAdvanced m_xcpSettingsAdvanced;   
    private XCPChecksumCalculation m_XcpChecksumCalculation;
    private XCPSeedAndKeySettings m_XcpSeedKeySettings;

    
    /// <summary>
    /// Each explicit interface member consults this invoker's InvokeRequired before running, so
    /// automation calls can be moved to the thread the invoker serves.
    /// </summary>
    private STAInvoker m_STAInvoker = new STAInvoker();


    /// <summary>
    /// All three sub-settings objects receive the same platform instance given here.
    /// </summary>
    public XcpSettings(XcpBasePlatform platform)
    {
      m_platform = platform; 
      m_xcpSettingsAdvanced = new XCPSettingsAdvanced(m_platform);      
      m_XcpChecksumCalculation = new XCPChecksumCalculation(m_platform);
      m_XcpSeedKeySettings = new XCPSeedAndKeySettings(m_platform);
    }

    /// <summary>
    /// UpdateProperty
    /// </summary>
    internal Int32 UpdateProperty(String propertyName)
    {
    // property changed event to update complete properties
    if( null != PropertyChanged )
    {
    // StoreDAQEnabled is the device property behind PrepareQuickStart, so a change to it is
    // reported under the grid property name; any other name raises nothing. The method returns 0
    // in every case, and raises nothing when there are no subscribers.
    if( propertyName.Equals("StoreDAQEnabled") )
    {
    PropertyChanged( this, new PropertyChangedEventArgs("PrepareQuickStart") );
    }
    }
    return (0);
    }

    #region IPmXcpSettings Members

    /// <summary>
    /// Reading ConnectionState
    /// </summary>
    /// <value>The connection state.</value>
    [Browsable(false)]
    public ConnectionState ConnectionState
    {
      get
      {
        // Defaults to Disconnected, so the getter still returns Disconnected if reading the
        // platform's state throws.
        Int32 conState = (Int32)ConnectionState.Disconnected;
        try 
        {

          conState = (Int32)m_platform.ConnectionState;
        }
        catch (Exception)
        {
          //here the exception should be ignored!
        }
        return (ConnectionState)conState;
      }
    }

    /// <summary>
    /// Gets the XCP settings advanced configuration object.
    /// </summary>
    /// <value>The advanced.</value>
    [SortOrder(50)]
    [HelpID(50344046)] 
    [LocalizableDescription("XCP_PLATFORM_XCPSETADV_descr", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [LocalizableDisplayName("XCP_PLATFORM_XCPSETADV_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public XCPSettingsAdvanced Advanced
    {
      get { return m_xcpSettingsAdvanced; }    

    }


    
    [SortOrder(150)]
    [HelpID(50344047)]
    [LocalizableDescription("XCP_PLATFORM_XCPCSCALC_DESCRIPTION",
      "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [LocalizableDisplayName("XCP_PLATFORM_XCPCSCALC_DISPLAYNAME",
      "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [TypeConverter(typeof(ExpandableObjectConverter))] 
    public XCPChecksumCalculation ChecksumCalculation
    {
      get { return m_XcpChecksumCalculation; }      
    }



    /// <summary>
    /// Gets or sets the quick start.
    /// </summary>
    /// <value>The quick start.</value>
    [SortOrder(200)]
    [LocalizableDescription("XCP_PLATFORM_QUICKSTART_DESCRIPTION",
      "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]

    [DependencyInvokeBindingAttribute("ConnectionState", ConnectionState.Disconnected)]
    [HelpID(50343996)]
    [LocalizableDisplayName("XCP_PLATFORM_QUICKSTART_DISPLAYNAME",
      "torneTec.PlatformObjects.XCP.Resources.XcpResources",
      "torneTec.PlatformBase")]
    public bool QuickStart
    {
      get
      {
        // Any nonzero device value reads as true, for example 1 gives true and 0 gives false.
        Int32 quickStart = (Int32)m_platform.GetPropertyValueFromDeviceProperty("QuickStartEnabled");
        return (quickStart == 0 ? false : true);
      }
      set
      {
        // The platform check runs before anything is written, so the paired flag is not cleared
        // unless this check passes.
        m_platform.CheckDeviceStateDisconnected();
        Object quickStart = (value == false ? 0 : 1);
        // if QuickStart activated, set PrepareQuickStart back to false, because both can't be true.
        if (true == value)
        {
          // This goes through the PrepareQuickStart setter, which writes StoreDAQEnabled as 0 and
          // raises its own change event; because it passes false, it does not set QuickStart back
          // and so does not recurse.
          PrepareQuickStart = false;
        }
        // The device stores the flag as the integer 0 or 1, not as a bool.
        m_platform.SetPropertyValueToDeviceProperties("QuickStartEnabled", quickStart);

        if (null != PropertyChanged)
        {
          PropertyChanged(this, new PropertyChangedEventArgs("QuickStart"));
        }
      }
    }
    
 
    /// <summary>
    /// Gets or sets the prepare quick start.
    /// </summary>
    /// <value>The prepare quick start.</value>
    [HelpID(50344048)]    
		[LocalizableDisplayName("IDS_DISPLAY_NAME_PREPARE_QUICKSTART",
			"torneTec.PlatformObjects.XCP.Resources.XcpResources",
			"torneTec.PlatformBase")]
    [SortOrder(210)]
    [LocalizableDescription("IDS_DESCRIPTION_PREPARE_QUICKSTART",
      "torneTec.PlatformObjects.XCP.Resources.XcpResources",
      "torneTec.PlatformBase")]
    [DependencyInvokeBindingAttribute("ConnectionState", ConnectionState.Disconnected)]

    public bool PrepareQuickStart
    {
      get
      {
        Int32 prepareQuickStart = (Int32)m_platform.GetPropertyValueFromDeviceProperty("StoreDAQEnabled");
        return (prepareQuickStart == 0 ? false : true);

      }
      set
      {
        // The paired flag is cleared only after this check, in the same way as in the QuickStart
        // setter.
        m_platform.CheckDeviceStateDisconnected();
        Object prepareQuickStart = (value == false ? 0 : 1);

        // if PrepareQuickStart activated, set QuickStart back to false, because both can't be true.
        if (true == value)
        {
          // Passing false means the QuickStart setter does not clear PrepareQuickStart again, so
          // the two setters do not call each other endlessly.
          QuickStart = false;
        }
        m_platform.SetPropertyValueToDeviceProperties("StoreDAQEnabled", prepareQuickStart);

        if (null != PropertyChanged)
        {
          PropertyChanged(this, new PropertyChangedEventArgs("PrepareQuickStart"));
        }
      }
    }

    /// <summary>
    /// Gets the XCP seed and key settings object.
    /// </summary>
    /// <value>The seed and key settings.</value>
    [HelpID(50344049)]
    [SortOrder(100)]    
		[LocalizableDisplayName("XCP_PLATFORM_XCPSEEDKEY_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [LocalizableDescription("XCP_PLATFORM_XCPSEEDKEY_descr", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public XCPSeedAndKeySettings SeedAndKeySettings
    {
      get { return m_XcpSeedKeySettings; }
    }
    #endregion



    IPmXCPSeedAndKeySettings IPmXCPSettings.SeedAndKeySettings {
      get {
        // When another thread is required, the lambda re-enters this same interface member through
        // the invoker and returns its result.
        if (this.m_STAInvoker.InvokeRequired) {
          STAInvoker.STACallWrapper<IPmXCPSeedAndKeySettings> call = new STAInvoker.STACallWrapper<IPmXCPSeedAndKeySettings>(() => ((IPmXCPSettings)this).SeedAndKeySettings);
          return m_STAInvoker.Call<IPmXCPSeedAndKeySettings>(call);
        }
        // The AutomationFlag scope is disposed when the getter returns, even if it throws.
        using (new AutomationFlag(true)) {
          return this.SeedAndKeySettings;
        }
      }
    }

    IPmXCPChecksumCalculation IPmXCPSettings.ChecksumCalculation {
      get {
        if (this.m_STAInvoker.InvokeRequired) {
          STAInvoker.STACallWrapper<IPmXCPChecksumCalculation> call = new STAInvoker.STACallWrapper<IPmXCPChecksumCalculation>(() => ((IPmXCPSettings)this).ChecksumCalculation);
          return m_STAInvoker.Call<IPmXCPChecksumCalculation>(call);
        }
        using (new AutomationFlag(true)) {
          return this.ChecksumCalculation;
        }
      }
    }

    bool IPmXCPSettings.QuickStart {
      get {
        if( this.m_STAInvoker.InvokeRequired ) {
          STAInvoker.STACallWrapper<bool> call = new STAInvoker.STACallWrapper<bool>(() => ((IPmXCPSettings)this).QuickStart);
          return m_STAInvoker.Call<bool>(call);
        }
        using( new AutomationFlag(true) ) {
          return this.QuickStart;
        }
      }
      set {
        if( this.m_STAInvoker.InvokeRequired ) {
          STAInvoker.STACallWrapperVoid<bool> call = new STAInvoker.STACallWrapperVoid<bool>(v => ((IPmXCPSettings)this).QuickStart = v);
          this.m_STAInvoker.Call<bool>(call, value);
        } else {
          // The flag is created and disposed by hand, so that the configuration check and the
          // assignment both run inside the same flag scope.
          AutomationFlag af = new AutomationFlag(true);
          try {
            // Configuration is blocked only when this AppDomain slot holds a two-element array
            // whose first item is the Boolean false and whose second item is a non-null string.
            // For example, {false, "msg"} throws InvalidOperationException("msg"), while {false,
            // null} or a missing slot lets the assignment go ahead.
            Object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as Object[];
            if( data != null && data.Length == 2 && data[0] is Boolean && (bool)data[0] == false ) {
              String errMsg = data[1] as String;
              if( errMsg != null ) {
                throw new InvalidOperationException(errMsg);
              }
            }
            // This is the same public setter the grid uses, so the disconnected check and the
            // clearing of PrepareQuickStart also apply to automation callers.
            this.QuickStart = value;
          } finally {
            // Disposing here ends the flag scope on both the normal path and the exception path.
            if( af != null ) ((IDisposable)af).Dispose();
          }
        }
      }
    }

    /// <summary>
    /// Returns the same advanced settings object as the public property, through the same thread
    /// and flag handling as the other getters.
    /// </summary>
    IPmXCPSettingsAdvanced IPmXCPSettings.Advanced {
      get {
        if (this.m_STAInvoker.InvokeRequired) {
          STAInvoker.STACallWrapper<IPmXCPSettingsAdvanced> call = new STAInvoker.STACallWrapper<IPmXCPSettingsAdvanced>(() => ((IPmXCPSettings)this).Advanced);
          return m_STAInvoker.Call<IPmXCPSettingsAdvanced>(call);
        }
        using (new AutomationFlag(true)) {
          return this.Advanced;
        }
      }
    }

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
	}

}
