/*
 * Wraps a device version stream and exposes its module version, its XML inventory text and a
 * parsed VersionInfo as properties for a property grid and for COM through
 * IPmInventoryInformation. The property-grid getters mostly swallow errors and fall back to
 * defaults or null. The explicit interface members first move the call onto the instance's own
 * STAInvoker thread if needed, then read the public property inside an AutomationFlag scope.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.DataTypes;

using torneTec.PlatformManagement.Automation;

using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.RDV.Resources;

namespace torneTec.PlatformObjects.RDV
{
  [ComDefaultInterface(typeof(IPmInventoryInformation))]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  [ComVisible(true)]
  public class InventoryInformation : IPmInventoryInformation
  {
    public InventoryInformation( IDeviceVersionStream stream)
    {
      m_stream = stream;
    }

    // Internal-Module-Version: Zeichenkette
    [LocalizableDisplayName("IDS_DISPLAY_NAME_VCM_MODULVERSION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [LocalizableDescription("IDS_DESCRIPTION_VCM_MODULVERSION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [HelpID(50343974)]
    public string InternalModuleVersion
    {
      get
      {
        // Starts from the common default, so a null stream or an early exception returns that. An
        // empty module version is replaced by the RDV default instead; a null one is passed
        // through, since only the empty string is compared.
        string retVal = CommonResources.IDS_DEFAULT_VALUE;
        try
        {
          if(null!=m_stream)
          {
            retVal = m_stream.ModuleVersion;

            if (string.Empty == retVal)
            {
              retVal = RDVResources.IDS_DEFAULT_VALUE;
            }
          }
        }
        catch (Exception)
        {
        }
        return retVal;
      }
    }

    [Browsable(false)]
    public string ModuleVersion
    {
      // No guard or fallback here: a null stream or a null version reaches the caller as an
      // exception.
      get { return m_stream.ModuleVersion.Trim(); }
    }

    [Browsable(false)]
    public string XMLInventoryInformation
    {
      get
      {
        string retVal = string.Empty;
        try
        {
          IStrings asciiStream = m_stream.VersionStream as IStrings;
          
          // The XML is taken from the last string of the stream, e.g. Count 3 reads Item(2). Only
          // ExternalException is caught, so other exceptions propagate.
          if (null != asciiStream && asciiStream.Count > 0)
          {
            retVal = asciiStream.Item(asciiStream.Count - 1);
          }
        }
        catch (ExternalException)
        {
        }
        return retVal;
      }
    }

    [LocalizableDisplayName("IDS_DISPLAY_NAME_VCM", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    public VersionInfo VersionInfo
    {
      get
      {
        try
        {
          // Any failure while parsing the stream yields null instead of an exception in the grid.
          return VersionInfo.CreateFromStream(m_stream);
        }
        catch (Exception)
        {
        }
        return null;
      }
    }

    #region IPmInventoryInformation Members
        string IPmInventoryInformation.XMLInventoryInformation
        {
            get
            {
                // The wrapper calls this same interface member again, so on the invoker's thread
                // InvokeRequired is false and the else branch does the work.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> callWrapper = new STAInvoker.STACallWrapper<string>(() => ((IPmInventoryInformation)this).XMLInventoryInformation);
                    return m_STAInvoker.Call(callWrapper);
                }
                else
                {
                    // The flag object is disposed when the using block ends, including when the
                    // getter throws.
                    using (new AutomationFlag(true))
                    {
                        return this.XMLInventoryInformation;
                    }
                }
            }
        }

        string IPmInventoryInformation.ModuleVersion
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> callWrapper = new STAInvoker.STACallWrapper<string>(() => ((IPmInventoryInformation)this).ModuleVersion);
                    return m_STAInvoker.Call(callWrapper);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.ModuleVersion;
                    }
                }
            }
        }
    #endregion

    private readonly IDeviceVersionStream m_stream;
    /// <summary>
    /// Each instance creates its own invoker when it is constructed.
    /// </summary>
    private STAInvoker m_STAInvoker = new STAInvoker();

  }
}
