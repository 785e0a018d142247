using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.Common.Application;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.RDV;
using torneTec.StandIn;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    /// <summary>A board platform as a plug-in writes it over the real-time platform base.</summary>
    public class BoardPlatform : PhsPlatformBase
    {
        public override PfmPlatformType ProvidedPlatformType => PfmPlatformType.ScalexIO;

        public override IAssignmentInfo AssignmentInfo { get; set; }

        protected override Guid GetDeviceGuid() => new Guid(StandInDevice.ClassId);

        public override int OnMultipleDevicePropertiesChanged(ref string[] propertyNames) => 0;

        public override int OnSingleDevicePropertyChanged(string propertyName) => 0;

        protected override void SetConnectionProperties(IPlatformRegisterInfo registerInfo) { }

        public override void AssignFromRegisterInfo(AssignmentMode mode, IPlatformRegisterInfo registerInfo) { }
    }

    public class RdvTests : IDisposable
    {
        private readonly BoardPlatform platform = new BoardPlatform();
        private readonly TransactionFeatureManager featureManager = new TransactionFeatureManager();
        private readonly GlobalState globalState = new GlobalState();
        private readonly StringWriter messages = new StringWriter();
        private readonly TextWriter standardError = Console.Error;
        private readonly string application = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rta");

        public RdvTests()
        {
            Console.SetError(messages);
            File.WriteAllText(application, "application");
            File.SetLastWriteTime(application, new DateTime(2024, 1, 31, 23, 59, 58));
            featureManager.Features[PlatformManagementConstants.s_FeatureProviderGlobaleStateManager] = globalState;
            platform.Create(featureManager, null);
            platform.PoName = "Board";
        }

        private StandInDevice Device => (StandInDevice)platform.PoInternalInterfaces;

        public void Dispose()
        {
            Console.SetError(standardError);
            platform.Dispose();
            File.Delete(application);
        }

        private void Connect()
        {
            platform.SetPlatformState(PlatformStates.Plugged, PlugState.Plugged);
            platform.Connect();
        }

        [Fact]
        public void RealTimeApplication_LoadRunStop_AndItsInformation()
        {
            Device.Properties["ProcessorStatus"] = "reset";
            Connect();

            IRealTimeApplication loaded = platform.LoadRTApplication(application, LoadOption.None);
            Assert.Equal(application, loaded.FullPath);
            Assert.EndsWith(Path.GetFileName(application), loaded.Name);
            Assert.Equal(new DateTime(2024, 1, 31, 23, 59, 58), loaded.BuildDateTime);
            Assert.Equal(ProcessorState.Running, platform.GetPlatformInformation(PlatformInformation.ProcessorState));
            Assert.Equal(application, platform.GetPlatformInformation(PlatformInformation.RealTimeApplicationPath));
            Assert.Equal(application, platform.RTApplications.Single().FullPath);

            Assert.NotNull(platform.LoadRTApplication(application, LoadOption.FlashLoad | LoadOption.StopRun));
            Assert.Equal(ProcessorState.FlashRunning, platform.GetPlatformInformation(PlatformInformation.ProcessorState));
            Assert.True(platform.StopRtp());
            Assert.Equal(ProcessorState.Reset, platform.GetPlatformInformation(PlatformInformation.ProcessorState));
            Assert.Empty(platform.RTApplications);
            Assert.Equal(new[] { "LoadRealtimeApplication " + application, "StopRTP", "LoadRealtimeApplicationToFlash " + application, "StopRTP" },
                Device.Commands.Where(c => c.StartsWith("Load") || c == "StopRTP"));

            globalState.Busy = 1;
            Assert.Null(platform.LoadRTApplication(application, LoadOption.None));
            Assert.Null(featureManager.OpenTransaction);
        }

        [Fact]
        public void LoadRTApplication_RefusesARunningApplication_AMissingFile_AndAnOpenTransaction()
        {
            Device.Properties["ProcessorStatus"] = "reset";
            Assert.Null(platform.LoadRTApplication(application, LoadOption.None));
            Connect();
            Assert.NotNull(platform.LoadRTApplication(application, LoadOption.None));

            Assert.Null(platform.LoadRTApplication(application, LoadOption.None));
            Assert.Null(platform.LoadRTApplication(application + ".missing", LoadOption.StopRun));
            Assert.True(featureManager.RequestTransaction(TransactionType.Cleaning, new[] { "Other" }));
            Assert.Null(platform.LoadRTApplication(application, LoadOption.StopRun));
            Assert.False(platform.StopRtp());
            Assert.Equal(ProcessorState.Running, platform.GetPlatformInformation(PlatformInformation.ProcessorState));
        }

        [Fact]
        public void LoadRTApplication_OnAnUnpluggedBoard_ThrowsAndCancelsItsTransaction()
        {
            Connect();
            platform.SetPlatformState(PlatformStates.Plugged, PlugState.Unplugged);

            Assert.Throws<COMException>(() => platform.LoadRTApplication(application, LoadOption.None));
            Assert.Null(featureManager.OpenTransaction);
        }

        private sealed class GlobalState : IGlobalStateProvider
        {
            public int Busy { get; set; }

            public bool SendGlobalNotification(GlobalNotification notification, object[] args) => true;

            public void GetGlobalState(torneTec.InterfaceDefinitions.PlatformManagement.GlobalState state, out int value) => value = state == torneTec.InterfaceDefinitions.PlatformManagement.GlobalState.Busy ? Busy : 0;
        }
    }
}
