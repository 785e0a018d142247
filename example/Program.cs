using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using torneTec.Common.ServiceProvider;
using torneTec.Common.WindowServices;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;
using torneTec.PlatformObjects.CAN;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.PlatformObjects.XCP;
using torneTec.StandIn;

namespace torneTec.PlatformBase.Example
{
    /// <summary>A platform as a plug-in writes it: the device it drives and the type it provides.</summary>
    public class ExamplePlatform : XcpBasePlatform
    {
        public override PfmPlatformType ProvidedPlatformType => PfmPlatformType.ScalexIO;

        protected override Guid GetDeviceGuid() => new Guid(StandInDevice.ClassId);

        public override int OnMultipleDevicePropertiesChanged(ref string[] propertyNames) => 0;

        public ExamplePlatform()
        {
            CANInterfaceSelection = new PmCANInterfaceSelection(this);
            CANSettings = new PmCANSettings(this);
            DAQSettings = new PmCANbasedDAQSettings(this);
            GeneralSettings = new CalibrationPlatformGeneralSettings(this);
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public CalibrationPlatformGeneralSettings GeneralSettings { get; }

        [Editor(typeof(DSCANInterfaceSelectionTypeEditor), typeof(UITypeEditor))]
        public PmCANInterfaceSelection CANInterfaceSelection { get; }

        public PmCANInterfaceSearchAttributes CANSearchAttributes => CANInterfaceSelection.InterfaceSearchAttributes;

        [Editor(typeof(DSCANSettingsBitTimingParametersTypeEditor), typeof(UITypeEditor))]
        public PmCANSettings CANSettings { get; }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public PmCANbasedDAQSettings DAQSettings { get; }
    }

    /// <summary>The host's owner window of dialogs: the active form.</summary>
    public class OwnerWindow : IOwnerWindowProvider
    {
        public IntPtr GetDefaultOwnerWindowHandle() => Form.ActiveForm?.Handle ?? IntPtr.Zero;
    }

    /// <summary>Does the host's part: creates one platform and shows its properties in a property grid.</summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            using (var platform = new ExamplePlatform())
            {
                var device = (StandInDevice)platform.PoInternalInterfaces;
                device.Properties["DeviceType"] = "DS6001";
                // The CAN hardware and the CAN settings the device holds.
                device.CanVendors.AddRange(new[] { "torneTec", "Vector Informatik" });
                device.CanChannels.Add(new object[] { "torneTec", "DCI-CAN1", 1, "1001", 0, "" });
                device.CanChannels.Add(new object[] { "Vector Informatik", "VN1630", 1, "2002", 1, "" });
                foreach (var property in new Dictionary<string, object>
                {
                    { "CANInterface_AutomaticAssignment", 1 }, { "CANInterface_OfflineConfiguration", 0 }, { "CANInterface_VendorName", "" },
                    { "CANInterface_InterfaceName", "" }, { "CANInterface_ChannelIndex", 0 }, { "CANInterface_InterfaceSerialNumber", "" },
                    { "CANInterface_InterfaceUserID", "" }, { "CANInterface_InterfaceSupportsUserID", 0 },
                    { "CANInterface_SearchAttributes_IpAddresses", new string[0] }, { "CANSettings_BTR0", 0x41 }, { "CANSettings_BTR1", 0x14 },
                    { "CANSettings_ClockFrequency", 16000000 }, { "CANSettings_FdEnabled", 0 }, { "CANSettings_FdSamples", 1 },
                    { "CANSettings_FdPrescaler", 1 }, { "CANSettings_FdBitTimeSegment1", 5 }, { "CANSettings_FdBitTimeSegment2", 2 },
                    { "CANSettings_FdSynchronizationJumpWidth", 1 }, { "DAQSettings_IntelFormat", DAQIntelByteOrder.Intel },
                    { "DAQSettings_MotorolaFormat", DAQMotorolaByteOrder.Motorola },
                    // The XCP settings, the ECU's versions and identification.
                    { "QuickStartEnabled", 0 }, { "StoreDAQEnabled", 0 }, { "SelectedCSAlgorithm", "ADD_11" }, { "ASAP1aExternalDll", "" },
                    { "MaxBlockSizeCS", 256 }, { "SeedKeyDll", "" }, { "GetStatusEnabled", 1 }, { "maxcto", 8 }, { "maxdto", 8 }, { "PID_OFF", 0 },
                    { "ReadXCPSettingsFromECU", 1 }, { "SplitMeaArrayIntoBaseTypes", 0 }, { "XCPByteOrder", "Intel" }, { "XCPDriverVersion", "1.0" },
                    { "XcpTimestampEnabled", 1 }, { "XcpTSSize", 4 }, { "XcpTSTicks", 1 }, { "XcpTSResolution", 1 }, { "TimeoutT1", 100 },
                    { "TimeoutT2", 200 }, { "TimeoutT7", 500 }, { "MBMenable", 0 }, { "MBMmaxBS", 1 }, { "MBMminST", 0 }, { "SlaveBlockMode", 0 },
                    { "ProtocolLayerLoggingLevelCommunications", 0 }, { "ProtocolLayerLoggingLevelConfig", 0 }, { "LogFileDir", "" },
                    { "MaxFileSize", 1 << 20 }, { "XcpPLIFDATAVersion", "1.0" }, { "XcpTlIFDATAVersion", "1.1" },
                    { "ECUID_0", "ECU_1" }, { "ECUID_1", "" }, { "ECUID_2", "" }, { "ECUID_3", "" },
                    { "VariableDescription", "" }, { "HexFile", "" }, { "ActivePageConcept", "RP/WP" }, { "EPKA2L", "" }, { "EPKHardware", "" }, { "EPKImage", "" },
                })
                {
                    device.Properties[property.Key] = property.Value;
                }
                device.EcuStates["RsrcCALPAGAvailable"] = device.EcuStates["RsrcDAQAvailable"] = 1;
                device.MemorySegments.Add(new StandInMemorySegment("Flash"));
                // The general settings the device holds, and the online calibration commands it allows.
                foreach (string name in new[] { "AllowAutomaticPageSwitch", "SetActivePageBehaviour", "EnableSecondCRC", "CrossReadEnabled", "EnableVerificationMsg", "AutomaticReconnectBehaviour", "PredefinedBehavior", "AutomaticReconnectConcept", "DeviceApplicationConcept" })
                {
                    device.Properties[name] = 0;
                }
                device.SelectableLists["PredefinedBehavior"] = device.SelectableLists["AutomaticReconnectBehaviour"] = new[] { 0, 1, 2 };
                ServiceProvider.Instance.RegisterService<IOwnerWindowProvider, OwnerWindow>(new OwnerWindow());
                platform.Create(new PlatformFeatureManager(), null);
                platform.PoName = "Platform_1";
                platform.PoExperimentName = "ECU_1";
                platform.PoDisplayName = "ECU 1";

                using (var form = new Form { Text = "Platform " + platform.DisplayName, Width = 520, Height = 480 })
                {
                    form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = platform });
                    Application.Run(form);
                }
            }
        }
    }
}
