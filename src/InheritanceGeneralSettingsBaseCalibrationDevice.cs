using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.Common.InterfaceDefinitions.DeviceInterfaces;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformObjects.Common.Inheritance.Helpers;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.PlatformObjects.Common.Inheritance.Settings;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// General settings class for the torneTec Simulator Device.
    /// </summary>
    /// <remarks>Class extends the CalibrationPlatformGeneralSettings class.</remarks>
    public class InheritanceGeneralSettingsBaseCalibrationDevice : Common.CalibrationPlatformGeneralSettings, IVirtualValidationProperties
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InheritanceGeneralSettingsBaseCalibrationDevice"/> class.
        /// </summary>
        /// <param name="platform">The platform.</param>
        public InheritanceGeneralSettingsBaseCalibrationDevice(DeviceExtensionBase platform) :
            base(platform)
        {
            // Null when the platform is not an inheritance extension; the
            // ModelIsExecutedInRealTime accessors check for that, but
            // SetModelIsExecutedInRealTimePropertyInternal dereferences it.
            this.Extension = platform as InheritanceDeviceExtensionBase;
        }

        /// <summary>
        /// Gets or sets whether the platform is enabled. Declared here, as on the bus platforms' general
        /// settings, since the calibration platforms' general settings have no such switch.
        /// </summary>
        [DependencyInvokeBinding("EnablePlatformAllowed", true)]
        public virtual bool EnablePlatform
        {
            get
            {
                return this.DeviceExtension.EnablePlatform;
            }
            set
            {
                this.DeviceExtension.EnablePlatform = value;
            }
        }

        /// <summary>
        /// If enabled, a check will be performed when loading a variant to check that the PlatformExperimentation matches the simulators in the variant.
        /// </summary>
        /// <value><c>true</c> if [enable resynchronize platform]; otherwise, <c>false</c>.</value>
        [DependencyBinding("9F5E8585-0CE4-4E71-B49D-5AE32F6CAE71", true)]
        public virtual bool EnableResynchronizePlatform
        {
            get
            {
                // Reads as false whenever the model does not run in real time, whatever the stored
                // base value is.
                return this.ModelIsExecutedInRealTime && this.DeviceExtension.GetDevicePropertyValue("DeviceEnableResynchonisation", out object value) && Convert.ToBoolean(value);
            }
            set
            {
                // Under automation, enabling resynchronization without real-time execution is
                // rejected with a COMException. This happens before the disconnected-state check.
                if (torneTec.Common.Automation.AutomationFlag.IsAutomated && !this.ModelIsExecutedInRealTime)
                {
                    throw new COMException(CommonResources.IDS_EXCEPTION_ENABLE_RESYNCHRONIZE_PLATFORM);
                }
                this.DeviceExtension.CheckDeviceStateDisconnected();
                this.EvalBool(this.DeviceExtension.SetDevicePropertyValue("DeviceEnableResynchonisation", value ? 1 : 0));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [model is executed in real time].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [model is executed in real time]; otherwise, <c>false</c>.
        /// </value>
        [SortOrder(100000)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", -10000)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ENABLE_OFFLINE_SYNCHRONISATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_ENABLE_OFFLINE_SYNCHRONISATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [DependencyMaster("9F5E8585-0CE4-4E71-B49D-5AE32F6CAE71")]
        [DependencyBinding("E72DA260-DF4E-4EF9-BC6C-C8568D0B9D24", false)]
        [HelpID(0x300F010)]
        [Browsable(true)]
        [ComVisible(true)]
        public bool ModelIsExecutedInRealTime
        {
            get
            {
                bool value = false; ;

                if (this.Extension != null)
                {
                    value = this.Extension.InheritanceSettings.ModelIsExecutedInRealTime;
                }

                return value;
            }
            set
            {
                if (this.Extension != null)
                {
                    // Passing true lets a manual change here switch off inheritance of the
                    // real-time setting.
                    this.Extension.InheritanceSettings.SetModelIsExecutedInRealTimePropertyInternal(value, true);
                }

                // Both grid rows are refreshed because the enable flag may have changed along with
                // the value.
                UpdateGridProperty("ModelIsExecutedInRealTimeEnabled");
                UpdateGridProperty("ModelIsExecutedInRealTime");
            }
        }

        /// <inheritdoc/>
        [DependencyMaster("E72DA260-DF4E-4EF9-BC6C-C8568D0B9D24")]
        [Browsable(false)]
        [ComVisible(false)]
        public bool ModelIsExecutedInRealTimeEditable
        {
            get
            {
                return true;
            }
        }

        private InheritanceDeviceExtensionBase Extension
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the model is executed in real time property internal.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        /// <param name="overrideInheritance">If set to true, inheritance of this property is switched off when the value changes.</param>
        /// <remarks>This method enables to set the real time property internally, and is used for inheritance purpose.</remarks>
        [Browsable(false)]
        [ComVisible(false)]
        public void SetModelIsExecutedInRealTimePropertyInternal(bool state, bool overrideInheritance = false)
        {
            // in virtual ECU it's still possible to change PropertyExecutedInRealtime in device property manually
            // to enable this the inheritance has to be switched off 
            if (overrideInheritance && this.Extension.InheritanceSettings.InheritanceEnabled &&
                        this.Extension.InheritanceSettings.ModelIsExecutedInRealTimeEnabled &&
                        this.ModelIsExecutedInRealTime != state)
            {
                this.Extension.InheritanceSettings.ModelIsExecutedInRealTimeEnabled = false;
                this.UpdateGridProperty("ModelIsExecutedInRealTimeEnabled");
            }

            // true maps to OfflineSynchronization and false to RealtimeUnsynchronizedMode, written
            // to the same "SynchronisationTyp" property that DevicePropertyAccess reads.
            int mode = (int)DeviceSynchronizationModes.OfflineSynchronization;
            // Under automation, changing the mode while connected throws from
            // CheckDeviceStateDisconnected before anything is written.
            if (this.Extension.IsAutomated)
            {
                ((DeviceExtensionBase)this.Extension).CheckDeviceStateDisconnected();
            }
            if (!state)
            {
                mode = (int)DeviceSynchronizationModes.RealtimeUnsynchronizedMode;
            }
            bool ok = this.Extension.SetDevicePropertyValue("SynchronisationTyp", mode);
            this.EvalBool(ok);
            UpdateGridProperty("ModelIsExecutedInRealTime");
        }
        internal void EvalBool(bool ok)
        {
            if (!ok) { throw new ArgumentException(); }
        }
    }
}
