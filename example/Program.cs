using System;
using System.ComponentModel;
using System.Windows.Forms;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformObjects;
using torneTec.PlatformObjects.Common;
using torneTec.StandIn;

namespace torneTec.PlatformBase.Example
{
    /// <summary>A platform as a plug-in writes it: the device it drives and the type it provides.</summary>
    public class ExamplePlatform : DeviceExtensionBase
    {
        public override PfmPlatformType ProvidedPlatformType => PfmPlatformType.ScalexIO;

        protected override Guid GetDeviceGuid() => new Guid(StandInDevice.ClassId);

        public override int OnMultipleDevicePropertiesChanged(ref string[] propertyNames) => 0;

        public override int OnSingleDevicePropertyChanged(string propertyName) => 0;

        private CalibrationPlatformGeneralSettings m_GeneralSettings;

        /// <summary>The general settings of a calibration platform.</summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public CalibrationPlatformGeneralSettings GeneralSettings => m_GeneralSettings ??= new CalibrationPlatformGeneralSettings(this);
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
                foreach (string name in new[] { "AllowAutomaticPageSwitch", "SetActivePageBehaviour", "EnableSecondCRC", "CrossReadEnabled", "EnableVerificationMsg", "AutomaticReconnectBehaviour", "PredefinedBehavior", "AutomaticReconnectConcept", "DeviceApplicationConcept" })
                {
                    device.Properties[name] = 0;
                }
                device.SelectableLists["PredefinedBehavior"] = device.SelectableLists["AutomaticReconnectBehaviour"] = new[] { 0, 1, 2 };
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
