/*
 * Reads and writes named properties on the device behind a DeviceExtensionBase and turns the
 * inheritance flags and saved user values into typed .NET values. Most accessors follow one
 * pattern. If the device does not report the property, AddDeviceProperty first creates it with a
 * default value, a serialize flag and a datatype. The value is then read or written through the
 * extension, and in most Serialized members a false result becomes an ArgumentException through
 * EvalBool. HandleSavingPreviousSettings ties the members together: when the inheritance flag
 * flips, it copies user values into the User properties or puts them back into the
 * InheritanceSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformObjects.Common.Inheritance.Helpers;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformObjects.Common.Inheritance
{
    /// <summary>
    /// Class to combine all direct IO on device properties. To keep the device property representation from the old trace GUIs.
    /// </summary>
    internal class DevicePropertyAccess
    {
        /// <summary>
        /// Integer flag values stored in the long-typed properties. The Serialized getters treat
        /// only 1 as true, while the User getters treat anything but 0 as true, so a stored value
        /// outside 0 and 1 reads differently depending on the member.
        /// </summary>
        private static readonly int Disabled = 0;
        private static readonly int Enabled = 1;

        /// <summary>
        /// Datatype codes passed to AddDeviceProperty and stored in the new property's type
        /// attribute.
        /// </summary>
        private static readonly int DatatypeString = 8;
        private static readonly int DatatypeLong = 3;

        /// <summary>
        /// Attribute identifiers for SetPropertyAttribute: one receives the datatype code, the
        /// other receives 1 or 0 for whether the property is serialized.
        /// </summary>
        private static readonly int AttributeType = 1;
        private static readonly int AttributeSerialize = 8;

        /// <summary>
        /// When basePlatform is not a DeviceExtensionBase, DeviceExtension stays null. Device and
        /// DeviceProperties are then null too, SerializedDeviceEnabled falls back to its defaults,
        /// and most other members throw a NullReferenceException when they dereference the
        /// extension or DeviceProperties.
        /// </summary>
        public DevicePropertyAccess(BasePlatform basePlatform)
        {
            this.DeviceExtension = basePlatform as DeviceExtensionBase;
        }

        // Convert in ctor from platform
        private DeviceExtensionBase DeviceExtension { get; set; }
        private _Device Device
        {
            get
            {
                _Device device = null;

                if (this.DeviceExtension != null)
                    device = this.DeviceExtension.Device;

                return device;
            }
        }
        /// <summary>
        /// Null when there is no device or the device does not implement IDeviceProperties2; every
        /// accessor that calls IsProperty on it then throws.
        /// </summary>
        private IDeviceProperties2 DeviceProperties
        {
            get
            {
                return this.Device as IDeviceProperties2;
            }
        }

        public List<ApplicationProcessName> ApplicationProcessList
        {
            get
            {
                object value = string.Empty;
                string name = "PreviousApplicationProcesses";
                // Any IsProperty result other than 1 creates the property as an empty string, so
                // that the read that follows normally finds it instead of failing.
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, value, true, DevicePropertyAccess.DatatypeString);
                }
                bool ok = this.DeviceExtension.GetDevicePropertyValue(name, out value);
                this.EvalBool(ok);

                // Parses the semicolon-separated store: empty entries are dropped, duplicates are
                // removed, and each remaining name becomes an ApplicationProcessName with origin
                // recent. Example: "A;B;;A;" gives A and B.
                List<ApplicationProcessName> previousApplicationProcesses =
                    value.ToString().Split(';').ToList().Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList().Select(
                    recentApplicationName => new ApplicationProcessName(recentApplicationName, ApplicationOrigin.recent)).ToList();
                return previousApplicationProcesses;
            }
            set
            {
                object val = string.Empty;
                string name = "PreviousApplicationProcesses";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeString);
                }

                // Combine new ApplicationNames
                var build = new StringBuilder();
                // Each name is followed by a separator, so [A, B] is stored as "A;B;". The getter
                // drops the trailing empty entry again, and an empty list stores an empty string.
                foreach (ApplicationProcessName item in value)
                {
                    build.Append(item.Name);
                    build.Append(';');
                }
                bool ok = this.DeviceExtension.SetDevicePropertyValue(name, build.ToString());
                this.EvalBool(ok);
            }
        }
        internal string SerializedApplicationProcess
        {
            get
            {
                object val = string.Empty;
                string name = "ApplicationProcess";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeString);
                }
                bool ok = this.DeviceExtension.GetDevicePropertyValue(name, out val);
                this.EvalBool(ok);

                // The stored value is returned as text without any parsing.
                return val.ToString();
            }
            set
            {
                object val = value;
                string name = "ApplicationProcess";
                // When the property is missing, it is created with the new value as its default,
                // and that value is then written again below.
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeString);
                }
                bool ok = this.DeviceExtension.SetDevicePropertyValue(name, val);
                this.EvalBool(ok);
            }
        }
        internal bool SerializedInheritanceEnabled
        {
            get
            {
                // Disabled is both the default the property is created with and the fallback
                // result.
                object val = DevicePropertyAccess.Disabled;
                string name = "InheritanceEnabled";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }
                // A COMException from the read is swallowed and the result comes from whatever val
                // holds afterwards; the ArgumentException from EvalBool is not caught here.
                try
                {
                    bool ok = this.DeviceExtension.GetDevicePropertyValue(name, out val);
                    this.EvalBool(ok);
                }
                catch (System.Runtime.InteropServices.COMException) { }// device maybe not configured yet

                // Only a stored value of exactly 1 counts as enabled. The unboxing cast throws
                // InvalidCastException if the device returns anything other than a boxed int.
                return DevicePropertyAccess.Enabled == (int)val ? true : false;
            }
            set
            {
                // The sub-flag properties are created with Enabled as their default. So the first
                // time this setter runs on a device, IP address, simulation time group and
                // real-time inheritance all read as on. Only InheritanceEnabled itself is then
                // written with the requested value.
                object val = DevicePropertyAccess.Enabled;
                string name = "InheritanceEnabled";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }

                name = "IPAddressEnabled";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }

                name = "SimulationTimeGroupEnabled";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }

                name = "ModelIsExecutedInRealTimeEnabled";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }

                int subValue = value ? DevicePropertyAccess.Enabled : DevicePropertyAccess.Disabled;
                bool ok = this.DeviceExtension.SetDevicePropertyValue("InheritanceEnabled", subValue);
                this.EvalBool(ok);
            }
        }
        internal string SerializedInheritFromPlatformGUID
        {
            get
            {
                object val = string.Empty;
                string name = "InheritFromPlatform";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeString);
                }
                // Any exception, including the ArgumentException from EvalBool after a failed
                // read, yields an empty string.
                try
                {
                    bool ok = this.DeviceExtension.GetDevicePropertyValue(name, out val);
                    this.EvalBool(ok);
                }
                catch (Exception)
                {
                    // for compatibilty reason to older Virtual ECUs/Simulators: if property "InheritFromPlatform" is missing
                    val = string.Empty;
                }
                return val.ToString();
            }
            set
            {
                object val = value;
                string name = "InheritFromPlatform";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeString);
                }

                bool ok = this.DeviceExtension.SetDevicePropertyValue(name, val);
                this.EvalBool(ok);
            }
        }
        internal bool SerializedIPAddressEnabled
        {
            get
            {
                // Created with Enabled as its default, so a device that lacks the property reports
                // IP address inheritance as on.
                object val = DevicePropertyAccess.Enabled;
                string name = "IPAddressEnabled";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }
                bool ok = this.DeviceExtension.GetDevicePropertyValue(name, out val);
                this.EvalBool(ok);

                return DevicePropertyAccess.Enabled == (int)val ? true : false;
            }
            set
            {
                object val = value ? DevicePropertyAccess.Enabled : DevicePropertyAccess.Disabled;
                string name = "IPAddressEnabled";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }
                bool ok = this.DeviceExtension.SetDevicePropertyValue(name, val);
                this.EvalBool(ok);
            }
        }
        internal bool SerializedModelIsExecutedInRealTimeEnabled
        {
            get
            {
                // Workaround because property is not existing by default in device property list
                object val = DevicePropertyAccess.Enabled;
                string name = "ModelIsExecutedInRealTimeEnabled";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }

                // As with the other sub-flags, a device without the property reads as enabled once
                // the property has been created with Enabled.
                bool ok = this.DeviceExtension.GetDevicePropertyValue(name, out val);
                this.EvalBool(ok);

                return DevicePropertyAccess.Enabled == (int)val ? true : false;
            }
            set
            {
                object val = value ? DevicePropertyAccess.Enabled : DevicePropertyAccess.Disabled;
                string name = "ModelIsExecutedInRealTimeEnabled";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }
                bool ok = this.DeviceExtension.SetDevicePropertyValue(name, val);
                this.EvalBool(ok);
            }
        }
        internal bool SerializedSimulationTimeGroupEnabled
        {
            get
            {
                // Same default as the other sub-flags: a missing property is created as Enabled.
                object val = DevicePropertyAccess.Enabled;
                string name = "SimulationTimeGroupEnabled";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }
                bool ok = this.DeviceExtension.GetDevicePropertyValue(name, out val);
                this.EvalBool(ok);

                return DevicePropertyAccess.Enabled == (int)val ? true : false;
            }
            set
            {
                object val = value ? DevicePropertyAccess.Enabled : DevicePropertyAccess.Disabled;
                string name = "SimulationTimeGroupEnabled";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }
                bool ok = this.DeviceExtension.SetDevicePropertyValue(name, val);
                this.EvalBool(ok);
            }
        }

        internal int SerializedSynchronizationType
        {
            get
            {
                object value;
                // Unlike the other properties, this one is never created here, so on a device that
                // lacks it the read fails with an ArgumentException. The value is unboxed directly
                // as int.
                bool ok = this.DeviceExtension.GetDevicePropertyValue("SynchronisationTyp", out value);
                this.EvalBool(ok);

                return (int)value;
            }
            set
            {
                // The raw int is written without any range check.
                bool ok = this.DeviceExtension.SetDevicePropertyValue("SynchronisationTyp", value);
                this.EvalBool(ok);
            }
        }
        // tells us the enable state of the device before it has been disabled through inheritance disable
        internal bool UserDeviceEnabledSetting
        {
            get
            {
                object val = DevicePropertyAccess.Disabled;
                string name = "UserDeviceEnabledSetting";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }
                // Returns true when the read fails or when the stored value is anything but 0. So
                // a stored 2 reads as enabled here, while the Serialized getters would read it as
                // disabled.
                return !this.DeviceExtension.GetDevicePropertyValue(name, out val) || (int)val != DevicePropertyAccess.Disabled;
            }
            set
            {
                object val = value ? DevicePropertyAccess.Enabled : DevicePropertyAccess.Disabled;
                string name = "UserDeviceEnabledSetting";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }
                // The User setters ignore the write result, so a failed write passes silently,
                // unlike the Serialized setters, which throw.
                this.DeviceExtension.SetDevicePropertyValue(name, val);
            }
        }

        internal string UserSimulationTimeGroupName
        {
            get
            {
                object val = string.Empty;
                string name = "UserSimulationTimeGroupName";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeString);
                }
                // A failed read returns an empty string instead of throwing.
                if (!this.DeviceExtension.GetDevicePropertyValue(name, out val))
                {
                    return string.Empty;
                }
                return val.ToString();
            }
            set
            {
                object val = value;
                string name = "UserSimulationTimeGroupName";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeString);
                }
                this.DeviceExtension.SetDevicePropertyValue(name, val);
            }
        }
        internal string UserTargetIpAddress
        {
            get
            {
                object val = string.Empty;
                string name = "UserTargetIpAddress";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeString);
                }
                // The read result is not checked; the text returned is whatever val holds after
                // the call.
                this.DeviceExtension.GetDevicePropertyValue(name, out val);
                return val.ToString();
            }
            set
            {
                object val = value;
                string name = "UserTargetIpAddress";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeString);
                }
                this.DeviceExtension.SetDevicePropertyValue(name, val);
            }
        }

        internal bool UserRealtimeExecutionMode
        {
            get
            {
                object val = DevicePropertyAccess.Disabled;
                string name = "UserRealtimeExecutionMode";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }
                // Same rule as UserDeviceEnabledSetting: a failed read or any nonzero value yields
                // true.
                return !this.DeviceExtension.GetDevicePropertyValue(name, out val) || (int)val != DevicePropertyAccess.Disabled;
            }
            set
            {
                object val = value ? DevicePropertyAccess.Enabled : DevicePropertyAccess.Disabled;
                string name = "UserRealtimeExecutionMode";
                if (this.DeviceProperties.IsProperty(name) != 1)
                {
                    this.AddDeviceProperty(name, val, true, DevicePropertyAccess.DatatypeLong);
                }
                this.DeviceExtension.SetDevicePropertyValue(name, val);
            }
        }

        /// <summary>
        /// Adds the property only if the extension does not already know it, then sets its
        /// serialize and type attributes. Every exception inside is swallowed, so a failed add only
        /// shows up later, when the following read or write reports false and EvalBool throws.
        /// </summary>
        private void AddDeviceProperty(string name, object value, bool serialize, int type)
        {
            if (!this.DeviceExtension.IsDeviceProperty(name))
            {

                try
                {
                    this.DeviceProperties.AddProperty(name, value);

                    // The attributes address the property by name, so they are set after
                    // AddProperty. If AddProperty throws, neither attribute is set.
                    this.DeviceProperties.SetPropertyAttribute(name, DevicePropertyAccess.AttributeSerialize, serialize ? 1 : 0);
                    this.DeviceProperties.SetPropertyAttribute(name, DevicePropertyAccess.AttributeType, type);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Turns a false result from the extension's property calls into an ArgumentException
        /// without a message, so callers of the Serialized members see a failed device access as an
        /// exception.
        /// </summary>
        internal void EvalBool(bool ok)
        {
            if (!ok) { throw new ArgumentException(); }
        }
        /// <summary>
        /// Takes the new inheritance state and writes it to the device when it differs from the
        /// stored one. On an actual transition it saves or restores the user settings; when the
        /// state is unchanged, nothing else happens.
        /// </summary>
        internal void HandleSavingPreviousSettings(bool state, InheritanceSettings inheritanceSettings)
        {
            // The old state is captured before the write below, because both transition checks
            // compare the old state against the new one.
            var currentDeviceInheritanceEnabledState = this.SerializedInheritanceEnabled;
            if (currentDeviceInheritanceEnabledState != state)
            {
                // Store attribute value
                this.SerializedInheritanceEnabled = state;
            }
            // going to inheritance enabled
            if (!currentDeviceInheritanceEnabledState & state)
            {
                // save user IP
                if (this.SerializedIPAddressEnabled)
                {
                    this.UserTargetIpAddress = inheritanceSettings.TargetIPAddress;
                    inheritanceSettings.TargetIPAddress = InheritanceHelpers.DefaultIP;
                }

                // save user runtime
                if (this.SerializedModelIsExecutedInRealTimeEnabled)
                {
                    this.UserRealtimeExecutionMode = inheritanceSettings.ModelIsExecutedInRealTime;
                }
                // Save current simulation time group name because it is overwritten by inheritance
                if (this.SerializedSimulationTimeGroupEnabled)
                {
                    this.UserSimulationTimeGroupName = inheritanceSettings.CurrentSTGName;
                }

                // Save current device state
                this.UserDeviceEnabledSetting = this.SerializedDeviceEnabled;
            }
            // going from inheritance enabled to state where inheritance is disabled
            if (currentDeviceInheritanceEnabledState && !state)
            {
                // restore user IP
                if (this.SerializedIPAddressEnabled)
                {
                    inheritanceSettings.TargetIPAddress = this.UserTargetIpAddress;
                }

                // restore user runtime
                if (this.SerializedModelIsExecutedInRealTimeEnabled)
                {
                    inheritanceSettings.SetModelIsExecutedInRealTimePropertyInternal(this.UserRealtimeExecutionMode);
                }

                // Restore user simulation time group
                if (this.SerializedSimulationTimeGroupEnabled)
                {
                    inheritanceSettings.ResetSimulationTimeGroupMembership();
                }

                // Restore device enable state
                this.SerializedDeviceEnabled = this.UserDeviceEnabledSetting;
            }
        }

        internal bool SerializedDeviceEnabled
        {
            // IEnablePlatformProperty hides IPlatform inherited properties, therefore IEnablePlatformProperty will be used
            get
            {
                // Goes through IEnablePlatformProperty on the extension. Without an extension, the
                // platform counts as enabled and writes are dropped.
                bool state = true;
                IEnablePlatformProperty deviceSpecs = this.DeviceExtension;
                if (deviceSpecs != null)
                {
                    state = deviceSpecs.EnablePlatform;
                }

                return state;
            }
            set
            {
                IEnablePlatformProperty deviceSpecs = this.DeviceExtension;
                if (deviceSpecs != null)
                {
                    deviceSpecs.EnablePlatform = value;
                }
            }
        }
        internal string GetTargetIPAddress(string propertyName)
        {
            object result;
            // A null or empty property name means there is no IP property, so an empty string is
            // returned. Otherwise a failed read throws ArgumentException, and a stored value that
            // is not a string makes the cast throw InvalidCastException.
            if (string.IsNullOrEmpty (propertyName))
            {
                result = string.Empty;
            }
            else
            {
                bool ok = this.DeviceExtension.GetDevicePropertyValue(propertyName, out result);
                this.EvalBool(ok);
            }
            return (string)result;
        }
        internal void SetTargetIPAddress(string propertyName, string value)
        {
            // With no property name there is nothing to write, so the value is discarded without
            // an error.
            if (string.IsNullOrEmpty(propertyName))
            { return; }

            bool ok = this.DeviceExtension.SetDevicePropertyValue(propertyName, value);
            this.EvalBool(ok);
        }
    }
}
