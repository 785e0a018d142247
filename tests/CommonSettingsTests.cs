using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common;
using torneTec.StandIn;
using torneTec.Visualization.PropertyGrid;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    public class CommonSettingsTests : IDisposable
    {
        private readonly StandInPlatform platform = new StandInPlatform();
        private readonly TextWriter standardError = Console.Error;

        public CommonSettingsTests()
        {
            Console.SetError(new StringWriter());
            platform.Create(new PlatformFeatureManager(), null);
        }

        private StandInDevice Device => (StandInDevice)platform.PoInternalInterfaces;

        public void Dispose()
        {
            Console.SetError(standardError);
            platform.Dispose();
        }

        [Fact]
        public void CalibrationGeneralSettings_AreSetThroughAutomation_WithTheChoicesTheDeviceAllows()
        {
            Device.Properties["PredefinedBehavior"] = 0;
            Device.Properties["AutomaticReconnectConcept"] = (int)DeviceAutomaticReconnectConcept.None;
            Device.Properties["SetActivePageBehaviour"] = 0;
            Device.Properties["ActivePageConcept"] = "RP/WP";
            Device.Properties["EnableVerificationMsg"] = 0;
            Device.Properties["DeviceApplicationConcept"] = DeviceCalibrationConcepts.Standard;
            Device.SelectableLists["PredefinedBehavior"] = new[] { 0, 1 };
            Device.SelectableLists["AutomaticReconnectConcept"] = new[] { (int)DeviceAutomaticReconnectConcept.Complete };
            var settings = new CalibrationPlatformGeneralSettings(platform);
            IPmCalibrationPlatformGeneralSettings automation = settings;

            automation.StartOnlineCalibrationBehavior = OnlineCalibrationBehavior.LoadFromNVRam;
            automation.AutomaticReconnectBehavior = AutomaticReconnectBehavior.CompleteReconnect;
            automation.InitialPage = InitialPageType.GroupSpecific;
            automation.DisplayStatusInformation = true;

            Assert.Equal(1, Device.Properties["PredefinedBehavior"]);
            Assert.Equal(AutomaticReconnectBehavior.CompleteReconnect, automation.AutomaticReconnectBehavior);
            Assert.Equal(InitialPageType.GroupSpecific, automation.InitialPage);
            Assert.True(automation.DisplayStatusInformation);
            Assert.Equal(new object[] { OnlineCalibrationBehavior.NoCommandActive, OnlineCalibrationBehavior.LoadFromNVRam },
                RestrictedEnumUITypeEditor.ValidValues(settings, "StartOnlineCalibrationBehavior", typeof(OnlineCalibrationBehavior)));
            Assert.Throws<ArgumentException>(() => automation.StartOnlineCalibrationBehavior = OnlineCalibrationBehavior.StoreToNVRam);
            Assert.Contains(TypeDescriptor.GetProperties(settings, new Attribute[] { BrowsableAttribute.Yes }).Cast<PropertyDescriptor>(), p => p.Name == "InitialPage");
        }

        [Fact]
        public void BusGeneralSettings_AreSetThroughAutomation()
        {
            Device.Properties["ReadSettingsFromVariableDescription"] = 0;
            Device.Properties["PreferSettingsFromVariableDescription"] = 0;
            Device.Properties["EnableVerificationMsg"] = 1;
            IPmBusPlatformGeneralSettings settings = new BusPlatformGeneralSettings(platform);

            Assert.Throws<COMException>(() => settings.PreferSettingsFromVariableDescription = true);
            settings.ReadSettingsFromVariableDescription = true;
            settings.PreferSettingsFromVariableDescription = true;

            Assert.True(settings.PreferSettingsFromVariableDescription);
            Assert.Equal(1, Device.Properties["ReadSettingsFromVariableDescription"]);
            Assert.True(((BusPlatformGeneralSettings)settings).DisplayStatusInformation);
        }
    }
}
