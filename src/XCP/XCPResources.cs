/*
 * Exposes the CAL_PAG, DAQ, STIM and PGM resource states of an XCP platform's device to COM
 * automation clients and to a property grid, where they show as a row of four LEDs. The public
 * properties ask the device on every read and cast its integer answer to ECUStateFlag; nothing is
 * cached. The explicit IPmXCPResources getters move the call onto the STA thread when needed and
 * then read the matching public property inside an AutomationFlag scope. The LED members map
 * indices 0 to 3 to a resource, a colour and a localized label. UpdateGridProperty raises
 * PropertyChanged so the grid can refresh.
 */
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using XcpDevice = torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;

namespace torneTec.PlatformObjects.XCP
{
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.ComDefaultInterfaceAttribute(typeof(IPmXCPResources))]
  public class XCPResources : IPmXCPResources, System.ComponentModel.INotifyPropertyChanged, ILedDisplay
  {
    /// <summary>
    /// Its Device is cast to XcpDevice.IXcpPlatformBase on every property read, so an explicit cast
    /// that fails throws InvalidCastException at read time, not at construction.
    /// </summary>
    private XcpBasePlatform m_platform;
    /// <summary>
    /// Each instance has its own invoker, and all four interface getters use it to decide whether a
    /// call must be marshalled.
    /// </summary>
    private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();

    public XCPResources(XcpBasePlatform platform)
    {
      m_platform = platform;
    }

    #region IPmXCPResources Members

    torneTec.PlatformManagement.Automation.ECUStateFlag IPmXCPResources.CAL_PAG
    {
      get
      {
        // When marshalling is required, Call runs a lambda that calls this same interface getter
        // again, and that second call does the actual read.
        if (m_STAInvoker.InvokeRequired)
          return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<ECUStateFlag>(() => ((IPmXCPResources)this).CAL_PAG));
        ECUStateFlag state;
        // The scope is disposed by the using block even if the device call throws.
        using (new torneTec.Common.Automation.AutomationFlag(true))
        {
          state = CAL_PAG;
        }
        return state;
      }
    }

    torneTec.PlatformManagement.Automation.ECUStateFlag IPmXCPResources.DAQ
    {
      get
      {
        // Uses the same marshal-then-flagged-read pattern as CAL_PAG, reading DAQ.
        if (m_STAInvoker.InvokeRequired)
          return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<ECUStateFlag>(() => ((IPmXCPResources)this).DAQ));
        ECUStateFlag state;
        using (new torneTec.Common.Automation.AutomationFlag(true))
        {
          state = DAQ;
        }
        return state;
      }
    }

    torneTec.PlatformManagement.Automation.ECUStateFlag IPmXCPResources.STIM
    {
      get
      {
        // Uses the same pattern, reading STIM.
        if (m_STAInvoker.InvokeRequired)
          return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<ECUStateFlag>(() => ((IPmXCPResources)this).STIM));
        ECUStateFlag state;
        using (new torneTec.Common.Automation.AutomationFlag(true))
        {
          state = STIM;
        }
        return state;
      }
    }

    torneTec.PlatformManagement.Automation.ECUStateFlag IPmXCPResources.PGM
    {
      get
      {
        // Uses the same pattern, reading PGM.
        if (m_STAInvoker.InvokeRequired)
          return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<ECUStateFlag>(() => ((IPmXCPResources)this).PGM));
        ECUStateFlag state;
        using (new torneTec.Common.Automation.AutomationFlag(true))
        {
          state = PGM;
        }
        return state;
      }
    }

    #endregion

    #region IResources Members

    /// <summary>
    /// The display name and description come from resource keys. SortOrder gives CAL_PAG -1, DAQ
    /// -2, PGM -3 and STIM -4.
    /// </summary>
    [LocalizableDisplayNameAttribute("XCP_PLATFORM_RSRCCALPAG_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [LocalizableDescription("XCP_PLATFORM_RSRCCALPAG_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [HelpID(50343978)]
    [SortOrder(-1)]
    public torneTec.PlatformManagement.Automation.ECUStateFlag CAL_PAG
    {
      get 
      {
        XcpDevice.IXcpPlatformBase devPltf = (XcpDevice.IXcpPlatformBase)m_platform.Device;
        // The integer is cast to the enum without a range check, so an unlisted value passes
        // through and GetLedColor shows it as Gray.
        int resourceState = devPltf.RsrcCALPAGAvailable();
        return (ECUStateFlag)resourceState;
      }
    }

    [LocalizableDisplayNameAttribute("XCP_PLATFORM_RSRCDAQ_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [LocalizableDescription("XCP_PLATFORM_RSRCDAQ_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [HelpID(50343979)]
    [SortOrder(-2)]
    public torneTec.PlatformManagement.Automation.ECUStateFlag DAQ
    {
      get 
      {
        XcpDevice.IXcpPlatformBase devPltf = (XcpDevice.IXcpPlatformBase)m_platform.Device;
        int resourceState = devPltf.RsrcDAQAvailable();
        return (ECUStateFlag)resourceState;
      }
    }

    [LocalizableDisplayNameAttribute("XCP_PLATFORM_RSRCSTIM_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [LocalizableDescription("XCP_PLATFORM_RSRCSTIM_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [HelpID(50343981)]
    [SortOrder(-4)]
    public torneTec.PlatformManagement.Automation.ECUStateFlag STIM
    {
      get
      {
        XcpDevice.IXcpPlatformBase devPltf = (XcpDevice.IXcpPlatformBase)m_platform.Device;
        int resourceState = devPltf.RsrcSTIMAvailable();
        return (ECUStateFlag)resourceState;
      }
    }

    [LocalizableDisplayNameAttribute("XCP_PLATFORM_RSRCPGM_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [LocalizableDescription("XCP_PLATFORM_RSRCPGM_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    [HelpID(50343980)]
    [SortOrder(-3)]
    public torneTec.PlatformManagement.Automation.ECUStateFlag PGM
    {
      get 
      {
        XcpDevice.IXcpPlatformBase devPltf = (XcpDevice.IXcpPlatformBase)m_platform.Device;
        int resourceState = devPltf.RsrcPGMAvailable();
        return (ECUStateFlag)resourceState;
      }
    }
    #endregion

    #region ILedDisplay
    /// <summary>
    /// The fixed count of 4 must match the cases in GetColor and GetString. Browsable(false) keeps
    /// it out of the grid.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int Count
    {
      get
      {
        return 4;
      }
    }

    /// <summary>
    /// LED order is 0 CAL_PAG, 1 DAQ, 2 PGM, 3 STIM, which differs from the SortOrder ranking. It
    /// must stay in step with GetString. Each call queries the device again, and an index outside 0
    /// to 3 gives Gray instead of throwing.
    /// </summary>
    public System.Drawing.Color GetColor(int index)
    {
      switch (index)
      {
        case 0:
          return GetLedColor(this.CAL_PAG);
        case 1:
          return GetLedColor(this.DAQ);
        case 2:
          return GetLedColor(this.PGM);
        case 3:
          return GetLedColor(this.STIM);
        default:
          return System.Drawing.Color.Gray;
      }
    }

    public string GetString(int index)
    {
      // Labels follow the same index order as GetColor, so index 2 gives the PGM label next to the
      // PGM colour. Any other index gives an empty string.
      switch (index)
      {
        case 0:
          return torneTec.PlatformObjects.XCP.Resources.XcpResources.XCP_PLATFORM_RSRCCALPAG_DISPLAYNAME;
        case 1:
          return torneTec.PlatformObjects.XCP.Resources.XcpResources.XCP_PLATFORM_RSRCDAQ_DISPLAYNAME;
        case 2:
          return torneTec.PlatformObjects.XCP.Resources.XcpResources.XCP_PLATFORM_RSRCPGM_DISPLAYNAME;
        case 3:
          return torneTec.PlatformObjects.XCP.Resources.XcpResources.XCP_PLATFORM_RSRCSTIM_DISPLAYNAME;
        default:
          return string.Empty;
      }
    }

    private System.Drawing.Color GetLedColor(torneTec.PlatformManagement.Automation.ECUStateFlag value)
    {
      // ECURSRC_NOK gives Red and ECURSCR_AVAIL gives Green. Any other state, including an
      // unlisted cast value, gives Gray. For example, a DAQ read that returns the available flag
      // lights LED 1 green.
      switch (value)
      {
        case torneTec.PlatformManagement.Automation.ECUStateFlag.ECURSRC_NOK:
          return System.Drawing.Color.Red;
        case torneTec.PlatformManagement.Automation.ECUStateFlag.ECURSCR_AVAIL:
          return System.Drawing.Color.Green;
        default:
          return System.Drawing.Color.Gray;
      }
    }

    /// <summary>
    /// The grid draws each LED cell anchored at the bottom left.
    /// </summary>
    public CellAlignment CellAlignment
    {
      get { return torneTec.Visualization.PropertyGrid.CellAlignment.LeftBottom; }
    }

    /// <summary>
    /// The grid shows both the LED image and its label.
    /// </summary>
    public ImageTextRelation ImageTextRelation
    {
      get { return torneTec.Visualization.PropertyGrid.ImageTextRelation.ImageAndText; }
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public void UpdateGridProperty(string propertyName)
    {
      // When there are no subscribers the event is null and the call does nothing. The name passed
      // should be a property name such as "DAQ" so the grid refreshes the right row.
      if (this.PropertyChanged != null)
        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }

    #endregion
  }
}
