/*
 * Supplies general settings for a monitoring device whose real-time execution flag is kept in the
 * device extension's inheritance settings rather than on this object. Resynchronization is
 * reported as enabled only while that flag is true, and under automation it cannot be written
 * unless the flag is true. Writing the flag goes through the inheritance settings and then
 * refreshes the grid. The internal setter stores the flag on the device as "SynchronisationTyp" (1
 * for real time, 2 otherwise) and turns a failed write into an ArgumentException.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common.Inheritance.Resources;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects.Common.Inheritance
{
    /// <summary>
    ///   This object provides general settings for monitoring devices that support inheritance.
    /// </summary>
    public class InheritanceGeneralSettingsBaseMonitoringDevice : BusPlatformGeneralSettings, IVirtualValidationProperties
    {
        /// <summary>
        ///   Initializes the object.
        /// </summary>
        /// <param name="platform">
        ///   Platform this object belongs to.
        /// </param>
        public InheritanceGeneralSettingsBaseMonitoringDevice(DeviceExtensionBase platform)
            : base(platform)
        {
            // Extension is null when the platform is not an InheritanceDeviceExtensionBase; the
            // real-time getter then returns false and its setter skips the write.
            Extension = platform as InheritanceDeviceExtensionBase;
        }

        /// Enable property
        [DependencyInvokeBinding("EnablePlatformAllowed", true)]
        public override bool EnablePlatform
        {
            get { return base.EnablePlatform; }
            set { base.EnablePlatform = value; }
        }

        /// EnableResynchronizePlatform property
        [
            DependencyBinding("9F5E8585-0CE4-4E71-B49D-5AE32F6CAE71", true),
        ]
        public override bool EnableResynchronizePlatform
        {

            get
            {
                // The base value counts only while the model runs in real time, so this returns
                // false whenever ModelIsExecutedInRealTime is false.
                return ModelIsExecutedInRealTime && base.EnableResynchronizePlatform;
            }

            set
            {
                // Under automation, any write, even of false, throws while the model is not
                // executed in real time; non-automated callers skip this check.
                if ((AutomationFlag.IsAutomated) && !ModelIsExecutedInRealTime)
                {
                    throw new COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_ENABLE_RESYNCHRONIZE_PLATFORM);
                }

                // Runs before the base write, so if this check throws, the stored value is left
                // unchanged.
                DeviceExtension.CheckDeviceStateDisconnected();
                base.EnableResynchronizePlatform = value;
            }
        }

        /// ModelIsExecutedInRealTime property
        /// <summary>
        /// Enable platform offline sychronisation
        /// </summary>
        [SortOrder(100000)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", -10000)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ENABLE_OFFLINE_SYNCHRONISATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_ENABLE_OFFLINE_SYNCHRONISATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [DependencyMaster("9F5E8585-0CE4-4E71-B49D-5AE32F6CAE71")]
        [DependencyBinding("E72DA260-DF4E-4EF9-BC6C-C8568D0B9D24", false)]
        [HelpID(50393104)]
        [Browsable(true)]
        [ComVisible(true)]
        public virtual bool ModelIsExecutedInRealTime
        {
            get
            {
                bool result = false;

                if (Extension != null)
                {
                    // Read live from the inheritance settings each time; this object keeps no copy
                    // of the flag.
                    result = Extension.InheritanceSettings.ModelIsExecutedInRealTime;
                }

                return result;
            }
            set
            {
                if (Extension != null)
                {
                    // Passes true for the override argument, so a user change is treated as an
                    // explicit value rather than an inherited one.
                    Extension.InheritanceSettings.SetModelIsExecutedInRealTimePropertyInternal(value, true);
                }

                // The enabled row is refreshed first, then the value row, so the grid shows both
                // after the change.
                UpdateGridProperty("ModelIsExecutedInRealTimeEnabled");
                UpdateGridProperty("ModelIsExecutedInRealTime");
            }
        }

        /// ModelIsExecutedInRealTimeEditable property
        [DependencyMaster("E72DA260-DF4E-4EF9-BC6C-C8568D0B9D24")]
        [Browsable(false)]
        [ComVisible(false)]
        public bool ModelIsExecutedInRealTimeEditable
        {
            get
            {
                // Constant true; it acts as the dependency master for the identifier that
                // ModelIsExecutedInRealTime binds to.
                return true;
            }
        }

        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        private InheritanceDeviceExtensionBase Extension { get; set; }

        /// ModelIsExecutedInRealTime property internal
        [Browsable(false)]
        [ComVisible(false)]
        public void SetModelIsExecutedInRealTimePropertyInternal(bool state, bool overrideInheritance = false)
        {
            // if not explicitely overriden inheritance then skip this, because the parent device enables/disables its own child devices as needed
            // without the need of enabling/disabling them twice
            if (overrideInheritance &&
                Extension.InheritanceSettings.InheritanceEnabled &&
                Extension.InheritanceSettings.ModelIsExecutedInRealTimeEnabled &&
                ModelIsExecutedInRealTime != state)
            {
                // update state in the other project inheritance grid
                Extension.InheritanceSettings.ModelIsExecutedInRealTimeEnabled = false;
                // Reached only for an explicit override with inheritance on, the flag's
                // inheritance enabled, and a value that differs from the current one; inheritance
                // of this flag is then switched off.
                UpdateGridProperty("ModelIsExecutedInRealTimeEnabled");
            }

            // Offline state 1 and online state 2
            int offlineState = 1;

            // In automation mode the device state is checked to be disconnected.
            if (Extension.IsAutomated)
            {
                // Only automated callers are checked here; the grid path relies on other bindings.
                Extension.CheckDeviceStateDisconnected();
            }

            // set value
            if (!state)
            {
                // For example, state true keeps 1 and state false sends 2.
                offlineState = 2;
            }

            bool ok = Extension.SetDevicePropertyValue("SynchronisationTyp", offlineState);
            // A failed write throws here, so the grid refresh below runs only on success.
            EvalBool(ok);

            UpdateGridProperty("ModelIsExecutedInRealTime");
        }

        internal void EvalBool(bool ok)
        {
            // Thrown without a message or parameter name.
            if (!ok) throw new ArgumentException();
        }
    }
}
