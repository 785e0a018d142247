// This file contains base platform functionality of the XCP platforms.
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using torneTec.InterfaceDefinitions.PlatformManagement; 
using torneTec.PlatformObjects.Common;
using torneTec.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Automation.Internal;
using torneTec.Visualization;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.Visualization.PropertyGrid;
using torneTec.PlatformObjects.Controls;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.XCP.Resources;
using System.Runtime.CompilerServices;

namespace torneTec.PlatformObjects.XCP
{
	#region XCP Base Platform

	/// <summary>
	/// Class representation of the XCP XPs base platform.
	/// 
	/// All properties and methods which are implemented in this base platform hold for the XCP XPs multiple instantiation
	/// mode (EHC) and multiple connection mode (MTiAp).
	/// </summary>
	[ComDefaultInterface(typeof(IPmBasePlatform))]
	[WizardPages(SupportedPages.TransferFunctionsPage|SupportedPages.XILWizardPage)]
	public abstract class XcpBasePlatform : DeviceExtensionBase, IPlatformCalibration, IPlatformMeasurement
	#region implements INotifyPropertyChanged
		,INotifyPropertyChanged
	#endregion
	{
		#region public base platform constants

		public const string RESOURCES_NAMESPACE = "torneTec.PlatformObjects.XCP.Resources.XcpResources";
		public const string IDS_RESOURCES_NAMESPACE_COMMON = "torneTec.PlatformObjects.Common.Resources.CommonResources";
		public const string RESOURCES_ASSEMBLY = "torneTec.PlatformBase";
		public const string CAT_XCP_SETTINGS = "Cat_XCP_Settings";
		public const string CAT_XCP_ECUInformation = "Cat_XCP_ECUInformation";
		public const string CAT_XCP_SLAVE_IDENT = "Cat_XCP_SlaveIdentification";
		public const string UNIT_MB = "MB";
		public const string UNIT_MS = "ms";

		#endregion

		#region private - public

		private XCPResources m_XcpResources;
		private XcpSettings m_XcpSettings;
		private XcpResourceProtectionStates m_XcpResourceProtectionStates;
		private XcpSessionStates m_XcpSessionStates;
		private XcpSlaveIdentifications m_XcpSlaveIdentifications;
		private PmMemorySegments m_MemorySegments;

		#endregion

		/// <summary>
		/// Default constructor
		/// </summary>
		public XcpBasePlatform()
		{
			// Each child object gets this platform as its owner. They are created once here and
			// the properties always return these same instances, so the grid keeps stable
			// references.
			m_XcpResources = new XCPResources(this);
			m_XcpSettings = new XcpSettings(this);
			m_XcpResourceProtectionStates = new XcpResourceProtectionStates(this);
			m_XcpSessionStates = new XcpSessionStates(this);
			m_XcpSlaveIdentifications = new XcpSlaveIdentifications(this);
            m_MemorySegments = new PmMemorySegments(this);        
		}

		/// <summary>
		/// Helper function 
		/// -processes the reply of the service provider
		/// Throws an ArgumentException if the service call was not successful.
		/// </summary>
		/// <param name="ok"></param>
		public void EvalBool(bool ok)
		{
			// Callers pass the success flag from a device property read. A failed read always
			// surfaces as an ArgumentException with no message, so catch sites cannot tell which
			// property failed.
			if(!ok)
			{
				throw new System.ArgumentException();
			}
		}

		/// <summary>
		/// Prepares the ECU for to use the QuickStart feature.
		/// </summary>
		public void PrepareECUForQuickStart()
		{
			// Sets only a flag in the settings object; no device command is sent from here, unlike
			// ClearQuickStartConfiguration.
			this.XCPSettings.PrepareQuickStart = true;
		}

		/// <summary>
		/// Contains the XCP Settings.
		/// </summary>
        [HelpID(50331691)]
        [LocalizableCategory(XcpBasePlatform.CAT_XCP_SETTINGS
           , XcpBasePlatform.RESOURCES_NAMESPACE
           , XcpBasePlatform.RESOURCES_ASSEMBLY, 26000)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public XcpSettings XCPSettings
		{
			get
			{
				return m_XcpSettings;
			}
		}

		/// <summary>
		/// Copies the working calibration page to the reference page of the XCP slave. 
		/// </summary>
		public void CopyWorkingPageToReferencePage()
		{
			torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device theDevice = this.Device;
			// Selector for copying the working page to the reference page; 44515 runs the reverse
			// copy and 44512 clears quick start.
			object param1 = 44514;
			object param2 = 0;
			object param3 = 0;
			object param4 = 0;
			int result;

			// ExecuteCommand is always sent command 44510; param1 picks the page operation. The
			// four device page methods differ only in that selector, so a copy-paste change of
			// param1 changes which operation the unit performs. HandleStack gets the raw result
			// code.
			result = theDevice.ExecuteCommand(44510, ref param1, ref param2, ref param3, ref param4);
			this.HandleStack(result);
		}

		/// <summary>
		/// Activates data page freezing.
		/// If you activate data page freezing, you must call the CopyWorkingPageToReferencePage function
		/// when you want to apply the calibration data in the ECU.
		/// </summary>
		public void ActivateDataPageFreezing()
		{
			torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device theDevice = this.Device;
			// Here the selector equals the command ID itself, 44510, which asks for data page
			// freezing rather than a page copy.
			object param1 = 44510;
			object param2 = 0;
			object param3 = 0;
			object param4 = 0;
			int result = theDevice.ExecuteCommand(44510, ref param1, ref param2, ref param3, ref param4);
			this.HandleStack(result);
		}

		/// <summary>
		/// Removes the QuickStart feature from the ECU.
		/// </summary>
		public void ClearQuickStartConfiguration()
		{
			torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device theDevice = this.Device;
			// Selector 44512 sent through the shared command 44510 removes the quick start setup
			// from the unit.
			object param1 = 44512;
			object param2 = 0;
			object param3 = 0;
			object param4 = 0;
			int result = theDevice.ExecuteCommand(44510, ref param1, ref param2, ref param3, ref param4);
			this.HandleStack(result);
		}

		/// <summary>
		/// Contains an object describing the read/write access of the XCP master to the current XCP slave.
		/// </summary>
        [SortOrder(30)]
        [LocalizableCategory(XcpBasePlatform.CAT_XCP_ECUInformation
           , XcpBasePlatform.RESOURCES_NAMESPACE
           , XcpBasePlatform.RESOURCES_ASSEMBLY, 28500)]
		[LocalizableDescription("XCP_PLATFORM_RSRCPROTECT_DESCRIPTION", 
		XcpBasePlatform.RESOURCES_NAMESPACE,XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[LocalizableDisplayName("XCP_PLATFORM_RSRCPROTECT_DISPLAYNAME", 
		XcpBasePlatform.RESOURCES_NAMESPACE,XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[OwnerDrawCell(typeof(OwnerDrawGlyphLedCell))]
		[HelpID(50343938)]
		public XcpResourceProtectionStates ResourceProtectionStates
		{
			get
			{
				return m_XcpResourceProtectionStates;
			}
		}

		/// <summary>
		/// Contains an object describing the slave state of this slave.
		/// </summary>
        [SortOrder(10)]
        [LocalizableCategory(XcpBasePlatform.CAT_XCP_ECUInformation
           , XcpBasePlatform.RESOURCES_NAMESPACE
           , XcpBasePlatform.RESOURCES_ASSEMBLY, 28500)]
		[LocalizableDescription("XCP_PLATFORM_ECUSTATE_DESCRIPTION", 
             XcpBasePlatform.RESOURCES_NAMESPACE,XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[LocalizableDisplayName("XCP_PLATFORM_ECUSTATE_DISPLAYNAME", 
             XcpBasePlatform.RESOURCES_NAMESPACE,XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[OwnerDrawCell(typeof(OwnerDrawGlyphLedCell))]
		[HelpID(50343939)]
		public XcpSessionStates SessionStates
		{
			get
			{
				return m_XcpSessionStates;
			}
		}

		/// <summary>
		/// Identification of a slave. 
		/// </summary>
        [SortOrder(150)]
        [LocalizableCategory(XcpBasePlatform.CAT_XCP_ECUInformation
           , XcpBasePlatform.RESOURCES_NAMESPACE
           , XcpBasePlatform.RESOURCES_ASSEMBLY, 28500)]			
		[LocalizableDescription("XCP_PLATFORM_SLAVEIDS_DESCRIPTION", 
		XcpBasePlatform.RESOURCES_NAMESPACE,XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[LocalizableDisplayName("XCP_PLATFORM_SLAVEIDS_DISPLAYNAME", 
		XcpBasePlatform.RESOURCES_NAMESPACE,XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[HelpID(50344003)]
		public XcpSlaveIdentifications SlaveIdentification
		{
			get
			{
				return m_XcpSlaveIdentifications;
			}
		}

		/// <summary>
		/// Contains the revision of the protocol layer of this slave.
		/// </summary>
        [SortOrder(105)]
        [LocalizableCategory(XcpBasePlatform.CAT_XCP_ECUInformation
           , XcpBasePlatform.RESOURCES_NAMESPACE
           , XcpBasePlatform.RESOURCES_ASSEMBLY, 28500)]			
		[LocalizableDescription("IDS_DESCRIPTION_PROTOCOLLAYERVER",
        XcpBasePlatform.RESOURCES_NAMESPACE, XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[LocalizableDisplayName("IDS_DISPLAY_NAME_PROTOCOLLAYERVER",
        XcpBasePlatform.RESOURCES_NAMESPACE, XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[HelpID(50344068)]
		public string ProtocolLayerVersion
		{
			get
			{
				object getValue;
				// The order matters: EvalBool runs before the cast, so a failed read throws before
				// getValue is used. A successful read must return a string, or the cast throws
				// InvalidCastException.
				bool ok          = GetDevicePropertyValue("XcpPLIFDATAVersion", out getValue);
				EvalBool(ok);
				// The default placeholder text means the unit gave no version. Automation clients
				// get a COMException, while the property grid shows the placeholder as it is.
				if ( (((string)getValue).Equals(CommonResources.IDS_DEFAULT_VALUE)) && 
					IsAutomated)
				{
					throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
				}
				return (string)getValue;
			}
		}

		/// <summary>
		/// Contains the revision of the transport layer of this slave.
		/// </summary>
        [SortOrder(100)]
        [LocalizableCategory(XcpBasePlatform.CAT_XCP_ECUInformation
           , XcpBasePlatform.RESOURCES_NAMESPACE
           , XcpBasePlatform.RESOURCES_ASSEMBLY, 28500)]
		[LocalizableDescription("XCP_PLATFORM_TRANSPORTLAYERVER_DESCRIPTION", 
		XcpBasePlatform.RESOURCES_NAMESPACE,XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[LocalizableDisplayName("XCP_PLATFORM_TRANSPORTLAYERVER_DISPLAYNAME", 
		XcpBasePlatform.RESOURCES_NAMESPACE,XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[HelpID(50343940)]
		public string TransportLayerVersion
		{
			get
			{
				object getValue;
				// Same rules as ProtocolLayerVersion, with the transport layer key read from the
				// device.
				bool ok          = GetDevicePropertyValue("XcpTlIFDATAVersion", out getValue);
				EvalBool(ok);
				if ( (((string)getValue).Equals(CommonResources.IDS_DEFAULT_VALUE)) && 
					IsAutomated)
				{
					throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
				}
				return (string)getValue;
			}
		}
 
		/// <summary>
		/// Copies the reference calibration page to the working page.
		/// </summary>
		public void CopyReferencePageToWorkingPage()
		{
			torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device theDevice = this.Device;
			// Selector 44515 is the reverse of 44514 in CopyWorkingPageToReferencePage; swapping
			// them reverses the copy direction and overwrites the other page.
			object param1 = 44515;
			object param2 = 0;
			object param3 = 0;
			object param4 = 0;
			int result;

			result = theDevice.ExecuteCommand(44510, ref param1, ref param2, ref param3, ref param4);
			this.HandleStack(result);
		}


		[LocalizableCategory(XcpBasePlatform.CAT_XCP_ECUInformation
         , XcpBasePlatform.RESOURCES_NAMESPACE
         , XcpBasePlatform.RESOURCES_ASSEMBLY, 28500)]
        [LocalizableDescription(    "RESOURCES_descr",
		XcpBasePlatform.RESOURCES_NAMESPACE,XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[LocalizableDisplayName(    "RESOURCES_name",
		XcpBasePlatform.RESOURCES_NAMESPACE,XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[SortOrder                  (50)]
		[HelpID(50344004)]
		[OwnerDrawCell(typeof(OwnerDrawGlyphLedCell))]
		public XCPResources Resources
		{
			get
			{
				return m_XcpResources;
			}
		}


		#region Generated Properties

		/// <summary>
		/// This sits in the common category at order 99000, not in ECU information. The dependency
		/// binding ties the property to the Released calibration state.
		/// </summary>
		[SortOrder(99100)]
		[LocalizableDescription("IDS_DESCRIPTION_MEMSEG",
			XcpBasePlatform.RESOURCES_NAMESPACE, XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[LocalizableDisplayName("IDS_DISPLAY_NAME_MEMSEG",
            XcpBasePlatform.RESOURCES_NAMESPACE, XcpBasePlatform.RESOURCES_ASSEMBLY)]
		[Browsable(true)]
		[DependencyInvokeBinding("CalibrationState", PlatformCalibrationState.Released)]
		[LocalizableCategory("IDS_CATEGORY_COMMON",
			XcpBasePlatform.IDS_RESOURCES_NAMESPACE_COMMON, RESOURCES_ASSEMBLY, 99000)]
		[Editor(typeof(MemorySegmentsTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[HelpID(50344058)]
        public PmMemorySegments MemorySegments
        {
            get
            {
				// The collection is refreshed on every get. Each grid paint and each wizard open
				// therefore re-reads the segments; the same instance is always returned.
				m_MemorySegments.UpdateMemorySegmentsCollection();
				return m_MemorySegments;
            }
        }

		
		#endregion Generated Properties

		#region Overridden base device properties

		/// <summary>
		/// These overrides only return the base value; they exist to change the Browsable attribute
		/// for the grid. DisplayName is hidden and the others are shown.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public override string ActiveVariableDescriptionInternal
		{
			get
			{
				return base.ActiveVariableDescriptionInternal;
			}
		}


		[Browsable(false)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }

        }

		[Browsable(true)]
		public override string EPK_A2L
		{
			get
			{
				return base.EPK_A2L;
			}
		}


		[Browsable(true)]
		public override string EPK_ECU
		{
			get
			{
				return base.EPK_ECU;
			}
		}


		[Browsable(true)]
		public override string EPK_Image
		{
			get
			{
				return base.EPK_Image;
			}
		}

		[Browsable(true)]
		public override PageConcept PageConcept
		{
			get
			{
				return base.PageConcept;
			}
		}

		[Browsable(true)]
		public override string TypeInternal
		{
			get
			{
				return base.TypeInternal;
			}
		}

        [Browsable(true)]
        public override string ECUImageFullPath
        {
            get { return base.ECUImageFullPath; }
        }
 	    #endregion

		#region Overridden device's common device methods


		/// <summary>
		/// Called when a single XIL configuration property of a device has changed.
		/// </summary>
		/// <param name="propertyName">The name of the XIL configuration property which has changed.</param>
		/// <returns>0 if successful, 1 otherwise.</returns>
		public override int OnSingleDevicePropertyChanged(string propertyName)
		{
			int retVal = 0;

            // A status change affects the three LED-drawn state objects, so the grid is told to
            // repaint them by their property names. These strings must match the property names or
            // the cells go stale.
            if (propertyName.Equals("GetStatusVal")) 
            {
                // Listeners may be absent; with no subscribers the raise is skipped and the
                // settings update below still runs.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SessionStates"));
                    PropertyChanged(this, new PropertyChangedEventArgs("ResourceProtectionStates"));
                    PropertyChanged(this, new PropertyChangedEventArgs("Resources"));
                }
            }

            // Every changed property name is passed to both the settings and the time stamp
            // settings, whatever its value. Each object ignores names it does not own, so the
            // method always returns 0.
            XCPSettings.UpdateProperty(propertyName);
			XCPSettings.Advanced.TimeStampSettings.UpdateProperty(propertyName);

			return retVal;
		}


		/// <summary>
		/// Called when a method is invoked which shows wizard pages.
		/// </summary>
		/// <param name="purpose">The purpose of the wizard</param>
		/// <param name="commandID">The ID of the wizard.</param>
		/// <returns>An array containing the pages which are shown in a wizard.</returns>	
		public override object[] ProvideWizardPages(WizardPurpose purpose, int commandID)
		{
			object[] retValue = null;
			switch(purpose)
			{
				case WizardPurpose.ShowECUMemorySegments: // Command ID: 41028
					// Pages are built only when the purpose and the command ID 41028 match. A
					// mismatched ID with this purpose returns null and is not handed to the base
					// class.
					if (41028 == commandID)
					{
						// A new control is built on each call and filled from the refreshed
						// MemorySegments getter.
						MemorySegmentsControl tcControl = new MemorySegmentsControl();
						tcControl.InitData(MemorySegments);
						retValue = new object[1] { tcControl };
					}
					break;
				default:
					// call base implementation for unhandled cases (WizardPurpose.DeviceConfiguration for transfer functions
					// also)
					retValue = base.ProvideWizardPages(purpose, commandID);
					break;
			}
			return retValue;
		}

		/// <summary>
		/// Raised from OnSingleDevicePropertyChanged so data-bound grids refresh the state rows.
		/// </summary>
		public override event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		

		#endregion Overridden device's common device methods
	}
	#endregion XCP Base Platform
}
