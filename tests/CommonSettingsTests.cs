/*
 * Checks the calibration and bus general settings, the protocol logging settings and the memory
 * segment list and dialog against a StandInPlatform. Its StandInDevice holds the device
 * properties, selectable lists, value checks, memory segments and recorded commands. Each test
 * seeds Device, builds the settings object on the platform and drives it through its automation
 * interface, a property grid type editor or the dialog's buttons. It then reads the effect back
 * from Device. The constructor creates the platform and Dispose restores standard error and
 * disposes it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.StandIn;
using torneTec.Visualization.PropertyGrid;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    public class CommonSettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own platform and
        /// device.
        /// </summary>
        private readonly StandInPlatform platform = new StandInPlatform();
        /// <summary>
        /// Kept so that Dispose can put back the error writer the constructor replaces.
        /// </summary>
        private readonly TextWriter standardError = Console.Error;

        public CommonSettingsTests()
        {
            // Error output written during a test goes to a discarded StringWriter rather than to
            // the console.
            Console.SetError(new StringWriter());
            platform.Create(new PlatformFeatureManager(), null);
        }

        /// <summary>
        /// Casts the platform's internal interfaces so that a test can seed properties and read
        /// back what the settings wrote. The cast throws InvalidCastException if the platform
        /// exposes any other type.
        /// </summary>
        private StandInDevice Device => (StandInDevice)platform.PoInternalInterfaces;

        public void Dispose()
        {
            // Standard error is restored before the platform is disposed.
            Console.SetError(standardError);
            platform.Dispose();
        }

        [Fact]
        public void CalibrationGeneralSettings_AreSetThroughAutomation_WithTheChoicesTheDeviceAllows()
        {
            // Seeds every device property the calibration settings read. The selectable lists
            // restrict PredefinedBehavior to 0 and 1 and the reconnect concept to Complete and
            // PreparedAndNotAvailable.
            Device.Properties["PredefinedBehavior"] = 0;
            Device.Properties["AutomaticReconnectConcept"] = (int)DeviceAutomaticReconnectConcept.None;
            Device.Properties["SetActivePageBehaviour"] = 0;
            Device.Properties["ActivePageConcept"] = "RP/WP";
            Device.Properties["EnableVerificationMsg"] = 0;
            Device.Properties["DeviceApplicationConcept"] = DeviceCalibrationConcepts.Standard;
            Device.SelectableLists["PredefinedBehavior"] = new[] { 0, 1 };
            Device.SelectableLists["AutomaticReconnectConcept"] = new[] { (int)DeviceAutomaticReconnectConcept.Complete, (int)DeviceAutomaticReconnectConcept.PreparedAndNotAvailable };
            var settings = new CalibrationPlatformGeneralSettings(platform);
            // The same object is used through IPmCalibrationPlatformGeneralSettings for automation
            // and passed directly to ValidValues below as the IRestrictEnumeration owner.
            IPmCalibrationPlatformGeneralSettings automation = settings;

            automation.StartOnlineCalibrationBehavior = OnlineCalibrationBehavior.LoadFromNVRam;
            automation.AutomaticReconnectBehavior = AutomaticReconnectBehavior.CompleteReconnect;
            automation.InitialPage = InitialPageType.GroupSpecific;
            automation.DisplayStatusInformation = true;

            // Setting LoadFromNVRam stored 1 in PredefinedBehavior, a value inside the selectable
            // list {0, 1}.
            Assert.Equal(1, Device.Properties["PredefinedBehavior"]);
            Assert.Equal(AutomaticReconnectBehavior.CompleteReconnect, automation.AutomaticReconnectBehavior);
            // Reading the reconnect behavior maps the device value back to the enum. Setting
            // NotAvailable writes PreparedAndNotAvailable to the device.
            automation.AutomaticReconnectBehavior = AutomaticReconnectBehavior.NotAvailable;
            Assert.Equal((int)DeviceAutomaticReconnectConcept.PreparedAndNotAvailable, Device.Properties["AutomaticReconnectConcept"]);
            Assert.Equal(InitialPageType.GroupSpecific, automation.InitialPage);
            Assert.True(automation.DisplayStatusInformation);
            // ValidValues keeps the enum values the settings object accepts. With the list {0, 1}
            // only NoCommandActive and LoadFromNVRam pass, and the automation setter refuses
            // StoreToNVRam with ArgumentException.
            Assert.Equal(new object[] { OnlineCalibrationBehavior.NoCommandActive, OnlineCalibrationBehavior.LoadFromNVRam },
                RestrictedEnumUITypeEditor.ValidValues(settings, "StartOnlineCalibrationBehavior", typeof(OnlineCalibrationBehavior)));
            Assert.Throws<ArgumentException>(() => automation.StartOnlineCalibrationBehavior = OnlineCalibrationBehavior.StoreToNVRam);
            // InitialPage is among the browsable properties while the active page concept is
            // RP/WP.
            Assert.Contains(TypeDescriptor.GetProperties(settings, new Attribute[] { BrowsableAttribute.Yes }).Cast<PropertyDescriptor>(), p => p.Name == "InitialPage");

            // Without the Variants page concept only a value that uses a variant is refused.
            Device.Properties["ActivePageConcept"] = "WP";
            automation.InitialPage = InitialPageType.LastUsedPage;
            Assert.Equal(InitialPageType.LastUsedPage, automation.InitialPage);
            // The concept string is read at the time of the set, so changing only the device
            // property changes which InitialPage values are accepted.
            Assert.Throws<ArgumentException>(() => automation.InitialPage = InitialPageType.GroupSpecific);
        }

        [Fact]
        public void BusGeneralSettings_AreSetThroughAutomation()
        {
            // Both flags start at 0 in the device.
            Device.Properties["ReadSettingsFromVariableDescription"] = 0;
            Device.Properties["PreferSettingsFromVariableDescription"] = 0;
            IPmBusPlatformGeneralSettings settings = new BusPlatformGeneralSettings(platform);

            // Preferring variable description settings throws COMException while reading them is
            // off. Once ReadSettingsFromVariableDescription is set, the same assignment succeeds,
            // so the order of these two writes matters.
            Assert.Throws<COMException>(() => settings.PreferSettingsFromVariableDescription = true);
            settings.ReadSettingsFromVariableDescription = true;
            settings.PreferSettingsFromVariableDescription = true;

            Assert.True(settings.PreferSettingsFromVariableDescription);
            // The boolean is stored in the device as 1.
            Assert.Equal(1, Device.Properties["ReadSettingsFromVariableDescription"]);
        }

        [Fact]
        public void ProtocolLogging_SetsLevels_FolderThroughItsEditor_AndSizeCheckedByTheDevice()
        {
            // The device holds sizes in bytes, while MaxFileSizeForGrid reads and writes
            // megabytes, as the asserts on 20 and 10 show.
            const int MB = 1024 * 1024;
            Device.Properties["ProtocolLayerLoggingLevelCommunications"] = LogLevel.LogLevelOff;
            Device.Properties["ProtocolLayerLoggingLevelConfig"] = LogLevel.LogLevelOff;
            Device.Properties["LogFileDir"] = "";
            Device.Properties["MaxFileSize"] = MB;
            // The check under key 0x0100000a returns 10 MB for a proposed value above 10 MB and
            // null otherwise. For 20 MB the automation setter throws ArgumentException, while the
            // grid property takes the returned 10 MB, so 20 reads back as 10.
            Device.Checks[0x0100000a] = size => (int)size > 10 * MB ? (object)(10 * MB) : null;
            var logging = new CalibrationPlatformProtocolLogging(platform);
            IPmCalibrationPlatformProtocolLogging automation = logging;

            // ErrorsOnly is stored as LogLevelError in the communications level. The configuration
            // level reads back as the enum value it was set to.
            automation.Communication = ProtocolCommunicationLogging.pi_Communicationlog_ErrorsOnly;
            automation.Configuration = ProtocolConfigurationLogging.pi_Configurationlog_On;
            Assert.Equal(LogLevel.LogLevelError, Device.Properties["ProtocolLayerLoggingLevelCommunications"]);
            Assert.Equal(ProtocolConfigurationLogging.pi_Configurationlog_On, automation.Configuration);

            // The trailing separator is trimmed so that the folder read back compares equal to the
            // one passed in.
            string folder = Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar);
            // WhenShown takes the action to run on the Form the editor shows. The returned action
            // is invoked after EditValue has returned.
            Action check = Bus.WhenShown<Form>(dialog => { });
            // EditValue runs without a context or provider, and its result is assigned to the
            // logging settings directly.
            logging.LogFilesDirectoryName = (string)new LogFilesDirectoryDialogUIEditor().EditValue(null, null, folder);
            check();
            Assert.Equal(folder, automation.LogFilesDirectoryName);
            check = Bus.WhenShown<Form>(dialog => { });
            // The editor is also run with a null starting value, and its result is discarded.
            new LogFilesDirectoryDialogUIEditor().EditValue(null, null, null);
            check();

            // 4 MB is within the 10 MB the check allows.
            automation.MaximumFileSize = 4 * MB;
            Assert.Throws<ArgumentException>(() => automation.MaximumFileSize = 20 * MB);
            logging.MaxFileSizeForGrid = 20;
            Assert.Equal(10, logging.MaxFileSizeForGrid);

            // A grid edit the device can't verify is still written.
            Device.Checks[0x0100000a] = Device.Checks[0x0100000b] = value => throw new COMException("not verifiable");
            // Both keys now throw COMException. MaxFileSizeForGrid still keeps 3, and the relative
            // folder name "logs" is kept as given.
            logging.MaxFileSizeForGrid = 3;
            Assert.Equal(3, logging.MaxFileSizeForGrid);
            logging.LogFilesDirectoryName = "logs";
            Assert.Equal("logs", automation.LogFilesDirectoryName);
        }

        [Fact]
        public void MemorySegments_AreListedAddedEditedAndRemovedThroughAutomation()
        {
            // Cal's EndAddress is StartAddress + ByteCount - 1, so 0x2000 + 0x100 - 1 = 0x20FF.
            Device.MemorySegments.Add(new StandInMemorySegment("Cal") { StartAddress = 0x2000, ByteCount = 0x100 });
            var segments = new PmMemorySegments(platform);
            // Fills the collection from the device's segments, which Item("Cal") below relies on.
            segments.UpdateMemorySegmentsCollection();
            IPmMemorySegments automation = segments;
            Assert.Equal(0x20FF, automation.Item("Cal").EndAddress);

            // Add takes a start address and a size. Resizing the returned segment writes ByteCount
            // 0x40 and the UserDefined type to the device's second segment.
            IPmMemorySegment added = automation.Add(0x4000, 0x80);
            added.Size = 0x40;
            Assert.Equal(new[] { 0x40, (int)MemorySegmentTypes.UserDefined }, new[] { Device.MemorySegments[1].ByteCount, Device.MemorySegments[1].SegmentType });
            // Adding also records the remote refresh command in Device.Commands as a single
            // string.
            Assert.Contains("ExecuteCommand DRQ_REMOTE_COMMAND RefreshListsStartingPoint RefreshListsOfMemorySegments", Device.Commands);

            // Removing Cal by name leaves only the added segment, both in the device and in the
            // collection.
            automation.Remove("Cal");
            Assert.Equal(new[] { added.Name }, Device.MemorySegments.Select(s => s.DisplayName));
            Assert.Equal(1, automation.Count);
            // 0xFFFFFF00 + 0x200 is 0x100000100, which needs more than 32 bits; Add refuses it
            // with ArgumentException.
            Assert.Throws<ArgumentException>(() => automation.Add(unchecked((int)0xFFFFFF00), 0x200));
        }

        /// <summary>
        /// Builds a collection from one device segment, Cal, at 0x2000 with 0x100 bytes.
        /// </summary>
        private PmMemorySegments CalibrationSegment()
        {
            Device.MemorySegments.Add(new StandInMemorySegment("Cal") { StartAddress = 0x2000, ByteCount = 0x100 });
            var segments = new PmMemorySegments(platform);
            segments.UpdateMemorySegmentsCollection();
            return segments;
        }

        /// <summary>
        /// Searches depth first. It returns the first direct child of type T whose Text equals
        /// text, or any text when text is null; otherwise it searches each child's subtree in
        /// order. It returns null when nothing matches.
        /// </summary>
        private static T Find<T>(Control root, string text = null) where T : Control
        {
            return root.Controls.OfType<T>().FirstOrDefault(c => text == null || c.Text == text)
                ?? root.Controls.Cast<Control>().Select(c => Find<T>(c, text)).FirstOrDefault(c => c != null);
        }

        private static void Select(DataGridView grid, int row)
        {
            // Setting CurrentCell to the row's first cell selects that row before Remove is
            // clicked.
            grid.CurrentCell = grid.Rows[row].Cells[0];
        }

        [Fact]
        public void MemorySegmentsDialog_FromTheGridEditor_WritesTheChangesBackOnOk()
        {
            PmMemorySegments segments = CalibrationSegment();
            // Runs on the dialog the type editor shows. It checks that the segments control lies
            // inside the client area above the OK button, adds a row, sets Cal's Size to 0x80 and
            // confirms.
            Action check = Bus.WhenShown<MemorySegmentsDialog>(dialog =>
            {
                Control control = Find<MemorySegmentsControl>(dialog);
                Assert.True(dialog.ClientRectangle.Contains(control.Bounds) && control.Bottom <= Find<Button>(dialog, "&OK").Top, control.Bounds + " in " + dialog.ClientSize);
                Find<Button>(dialog, "&Add").PerformClick();
                Find<DataGridView>(dialog).Rows[0].Cells["Size"].Value = 0x80;
                Find<Button>(dialog, "&OK").PerformClick();
            });
            // The editor gets a Context holding the platform, no service provider and the
            // collection as its value, and it returns that same collection object.
            object edited = new UITypeEditors.MemorySegmentsTypeEditor().EditValue(new Context(platform), null, segments);
            check();
            Assert.Same(segments, edited);

            // OK writes the edits back. Cal shrinks to 0x80 bytes, and the new segment starts at
            // 0x2100 (0x2000 + 0x100, the end of Cal before the edit) with 0x100 bytes.
            // DRQ_NEW_MEMORY_SEGMENTS is the last command sent.
            Assert.Equal(0x80, Device.MemorySegments[0].ByteCount);
            Assert.Equal(new[] { 0x2100, 0x100 }, new[] { Device.MemorySegments[1].StartAddress, Device.MemorySegments[1].ByteCount });
            Assert.Equal("ExecuteCommand DRQ_NEW_MEMORY_SEGMENTS", Device.Commands.Last());
        }

        [Fact]
        public void MemorySegmentsDialog_NumbersNewRowsApart_AndDeletesAnAppliedRowThatIsRemoved()
        {
            using (var dialog = new MemorySegmentsDialog(CalibrationSegment()))
            {
                // The dialog is shown modelessly so the test can click its buttons, and the using
                // block disposes it.
                dialog.Show();
                DataGridView grid = Find<DataGridView>(dialog);
                Button add = Find<Button>(dialog, "&Add"), remove = Find<Button>(dialog, "&Remove");
                add.PerformClick();
                add.PerformClick();
                Select(grid, 1);
                remove.PerformClick();
                add.PerformClick();
                add.PerformClick();
                // After two adds, one remove and two more adds, the grid rows carry three distinct
                // integer Tags.
                Assert.Equal(3, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Tag).OfType<int>().Distinct().Count());

                // Apply writes Cal and the three new rows, four segments in all. Removing the last
                // row, which was already applied, and applying again deletes it from the device.
                Find<Button>(dialog, "&Apply").PerformClick();
                Assert.Equal(4, Device.MemorySegments.Count);
                Select(grid, 3);
                remove.PerformClick();
                Find<Button>(dialog, "&Apply").PerformClick();
                Assert.Equal(3, Device.MemorySegments.Count);
                dialog.Close();
            }
        }

        /// <summary>
        /// Type descriptor context whose Instance is a one-element array holding the platform. The
        /// other members return null or true, or do nothing.
        /// </summary>
        private class Context : ITypeDescriptorContext
        {
            public Context(object platform) { Instance = new[] { platform }; }
            public object Instance { get; }
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor => null;
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }
    }
}
