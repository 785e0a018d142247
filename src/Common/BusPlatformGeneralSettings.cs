/*
 * Exposes a bus platform's general settings both to a property grid and to COM automation, and
 * stores each value as a device property on the wrapped DeviceExtensionBase. The explicit
 * IPmBusPlatformGeneralSettings members call the matching public properties inside an
 * AutomationFlag(true) scope. They marshal through STAInvoker when it reports InvokeRequired, and
 * their setters first consult CheckConfigurationAllowed. The public properties convert bools to
 * 0/1 integers for the device and raise PropertyChanged through UpdateGridProperty so the grid
 * refreshes. DisplayStatusInformation is handed to a GeneralSettings helper that receives
 * UpdateGridProperty as its callback, and PreferSettingsFromVariableDescription can only be set
 * while ReadSettingsFromVariableDescription is on.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using torneTec.Common.Automation;

using torneTec.PlatformManagement.Automation;

using torneTec.PlatformObjects.Common.Resources;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects.Common
{
    /// <summary>
    ///  Class <c>BusPlatformGeneralSettings</c> models general settings control class from bus platforms.
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmBusPlatformGeneralSettings))]
    public class BusPlatformGeneralSettings : IPmBusPlatformGeneralSettings, INotifyPropertyChanged
    {
        /// <summary>
        /// The resource assembly and the two resource namespaces are looked up by the Localizable*
        /// attributes to find display names, descriptions and categories.
        /// </summary>
        private const string IDS_RESOURCES_ASSEMBLY = "torneTec.PlatformBase";

        private const string IDS_RESOURCES_NAMESPACE_COMMON = "torneTec.PlatformObjects.Common.Resources.CommonResources";

        private const string IDS_RESOURCES_NAMESPACE_RDV = "torneTec.PlatformObjects.RDV.Resources.RDVResources";

        /// <summary>
        /// These device property keys are also passed to UpdateGridProperty as property names, so
        /// they must match the public property names ReadSettingsFromVariableDescription and
        /// PreferSettingsFromVariableDescription for the grid to refresh the right rows.
        /// </summary>
        private const string DS_DEVICE_PROPERTY_READ_SETTINGS_FROM_VAR_DESC = "ReadSettingsFromVariableDescription";

        private const string DS_DEVICE_PROPERTY_PREFER_SETTINGS_FROM_VAR_DESC = "PreferSettingsFromVariableDescription";

        /// <summary>
        /// Each explicit interface member asks this invoker whether the call has to be marshalled
        /// before it runs its delegate.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// Owns the DisplayStatusInformation logic; created once in the constructor and kept for
        /// the object's lifetime.
        /// </summary>
        private GeneralSettings generalSettings;

        /// <summary>
        /// May be null; the DeviceExtension getter turns that into a NullReferenceException
        /// carrying a localized message.
        /// </summary>
        private torneTec.PlatformObjects.DeviceExtensionBase device;

        /// <summary>
        ///  Initializes a new instance of the <c>BusPlatformGeneralSettings</c> class.
        /// </summary>
        /// <param name="platform"> DeviceExtension. </param>
        public BusPlatformGeneralSettings(torneTec.PlatformObjects.DeviceExtensionBase platform)
        {
            this.device = platform;
            // UpdateGridProperty is passed as the callback, so writes made through the helper
            // raise PropertyChanged on this object rather than on the helper.
            this.generalSettings = new GeneralSettings(platform, this.UpdateGridProperty);
        }

        bool IPmBusPlatformGeneralSettings.ReadSettingsFromVariableDescription
        {
            get
            {
                // The read runs inside an AutomationFlag scope built with true, and the scope is
                // disposed when the delegate returns, including when the read throws.
                STAInvoker.STACallWrapper<bool> d = delegate {
                    using (new AutomationFlag(true))
                    {
                        return this.ReadSettingsFromVariableDescription;
                    }
                };

                // If InvokeRequired is set, STAInvoker.Call runs the delegate and passes back its
                // result; otherwise the delegate runs on the calling thread.
                if (this.m_STAInvoker.InvokeRequired)
                    return this.m_STAInvoker.Call(d);
                return d();
            }

            set
            {
                STAInvoker.STACallWrapperVoid<bool> d = delegate(bool newValue) {
                    using (new AutomationFlag(true))
                    {
                        // The configuration check comes before the write, so a blocked
                        // configuration throws InvalidOperationException and the device property
                        // is left unchanged.
                        CheckConfigurationAllowed();

                        this.ReadSettingsFromVariableDescription = newValue;
                    }
                };

                if (this.m_STAInvoker.InvokeRequired)
                    this.m_STAInvoker.Call(d, value);
                else
                    d(value);
            }
        }

        /// <summary>
        /// Same marshalling and AutomationFlag pattern as ReadSettingsFromVariableDescription,
        /// forwarding to PreferSettingsFromVariableDescription, whose own rules still apply inside
        /// the delegate.
        /// </summary>
        bool IPmBusPlatformGeneralSettings.PreferSettingsFromVariableDescription
        {
            get
            {
                STAInvoker.STACallWrapper<bool> d = delegate {
                    using (new AutomationFlag(true))
                    {
                        return this.PreferSettingsFromVariableDescription;
                    }
                };

                if (this.m_STAInvoker.InvokeRequired)
                    return this.m_STAInvoker.Call(d);
                return d();
            }

            set
            {
                STAInvoker.STACallWrapperVoid<bool> d = delegate(bool newValue) {
                    using (new AutomationFlag(true))
                    {
                        CheckConfigurationAllowed();

                        this.PreferSettingsFromVariableDescription = newValue;
                    }
                };

                if (this.m_STAInvoker.InvokeRequired)
                    this.m_STAInvoker.Call(d, value);
                else
                    d(value);
            }
        }

        /// <summary>
        /// Same pattern again; errors in EnableResynchronizePlatform surface here only when the
        /// device extension reports IsAutomated, because the public property swallows them
        /// otherwise.
        /// </summary>
        bool IPmBusPlatformGeneralSettings.EnableResynchronizePlatform
        {
            get
            {
                STAInvoker.STACallWrapper<bool> d = delegate {
                    using (new AutomationFlag(true))
                    {
                        return this.EnableResynchronizePlatform;
                    }
                };

                if (this.m_STAInvoker.InvokeRequired)
                    return this.m_STAInvoker.Call(d);
                return d();
            }

            set
            {
                STAInvoker.STACallWrapperVoid<bool> d = delegate(bool newValue) {
                    using (new AutomationFlag(true))
                    {
                        CheckConfigurationAllowed();

                        this.EnableResynchronizePlatform = newValue;
                    }
                };

                if (this.m_STAInvoker.InvokeRequired)
                    this.m_STAInvoker.Call(d, value);
                else
                    d(value);
            }
        }

        /// <summary>
        /// Same pattern, forwarding to EnablePlatform, which reads and writes through the
        /// IEnablePlatformProperty view of the device extension.
        /// </summary>
        bool IPmBusPlatformGeneralSettings.EnablePlatform
        {
            get
            {
                STAInvoker.STACallWrapper<bool> d = delegate {
                    using (new AutomationFlag(true))
                    {
                        return this.EnablePlatform;
                    }
                };

                if (this.m_STAInvoker.InvokeRequired)
                    return this.m_STAInvoker.Call(d);
                return d();
            }

            set
            {
                STAInvoker.STACallWrapperVoid<bool> d = delegate(bool newValue) {
                    using (new AutomationFlag(true))
                    {
                        CheckConfigurationAllowed();

                        this.EnablePlatform = newValue;
                    }
                };

                if (this.m_STAInvoker.InvokeRequired)
                    this.m_STAInvoker.Call(d, value);
                else
                    d(value);
            }
        }

        /// <summary>
        /// Gets device extension.
        /// </summary>
        [Browsable(false)]
        protected torneTec.PlatformObjects.DeviceExtensionBase DeviceExtension
        {
            get
            {
                // An explicit check replaces an anonymous null dereference, so callers get the
                // localized platform-missing message.
                if (this.device == null)
                {
                    throw new System.NullReferenceException(Resources.CommonResources.IDS_NO_PLATFORM_EXCEPTION);
                }

                return this.device;
            }
        }

        /// <summary>
        /// Gets devices connection state.
        /// </summary>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Any exception from DeviceExtension, including the null-device case, is
                // swallowed, and the property then reports Initialized.
                var state = ConnectionState.Initialized;
                try
                {
                    state = this.DeviceExtension.ConnectionState;
                }
                catch (System.Exception)
                { }

                return state;
            }
        }

        // INotifyPropertyChanged Implementation
        /// <summary>
        /// Event triggered on property change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Method fires event PropertyChanged to Update GridProperty.
        /// </summary>
        /// <param name="propertyName">Property to update.</param>
        public void UpdateGridProperty(string propertyName)
        {
            // With no subscribers nothing happens.
            if (this.PropertyChanged != null)
            {
                // The EnableResynchronizePlatform and EnablePlatform setters pass an empty name,
                // which by the INotifyPropertyChanged convention means that all properties
                // changed.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to Read configuration from a variable description file.
        /// </summary>
        [Browsable(true)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_READ_SETTINGS_FROM_VAR_DESC", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_READ_SETTINGS_FROM_VAR_DESC", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_RDV, IDS_RESOURCES_ASSEMBLY, -10000)]
        [SortOrder(-10410)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Initialized)]
        [DependencyMaster("B55C86A9-267F-48F8-BC16-337C641C06FC")]
        [HelpID(50491699)]
        public virtual bool ReadSettingsFromVariableDescription
        {
            get
            {
                var state = false;
                // The device stores an int; a missing property becomes a COMException with the
                // read-error message.
                if (!DeviceExtension.GetDevicePropertyValue(DS_DEVICE_PROPERTY_READ_SETTINGS_FROM_VAR_DESC, out object value))
                {
                    throw new COMException(Resources.CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
                }

                // Any nonzero value counts as true, for example 2 reads as true and 0 as false; a
                // value that is not a boxed int throws InvalidCastException.
                state = (int)value != 0;
                return state;
            }

            set
            {
                // The device-state check runs first, so nothing is written when it throws; it is
                // called on the field directly, not through DeviceExtension.
                device.CheckDeviceStateDisconnected();

                // true is stored as 1 and false as 0.
                int actVal = value ? 1 : 0;
                bool success = DeviceExtension.SetDevicePropertyValue(DS_DEVICE_PROPERTY_READ_SETTINGS_FROM_VAR_DESC, actVal);
                if (!success)
                {
                    throw new COMException(Resources.CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
                }

                // This property's own notification is raised only while the automation flag is
                // set. The notification for PreferSettingsFromVariableDescription below is raised
                // on every successful write, because that getter's result depends on this value;
                // the two are linked by the same GUID in DependencyMaster and DependencyBinding.
                if (AutomationFlag.IsAutomated)
                {
                    this.UpdateGridProperty(DS_DEVICE_PROPERTY_READ_SETTINGS_FROM_VAR_DESC);
                }

                // Change in dependency
                this.UpdateGridProperty(DS_DEVICE_PROPERTY_PREFER_SETTINGS_FROM_VAR_DESC);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display build status information.
        /// </summary>
        [Browsable(true)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_DISPLAY_STATUS_INFORMATION", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_DISPLAY_STATUS_INFORMATION", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY, -10000)]
        [SortOrder(-10300)]
        [HelpID(50344008)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Initialized)]
        public virtual bool DisplayStatusInformation
        {
            get
            {
                // Delegates to the helper; its setter notifies with the name
                // "DisplayStatusInformation" through the callback given in the constructor.
                return this.generalSettings.DisplayStatusInformation;
            }

            set
            {
                this.generalSettings.DisplayStatusInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the preference should be given to variable description from variable import.
        /// </summary>
        [Browsable(true)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_PREFER_SETTINGS_FROM_VAR_DESC", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_PREFER_SETTINGS_FROM_VAR_DESC", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_RDV, IDS_RESOURCES_ASSEMBLY, -10000)]
        [SortOrder(-10411)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Initialized)]
        [DependencyBinding("B55C86A9-267F-48F8-BC16-337C641C06FC", true)]
        [HelpID(50491805)]
        public virtual bool PreferSettingsFromVariableDescription
        {
            get
            {
                var state = false;
                // While reading from the variable description is off, the device is not queried
                // and false is returned. For example, a stored 1 with
                // ReadSettingsFromVariableDescription off reads as false, and an error reading
                // that flag propagates from here.
                if (this.ReadSettingsFromVariableDescription)
                {
                    if (!DeviceExtension.GetDevicePropertyValue(DS_DEVICE_PROPERTY_PREFER_SETTINGS_FROM_VAR_DESC, out object value))
                    {
                        throw new COMException(Resources.CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
                    }

                    state = (int)value != 0;
                }

                return state;
            }

            set
            {
                device.CheckDeviceStateDisconnected();

                // The write order is: device-state check, then this dependency check, then the
                // device write. Setting the value while ReadSettingsFromVariableDescription is off
                // throws a COMException.
                if (!ReadSettingsFromVariableDescription)
                {
                    throw new System.Runtime.InteropServices.COMException(Resources.CommonResources.IDS_ERROR_NOT_ALLOWED_WHILE_READ_SETTINGS_FROM_VAR_DESC_IS_DEACTIVED);
                }

                int actVal = value ? 1 : 0;
                bool success = this.DeviceExtension.SetDevicePropertyValue(DS_DEVICE_PROPERTY_PREFER_SETTINGS_FROM_VAR_DESC, actVal);
                if (!success)
                {
                    throw new COMException(Resources.CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
                }

                // Unlike ReadSettingsFromVariableDescription, no dependent property is notified
                // here.
                if (AutomationFlag.IsAutomated)
                {
                    this.UpdateGridProperty(DS_DEVICE_PROPERTY_PREFER_SETTINGS_FROM_VAR_DESC);
                }  
            }
        }

        /// <summary>
        /// Gets or sets whether to enable synchronization.
        /// </summary>
        [Browsable(true)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ENABLE_SYNCHRONISATION", IDS_RESOURCES_NAMESPACE_RDV, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_ENABLE_SYNCHRONISATION", IDS_RESOURCES_NAMESPACE_RDV, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_RDV, IDS_RESOURCES_ASSEMBLY, -10000)]
        [SortOrder(-10402)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Initialized)]
        [HelpID(50491700)]
        public virtual bool EnableResynchronizePlatform
        {
            get
            {
                try
                {
                    // This key is read as a boxed bool, while the setter writes an Int32; a
                    // missing property yields false.
                    if (DeviceExtension.GetDevicePropertyValue("DeviceEnableResynchonisation", out object value))
                        return (bool)value;
                    else
                        return false;
                }
                catch (Exception ex)
                {
                    // Under DeviceExtension.IsAutomated the exception is rethrown with its
                    // original stack; otherwise any failure, including a bad cast, makes the
                    // getter report true.
                    if (this.DeviceExtension.IsAutomated)
                    {
                        ExceptionDispatchInfo.Capture(ex).Throw();
                        // Never reached; it only satisfies C#'s requirement that every path return
                        // a value, since Throw is not treated as ending the method.
                        return false;
                    }
                    else
                        return true;
                }
            }

            set
            {
                try
                {
                    // The whole write sits in the try block, so when not automated a failed state
                    // check or a rejected write is silently ignored and the stored value stays as
                    // it was.
                    device.CheckDeviceStateDisconnected();

                    System.Int32 val = 1;
                    if (!value)
                        val = 0;
                    // A false return from SetDevicePropertyValue is turned into a COMException so
                    // that the catch below handles it in the same way as other failures.
                    if (!this.DeviceExtension.SetDevicePropertyValue("DeviceEnableResynchonisation", val))
                    {
                        throw new System.Runtime.InteropServices.COMException(torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_PROPERTY_NOT_AVAILABLE);
                    }

                    if (AutomationFlag.IsAutomated)
                    {
                        // The empty name asks subscribers to refresh every property, not just this
                        // one.
                        this.UpdateGridProperty(string.Empty);
                    }
                }
                catch (Exception ex)
                {
                    if (this.DeviceExtension.IsAutomated)
                    {
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable or disable the platform.
        /// </summary>
        [Browsable(true)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ENABLE_PLATFORM", IDS_RESOURCES_NAMESPACE_RDV, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_ENABLE_PLATFORM", IDS_RESOURCES_NAMESPACE_RDV, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_RDV, IDS_RESOURCES_ASSEMBLY, -10000)]
        [SortOrder(-10401)]
        [DependencyInvokeBinding("EnablePlatformAllowed", true)]
        [HelpID(50491461)]
        public virtual bool EnablePlatform
        {
            get
            {
                // The direct cast throws InvalidCastException if the device extension does not
                // implement IEnablePlatformProperty.
                return ((torneTec.InterfaceDefinitions.PlatformManagement.Internal.IEnablePlatformProperty)this.DeviceExtension).EnablePlatform;
            }

            set
            {
                ((torneTec.InterfaceDefinitions.PlatformManagement.Internal.IEnablePlatformProperty)this.DeviceExtension).EnablePlatform = value;

                // As with EnableResynchronizePlatform, an empty name refreshes the whole grid, but
                // only while the automation flag is set.
                if (AutomationFlag.IsAutomated)
                {
                    UpdateGridProperty(string.Empty);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether enable or disable platform is allowed.
        /// </summary>
        [Browsable(false)]
        public bool EnablePlatformAllowed
        {
            get
            {
                torneTec.InterfaceDefinitions.PlatformManagement.Internal.IEnablePlatformProperty enablePlatformProperty = (torneTec.InterfaceDefinitions.PlatformManagement.Internal.IEnablePlatformProperty)this.DeviceExtension;
                // EnablePlatform's DependencyInvokeBinding names this property. It is true only
                // while ConnectionState is Initialized and the extension reports
                // EnablePlatformEditable; because ConnectionState swallows errors, a null device
                // still fails here in the cast's DeviceExtension access.
                return this.ConnectionState == ConnectionState.Initialized && (enablePlatformProperty == null || enablePlatformProperty.EnablePlatformEditable);
            }
        }

        /// <summary>
        /// Throws if the configuration is currently not allowed.
        /// </summary>
        private static void CheckConfigurationAllowed()
        {
            // The AppDomain-wide slot is expected to hold a two-element object[] made of a bool
            // and a string. For example, {false, "msg"} throws InvalidOperationException("msg"),
            // while a missing slot, the wrong length, true, or a non-string message returns
            // without throwing.
            object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
            if (configurationAllowed != null && configurationAllowed.Length == 2 && configurationAllowed[0] is bool allowed && !allowed)
            {
                if (configurationAllowed[1] is string message)
                {
                    throw new InvalidOperationException(message);
                }
            }
        }
    }
}
