/*
 * Drives an XCP-on-CAN platform subclass against a scripted device to test its settings objects,
 * ECU state display, page commands, transport-layer switching, logging and raster services. Each
 * test gets a new XcpTests instance. The constructor seeds the device's property table before
 * calling Create, and the tests then read and write that table through Device. Dispose
 * re-registers the sequence-controller and legacy raster services with null, restores
 * Console.Error and disposes the platform, so registrations made in one test do not carry into the
 * next. Private helper types supply the grid's drop-down service, a type-descriptor context and
 * the raster-service inputs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.MessageHandler;
using torneTec.Common.ServiceProvider;
using torneTec.Common.VariableFramework.RasterService.Core;
using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
using torneTec.Common.VariableFramework.RasterService.Provider.Xcp;
using torneTec.Common.VariableFramework.RasterService.Provider.Xcp.TransportLayer;
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.ControlDeskSequenceController.Enums;
using torneTec.ControlDeskSequenceController.Helpers;
using torneTec.ControlDeskSequenceController.Interfaces;
using torneTec.ControlDeskSequenceController.Interfaces.Context;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.LegacyRasterService;
using torneTec.LegacyRasterService.Interfaces;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.PlatformObjects.XCP;
using torneTec.StandIn;
using torneTec.Visualization.PropertyGrid;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    /// <summary>An XCP on CAN platform as a plug-in writes it: its transport-layer objects and its rasters.</summary>
    public class XcpPlatform : XcpBasePlatform
    {
        public XcpPlatform()
        {
            // Each settings object is built with this platform as its owner.
            InstanceSelection = new XCPInstanceSelection(this);
            TransportLayerLogging = new TransportLayerLogging(this);
            CanAck = new XCPCanAckSettings(this);
            Counters = new CounterSettings(this);
        }

        public override PfmPlatformType ProvidedPlatformType => PfmPlatformType.ScalexIO;

        protected override Guid GetDeviceGuid() => new Guid(StandInDevice.ClassId);

        /// <summary>
        /// Returns 0 whatever property names are passed.
        /// </summary>
        public override int OnMultipleDevicePropertiesChanged(ref string[] propertyNames) => 0;

        public XCPInstanceSelection InstanceSelection { get; }
        public TransportLayerLogging TransportLayerLogging { get; }
        public XCPCanAckSettings CanAck { get; }
        public CounterSettings Counters { get; }
        public XcpRaster Raster { get; set; }

        /// <summary>
        /// Providers come straight from Raster, so Raster must be assigned before this runs or it
        /// throws NullReferenceException.
        /// </summary>
        protected override IEnumerable<IRasterProvider> GetRasterProvider(IVDVariableDescription variableDescription) => Raster.RasterProvider;

        /// <summary>
        /// Nested subclass that exposes the base counter settings under a public type built on this
        /// platform.
        /// </summary>
        public class CounterSettings : XCPCounterSettingsInternal
        {
            public CounterSettings(DeviceExtensionBase platform) : base(platform) { }
        }
    }

    public class XcpTests : IDisposable
    {
        private readonly XcpPlatform platform = new XcpPlatform();
        /// <summary>
        /// The original error writer is kept so Dispose can put it back after the constructor swaps
        /// it out.
        /// </summary>
        private readonly TextWriter standardError = Console.Error;

        public XcpTests()
        {
            // Anything written to Console.Error during a test goes into this discarded
            // StringWriter.
            Console.SetError(new StringWriter());
            // The tests rely on these seeded values as defaults: TimeoutT2 stays 200, XcpTSSize 0
            // reads as a 1-byte timestamp, and TlLogMaxSize is 1 << 20 = 1048576.
            foreach (var property in new Dictionary<string, object>
            {
                { "QuickStartEnabled", 0 }, { "StoreDAQEnabled", 1 }, { "maxcto", 8 }, { "maxdto", 8 }, { "XCPByteOrder", "Intel" },
                { "TimeoutT1", 100 }, { "TimeoutT2", 200 }, { "TimeoutT7", 500 }, { "XcpTimestampEnabled", 1 }, { "XcpTSSize", 0 },
                { "MBMenable", 0 }, { "MBMmaxBS", 1 }, { "MBMminST", 0 }, { "SlaveBlockMode", 0 }, { "SelectedCSAlgorithm", "disabled" },
                { "ASAP1aExternalDll", "" }, { "SeedKeyDll", "" }, { "EvaluateACK", 0 }, { "ACKTimeout", 0 }, { "EvalPacketCtr", 0 },
                { "TLLogLevel", "" }, { "TlLogDir", "" }, { "TlLogMaxSize", 1 << 20 },
            })
            {
                Device.Properties[property.Key] = property.Value;
            }
            // Create runs only after every seeded property is in place.
            platform.Create(new PlatformFeatureManager(), null);
        }

        /// <summary>
        /// Throws InvalidCastException if the platform's internal interfaces are not a
        /// StandInDevice.
        /// </summary>
        private StandInDevice Device => (StandInDevice)platform.PoInternalInterfaces;

        public void Dispose()
        {
            // Registering null is the same call the instance-selection test uses to drop its
            // controller. Here it clears what test 319 and the raster test left behind.
            new ServiceProvider().RegisterService<ISequenceController, SequenceController>(null);
            new ServiceProvider().RegisterService<ILegacyRasterService, LegacyRasterService.LegacyRasterService>(null);
            Console.SetError(standardError);
            platform.Dispose();
        }

        [Fact]
        public void XcpSettings_AreSetThroughAutomation_AndCheckedByTheDevice()
        {
            IPmXCPSettings settings = platform.XCPSettings;
            IPmXCPSettingsAdvanced advanced = settings.Advanced;
            // The check under this key returns 255 for any value above 255 and null otherwise.
            Device.Checks[16777218] = cto => (int)cto > 255 ? (object)255 : null;

            // Setting QuickStart does not make PrepareQuickStart true. After
            // PrepareECUForQuickStart, QuickStart is expected to read false again.
            settings.QuickStart = true;
            Assert.False(platform.XCPSettings.PrepareQuickStart);
            platform.PrepareECUForQuickStart();
            Assert.False(settings.QuickStart);

            advanced.MAX_CTO = 64;
            // Through the advanced object held since the start of the test, 300 is rejected with
            // ArgumentException. A write through a newly fetched XCPSettings.Advanced ends at 255,
            // the value the check returned.
            Assert.Throws<ArgumentException>(() => advanced.MAX_CTO = 300);
            platform.XCPSettings.Advanced.MAX_CTO = 300;
            Assert.Equal(255, advanced.MAX_CTO);
            advanced.ServiceByteOrder = ByteOrder.bcmMotorola;
            // The enum member is stored in the device as the plain string "Motorola".
            Assert.Equal("Motorola", Device.Properties["XCPByteOrder"]);

            advanced.TimeoutSettings.T1 = 1000;
            advanced.TimeoutSettings.T7 = 2000;
            // Only T1 and T7 are written, so T2 keeps its seeded 200.
            Assert.Equal(new object[] { 1000, 200, 2000 }, new[] { "TimeoutT1", "TimeoutT2", "TimeoutT7" }.Select(k => Device.Properties[k]));

            IPmXCPTimeStampSettings timeStamps = advanced.TimeStampSettings;
            Assert.Equal(XCPTimeStampSize.XCPTimeStampSize1, timeStamps.Size);
            timeStamps.Size = XCPTimeStampSize.XCPTimeStampSize4;
            // The restricted editor is expected to offer only the 1, 2 and 4 byte sizes.
            Assert.Equal(new object[] { XCPTimeStampSize.XCPTimeStampSize1, XCPTimeStampSize.XCPTimeStampSize2, XCPTimeStampSize.XCPTimeStampSize4 },
                RestrictedEnumUITypeEditor.ValidValues(platform.XCPSettings.Advanced.TimeStampSettings, "Size", typeof(XCPTimeStampSize)));

            advanced.CommunicationModes.MASTER_BLOCK_MODE = true;
            advanced.CommunicationModes.SLAVE_BLOCK_MODE = true;
            Assert.True(advanced.CommunicationModes.MASTER_BLOCK_MODE && advanced.CommunicationModes.SLAVE_BLOCK_MODE);

            IPmXCPOptionalCommand download = advanced.OptionalCommands.Item("download");
            download.Enabled = true;
            // Enabling "download" records 240 as the only enabled optional command.
            Assert.Equal(new[] { 240 }, Device.EnabledOptionalCommands);
            download.Enabled = false;
            Assert.False(advanced.OptionalCommands.Item(2).Enabled);

            // The enum member is stored as its name without the XCP_CS_ prefix.
            settings.ChecksumCalculation.Algorithm = XCPChecksumCalculationType.XCP_CS_CRC_32;
            Assert.Equal("CRC_32", Device.Properties["SelectedCSAlgorithm"]);
            // Switching the calculation off and on again restores CRC_32 rather than resetting it.
            settings.ChecksumCalculation.UseChecksumCalculation = false;
            settings.ChecksumCalculation.UseChecksumCalculation = true;
            Assert.Equal(XCPChecksumCalculationType.XCP_CS_CRC_32, settings.ChecksumCalculation.Algorithm);
            // Switching on a calculation that is already on keeps the active algorithm.
            settings.ChecksumCalculation.Algorithm = XCPChecksumCalculationType.XCP_CS_ADD_12;
            settings.ChecksumCalculation.UseChecksumCalculation = true;
            Assert.Equal("ADD_12", Device.Properties["SelectedCSAlgorithm"]);
            string dll = Path.GetTempFileName();
            // With a file given, EditPath types the temp file into the dialog. The editor's result
            // becomes the checksum DLL path.
            platform.XCPSettings.ChecksumCalculation.ChecksumDLLFullPath = (string)EditPath(Path.GetDirectoryName(dll), dll);
            settings.SeedAndKeySettings.SeedAndKeyDLLFullPath = dll;
            // Without a file, the dialog is cancelled, so the path already set one line earlier
            // must remain.
            platform.XCPSettings.SeedAndKeySettings.SeedAndKeyDLLFullPath = (string)EditPath(dll);
            Assert.Equal(new object[] { dll, dll }, new[] { "ASAP1aExternalDll", "SeedKeyDll" }.Select(k => Device.Properties[k]));
            File.Delete(dll);
        }

        /// <summary>Edits the value in the path editor's dialog: picks the file and confirms it, or cancels where no file is given.</summary>
        private static object EditPath(string value, string file = null)
        {
            // The handler is registered before EditValue opens the dialog, and the returned check
            // is called once the editor returns.
            Action check = Bus.WhenShown<Form>(dialog =>
            {
                if (file == null)
                {
                    dialog.CancelButton.PerformClick();
                    return;
                }
                // The first editable combo box found in the dialog's control tree receives the
                // file path as its text.
                All(dialog).First(c => c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            });
            // The editor is called with no context and no service provider.
            object path = new PathDialogUIEditor().EditValue(null, null, value);
            check();
            return path;
        }

        /// <summary>
        /// Walks depth-first, listing each control before its children and leaving out the parent
        /// passed in.
        /// </summary>
        private static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public void CanAckAndCounterSettings_AreWrittenToTheDevice_AndNotifiedUnderTheirNames()
        {
            var changed = new List<string>();
            // Both handlers feed one list, so the later check accepts a name from either class.
            platform.CanAck.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            platform.TransportLayerLogging.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            IPmXCPCanAckSettings ack = platform.CanAck;

            ack.UseAcknowledgeCheck = true;
            ack.Timeout = 50;
            platform.Counters.PacketCounterValidation = true;
            // Raising the device change for "TlLogMaxSize" is expected to notify the grid property
            // MaxFileSizeForGrid.
            platform.TransportLayerLogging.OnSingleDevicePropertyChanged("TlLogMaxSize");

            // A Timeout of 50 is expected in the device as 500000, and both flags as 1.
            Assert.Equal(new object[] { 1, 500000, 1 }, new[] { "EvaluateACK", "ACKTimeout", "EvalPacketCtr" }.Select(k => Device.Properties[k]));
            // Every notified name must match a property that TypeDescriptor finds on one of the
            // two settings types.
            Assert.All(changed, name => Assert.NotNull(TypeDescriptor.GetProperties(typeof(XCPCanAckSettings)).Find(name, false)
                ?? TypeDescriptor.GetProperties(typeof(TransportLayerLogging)).Find(name, false)));
            Assert.Contains("MaxFileSizeForGrid", changed);

            // Once the platform is plugged and connected, writing Timeout raises a COMException
            // and the stored 50 is left unchanged.
            platform.SetPlatformState(PlatformStates.Plugged, PlugState.Plugged);
            platform.Connect();
            Assert.Throws<COMException>(() => ack.Timeout = 10);
            Assert.Equal(50, ack.Timeout);
        }

        [Fact]
        public void EcuStates_ShowAsLedCells_AndTheSlaveIdentifies()
        {
            // Only these states are seeded. PGM has no entry and is expected to read
            // Not_Available.
            Device.EcuStates["RsrcCALPAGAvailable"] = (int)ECUStateFlag.Available;
            Device.EcuStates["RsrcDAQProtected"] = (int)ECUStateFlag.Available;
            Device.EcuStates["EcuStateDaqRunning"] = (int)ECUStateFlag.RequestFlag_Set;
            Device.EcuStates["EcuStateResume"] = (int)ECUStateFlag.RequestFlag_NotSet;
            Device.Properties["ECUID_1"] = "ECU_1.a2l";
            var changed = new List<string>();
            platform.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            IPmXCPResources resources = platform.Resources;
            Assert.Equal(ECUStateFlag.Available, resources.CAL_PAG);
            Assert.Equal(ECUStateFlag.Not_Available, resources.PGM);
            Assert.Equal(ECUStateFlag.Available, ((IPmXCPResourceProtectionStates)platform.ResourceProtectionStates).DAQ);
            Assert.Equal(ECUStateFlag.RequestFlag_Set, ((IPmXCPSessionStates)platform.SessionStates).DAQ_RUNNING);
            // Session state colors for indices 0 to 2 are expected to be red, green and gray.
            Assert.Equal(new[] { Color.Red, Color.Green, Color.Gray },
                Enumerable.Range(0, 3).Select(i => platform.SessionStates.GetColor(i)));

            platform.OnSingleDevicePropertyChanged("GetStatusVal");
            // One GetStatusVal change notifies the three state groups in this order.
            Assert.Equal(new[] { "SessionStates", "ResourceProtectionStates", "Resources" }, changed);

            // The cell type comes from the OwnerDrawCellAttribute on the Resources property and
            // needs a parameterless constructor for Activator.
            var cell = (OwnerDrawLedCell)Activator.CreateInstance(((OwnerDrawCellAttribute)TypeDescriptor.GetProperties(platform)["Resources"]
                .Attributes[typeof(OwnerDrawCellAttribute)]).CellType);
            using (var bitmap = new Bitmap(400, 20))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                cell.Paint(graphics, new Rectangle(2, 2, 396, 16), platform.Resources);
                // Pixel (4, 5) lies just inside the cell's rectangle and is expected to be painted
                // green, as the Available CAL_PAG state is.
                Assert.Equal(Color.FromArgb(0, 240, 0).ToArgb(), bitmap.GetPixel(4, 5).ToArgb());
            }

            IPmXCPSlaveIdentifications identifications = platform.SlaveIdentification;
            Assert.Equal(4, identifications.Count);
            // Item(1) reads the identifier seeded as ECUID_1, and the collection holds four
            // entries.
            Assert.Equal("ECU_1.a2l", identifications.Item(1).Identifier);
        }

        [Fact]
        public void PageCommands_ReachTheDeviceAsItsCommands()
        {
            platform.CopyWorkingPageToReferencePage();
            platform.CopyReferencePageToWorkingPage();
            platform.ActivateDataPageFreezing();
            platform.ClearQuickStartConfiguration();

            // The first three recorded commands are skipped. The four page calls must follow in
            // call order, each as one ExecuteCommand line.
            Assert.Equal(new[] { "ExecuteCommand 44510 44514", "ExecuteCommand 44510 44515", "ExecuteCommand 44510 44510", "ExecuteCommand 44510 44512" },
                Device.Commands.Skip(3));
        }

        [Fact]
        public void TransportLayerInstance_ChosenInTheDropDown_RunsTheContextChangeAndBecomesActive()
        {
            Device.Properties["TransportLayerInstanceName_0"] = "CAN 1";
            // The trailing space in this name is expected to disappear in the drop-down list.
            Device.Properties["TransportLayerInstanceName_1"] = "CAN 2 ";
            Device.Properties["ACTIVE_TL_INSTANCE_NAME"] = "CAN 1";
            platform.Raster = new XcpRaster(null, new VariableDescription(), new TransportLayerInfo(TransportLayer.Can, "CAN 1"));
            var controller = new SequenceController();
            bool stop = false;
            // The sequence switches the raster's transport layer and then lets the change go ahead
            // only while stop is false.
            controller.Sequences[SequenceTypes.ContextChangeTransportLayer] = new ChangeTransportLayerSequence(context =>
            {
                platform.Raster.SwitchTransportLayer(context);
                context.ContinueSequence = !stop;
            });
            new ServiceProvider().RegisterService<ISequenceController, SequenceController>(controller);
            XCPInstanceSelection selection = platform.InstanceSelection;
            PropertyDescriptor property = TypeDescriptor.GetProperties(selection)["SelectedInstanceNameForPropertyGrid"];

            Assert.Equal(new[] { "CAN 1", "CAN 2" }, property.Converter.GetStandardValues(new Context(selection)).Cast<string>());
            Assert.Equal(2, selection.AvailableInstances.Count);
            // The editor runs against a context holding an array of selections, and index 1 picks
            // "CAN 2". The editor's result is then written through the property descriptor.
            property.SetValue(selection, new DynamicDropdownUITypeEditor().EditValue(new Context(new[] { selection }), new DropDown(1), "CAN 1"));
            // A single selected object with no value yet offers its list too.
            Assert.Equal("CAN 1", new DynamicDropdownUITypeEditor().EditValue(new Context(selection), new DropDown(0), null));

            Assert.Equal("CAN 2", Device.Properties["ACTIVE_TL_INSTANCE_NAME"]);
            // The switch reaches the raster provider, whose layer info becomes CAN named "CAN 2".
            ITransportLayerInfo layer = ((XcpRasterProvider)platform.Raster.RasterProvider.First()).TransportLayerInfo;
            Assert.Equal(new object[] { TransportLayer.Can, "CAN 2" }, new object[] { layer.Layer, layer.Name });
            Assert.Equal(2, ((IPmXCPInstanceSelection)selection).AvailableInstances.Count);

            // With stop set, the sequence halts, so selecting "CAN 1" must leave "CAN 2" as the
            // selected instance.
            stop = true;
            ((IPmXCPInstanceSelection)selection).AvailableInstances.Item("CAN 1").Select();
            Assert.Equal("CAN 2", selection.SelectedInstance.TransportLayerInstance);

            // Without a registered controller, selecting an instance writes the device's active
            // name directly.
            new ServiceProvider().RegisterService<ISequenceController, SequenceController>(null);
            selection.AvailableInstances.Item("CAN 1").Select();
            Assert.Equal("CAN 1", Device.Properties["ACTIVE_TL_INSTANCE_NAME"]);
        }

        [Fact]
        public void TransportLayerLogging_SetsLevels_AndItsFolderAndSizeCheckedByTheDevice()
        {
            IPmCalibrationPlatformTransportLayerLogging logging = platform.TransportLayerLogging;
            // The check under this key caps any size above 10 << 20 (10485760) at that value.
            Device.Checks[16777226] = size => (int)size > 10 << 20 ? (object)(10 << 20) : null;

            logging.Communication = TransportLayerCommunicationLogging.CommunicationLogFrames;
            // Turning on frame logging is expected to make configuration logging read as enabled.
            Assert.Equal(TransportLayerConfigurationLogging.ConfigurationLogEnabled, logging.Configuration);
            // The trailing separator is trimmed because the stored folder is compared by string
            // equality.
            string folder = Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar);
            var editor = (UITypeEditor)TypeDescriptor.GetProperties(logging)["LogFilesDirectoryName"].GetEditor(typeof(UITypeEditor));
            Action check = Bus.WhenShown<Form>(dialog => { });
            logging.LogFilesDirectoryName = (string)editor.EditValue(null, null, folder);
            check();
            // 20 in the grid is expected to come back as 10: 20 << 20 exceeds the 10485760 cap,
            // and the capped size reads back as 10.
            platform.TransportLayerLogging.MaxFileSizeForGrid = 20;

            Assert.Equal(folder, Device.Properties["TlLogDir"]);
            Assert.Equal(10, platform.TransportLayerLogging.MaxFileSizeForGrid);
            // Through the interface, a size beyond the cap is rejected with ArgumentException
            // instead of being capped.
            Assert.Throws<ArgumentException>(() => logging.MaximumFileSize = 20 << 20);
        }

        [Fact]
        public void RasterService_IsCreatedOverTheXcpRasterProviders_AndRemoved()
        {
            var variableDescription = new VariableDescription();
            platform.Raster = new XcpRaster(null, variableDescription, new TransportLayerInfo(TransportLayer.Can, "CAN 1"));
            var context = new CreateRasterServiceContext();

            platform.CreateRasterService(variableDescription, context);
            var legacy = (LegacyRasterService.LegacyRasterService)new ServiceProvider().GetService<ILegacyRasterService>();
            // The legacy service keeps the new raster service keyed by the variable description.
            Assert.Same(context.RasterService, legacy.RasterServices[variableDescription]);
            IRasterProvider[] providers = ((RasterService)context.RasterService).RasterProviders.ToArray();
            // Three providers are expected, and the XCP provider comes first.
            Assert.Equal(3, providers.Length);
            Assert.IsType<XcpRasterProvider>(providers[0]);

            platform.RemoveRasterService(variableDescription);
            Assert.False(legacy.RasterServices.ContainsKey(variableDescription));
        }

        private class VariableDescription : IVDVariableDescription, IVariableDescriptionContainerPart
        {
            /// <summary>
            /// The container is always null.
            /// </summary>
            public IVariableDescriptionContainer Container => null;
        }

        private class CreateRasterServiceContext : ICSCContextCreateRasterService
        {
            public object RasterService { get; set; }
        }

        /// <summary>The grid's drop-down service: picks the item at an index and confirms it with Enter.</summary>
        private class DropDown : IWindowsFormsEditorService, IServiceProvider
        {
            /// <summary>
            /// Index in the list box that DropDownControl selects.
            /// </summary>
            private readonly int m_Index;
            public DropDown(int index) { m_Index = index; }
            /// <summary>
            /// Returns itself for every service type, so the editor receives this object as its
            /// IWindowsFormsEditorService.
            /// </summary>
            public object GetService(Type serviceType) => this;
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) => DialogResult.None;

            public void DropDownControl(Control control)
            {
                // The list box must be sized to show exactly its items: for example, 2 items at
                // height 13 require a client height from 26 up to 38.
                Assert.Equal(((ListBox)control).Items.Count, control.ClientSize.Height / ((ListBox)control).ItemHeight);
                ((ListBox)control).SelectedIndex = m_Index;
                // OnKeyDown is protected, so Enter is raised through reflection to confirm the
                // selection.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(Keys.Enter) });
            }
        }

        private class Context : ITypeDescriptorContext
        {
            /// <summary>
            /// Only Instance carries data; the other members return null, do nothing or return
            /// true.
            /// </summary>
            public Context(object instance) { Instance = instance; }
            public object Instance { get; }
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor => null;
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }
    }
}
