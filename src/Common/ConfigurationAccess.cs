/*
 * Puts settings reads, settings writes and environment lookups behind static methods, and forwards
 * the IConfigurationAccess members to them. Every call creates a new ServiceProviderClass and asks
 * it for the needed service by interface GUID; if the provider or the service is missing, reads
 * return the caller's default (or false, or an empty string) and writes do nothing.
 * AdjustInitialPropertyValues first reads every value under the platform type's InitialProperties
 * section, subsections included, into a dictionary keyed by relative path. It then applies each
 * entry to the platform by walking the path as nested property names with reflection and calling
 * the last property's setter.
 */
using torneTec.Common.Configuration;
using torneTec.Common.ServiceProvider;
using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects.Common
{
    /// <summary>
    /// Holds no state; an instance is only needed so callers can use the IConfigurationAccess
    /// interface, and all work is done by the static methods.
    /// </summary>
    public class ConfigurationAccess : IConfigurationAccess
    {
        // get service provider object
        static private torneTec.Common.ServiceProvider.ServiceProvider GetServiceProvider()
        {
            // A new provider is made on each call and nothing is cached, so every public method
            // looks its service up again.
            return new ServiceProviderClass();
        }

        // get seetings read access object
        static private IReadSettings GetReadSettings()
        {
            torneTec.Common.Configuration.IReadSettings settings = null;
            torneTec.Common.ServiceProvider.ServiceProvider provider = GetServiceProvider();
            if (null != provider)
            {
                // The service is requested by the GUID of the interface type; the `as` cast yields
                // null if the returned object does not implement IReadSettings, which callers
                // treat the same as a missing service.
                settings = provider.GetService(typeof(IReadSettings).GUID) as IReadSettings;
            }
            return settings;
        }

        // get seetings write access object
        static private IWriteSettings GetWriteSettings()
        {
            torneTec.Common.Configuration.IWriteSettings settings = null;
            torneTec.Common.ServiceProvider.ServiceProvider provider = GetServiceProvider();
            if (null != provider)
            {
                settings = provider.GetService(typeof (IWriteSettings).GUID) as IWriteSettings;
            }
            return settings;
        }

        // get environment accessor object
        static private IEnvironmentAccessor GetEnvironmentAccessor()
        {
            IEnvironmentAccessor accessor = null;
            torneTec.Common.ServiceProvider.ServiceProvider provider = GetServiceProvider();
            if (null != provider)
            {
                accessor = provider.GetService(typeof(IEnvironmentAccessor).GUID) as IEnvironmentAccessor;
            }
            return accessor;
        }

        // read access functions

        static public int ReadInt32(string section, string name, int valueDefault)
        {
            // The default is preset so it is returned when no settings service exists; when one
            // exists the same default is passed on for a missing value.
            int result = valueDefault;
            torneTec.Common.Configuration.IReadSettings settings = GetReadSettings();
            if (null != settings)
            {
                result = settings.ReadInt32(section, name, valueDefault);
            }
            return result;
        }

        static public uint ReadUInt32(string section, string name, uint valueDefault)
        {
            uint result = valueDefault;
            torneTec.Common.Configuration.IReadSettings settings = GetReadSettings();
            if (null != settings)
            {
                result = settings.ReadUInt32(section, name, valueDefault);
            }
            return result;
        }

        static public long ReadInt64(string section, string name, long valueDefault)
        {
            long result = valueDefault;
            torneTec.Common.Configuration.IReadSettings settings = GetReadSettings();
            if (null != settings)
            {
                result = settings.ReadInt64(section, name, valueDefault);
            }
            return result;
        }

        static public ulong ReadUInt64(string section, string name, ulong valueDefault)
        {
            ulong result = valueDefault;
            torneTec.Common.Configuration.IReadSettings settings = GetReadSettings();
            if (null != settings)
            {
                result = settings.ReadUInt64(section, name, valueDefault);
            }
            return result;
        }

        static public float ReadFloat32(string section, string name, float valueDefault)
        {
            float result = valueDefault;
            torneTec.Common.Configuration.IReadSettings settings = GetReadSettings();
            if (null != settings)
            {
                result = settings.ReadFloat32(section, name, valueDefault);
            }
            return result;
        }

        static public double ReadFloat64(string section, string name, double valueDefault)
        {
            double result = valueDefault;
            torneTec.Common.Configuration.IReadSettings settings = GetReadSettings();
            if (null != settings)
            {
                result = settings.ReadFloat64(section, name, valueDefault);
            }
            return result;
        }

        static public string ReadString(string section, string name, string valueDefault)
        {
            string result = valueDefault;
            torneTec.Common.Configuration.IReadSettings settings = GetReadSettings();
            if (null != settings)
            {
                result = settings.ReadString(section, name, valueDefault);
            }
            return result;
        }

        /// <summary>
        /// With no settings service the value is reported as not set.
        /// </summary>
        static public bool IsSet(string section, string name)
        {
            bool result = false;
            torneTec.Common.Configuration.IReadSettings settings = GetReadSettings();
            if (null != settings)
            {
                result = settings.IsSet(section, name);
            }
            return result;
        }

        // write access functions

        static public void WriteInt32(string section, string name, int value)
        {
            // A write is silently dropped when no write service exists; the caller gets no sign of
            // it.
            torneTec.Common.Configuration.IWriteSettings settings = GetWriteSettings();
            if (null != settings)
            {
                settings.WriteInt32(section, name, value);
            }
        }

        static public void WriteUInt32(string section, string name, uint value)
        {
            torneTec.Common.Configuration.IWriteSettings settings = GetWriteSettings();
            if (null != settings)
            {
                settings.WriteUInt32(section, name, value);
            }
        }

        static public void WriteInt64(string section, string name, long value)
        {
            torneTec.Common.Configuration.IWriteSettings settings = GetWriteSettings();
            if (null != settings)
            {
                settings.WriteInt64(section, name, value);
            }
        }

        static public void WriteUInt64(string section, string name, ulong value)
        {
            torneTec.Common.Configuration.IWriteSettings settings = GetWriteSettings();
            if (null != settings)
            {
                settings.WriteUInt64(section, name, value);
            }
        }

        static public void WriteFloat32(string section, string name, float value)
        {
            torneTec.Common.Configuration.IWriteSettings settings = GetWriteSettings();
            if (null != settings)
            {
                settings.WriteFloat32(section, name, value);
            }
        }

        static public void WriteFloat64(string section, string name, double value)
        {
            torneTec.Common.Configuration.IWriteSettings settings = GetWriteSettings();
            if (null != settings)
            {
                settings.WriteFloat64(section, name, value);
            }
        }

        static public void WriteString(string section, string name, string value)
        {
            torneTec.Common.Configuration.IWriteSettings settings = GetWriteSettings();
            if (null != settings)
            {
                settings.WriteString(section, name, value);
            }
        }

        static public void ClearSetting(string section, string name)
        {
            torneTec.Common.Configuration.IWriteSettings settings = GetWriteSettings();
            if (null != settings)
            {
                settings.ClearSetting(section, name);
            }
        }

        // environment accessor functions

        static public string GetApplicationSettingsPath()
        {
            // Environment getters return an empty string, not null, when no accessor is available.
            string result = "";
            IEnvironmentAccessor acccessor = GetEnvironmentAccessor();
            if (null != acccessor)
            {
                result = acccessor.ApplicationSettingsPath;
            }
            return result;
        }

        static public string GetCommonApplicationSettingsPath()
        {
            string result = "";
            IEnvironmentAccessor acccessor = GetEnvironmentAccessor();
            if (null != acccessor)
            {
                result = acccessor.CommonApplicationSettingsPath;
            }
            return result;
        }

        static public string GetCommonGlobalSettingsPath()
        {
            string result = "";
            IEnvironmentAccessor acccessor = GetEnvironmentAccessor();
            if (null != acccessor)
            {
                result = acccessor.CommonGlobalSettingsPath;
            }
            return result;
        }

        static public string GetInstallationSetPath()
        {
            string result = "";
            IEnvironmentAccessor acccessor = GetEnvironmentAccessor();
            if (null != acccessor)
            {
                result = acccessor.InstallationSetPath;
            }
            return result;
        }

        static public string GetExecutableName()
        {
            string result = "";
            IEnvironmentAccessor acccessor = GetEnvironmentAccessor();
            if (null != acccessor)
            {
                result = acccessor.ExecutableName;
            }
            return result;
        }

        static public string GetExecutablePath()
        {
            string result = "";
            IEnvironmentAccessor acccessor = GetEnvironmentAccessor();
            if (null != acccessor)
            {
                result = acccessor.ExecutablePath;
            }
            return result;
        }

        static public string GetProductName()
        {
            string result = "";
            IEnvironmentAccessor acccessor = GetEnvironmentAccessor();
            if (null != acccessor)
            {
                result = acccessor.ProductName;
            }
            return result;
        }

        static public string GetTempPath()
        {
            string result = "";
            IEnvironmentAccessor acccessor = GetEnvironmentAccessor();
            if (null != acccessor)
            {
                result = acccessor.TempPath;
            }
            return result;
        }

        // adjust initial properties of the device
        static public void AdjustInitialPropertyValues(DeviceExtensionBase platform)
        {
            // A null platform or a missing read service makes this a no-op.
            if (null != platform)
            {
                torneTec.Common.Configuration.IReadSettings readSettings = GetReadSettings();
                if (null != readSettings)
                {
                    System.Collections.Generic.Dictionary<string, object> deviceInitialPropertiesData = new System.Collections.Generic.Dictionary<string, object>();
                    // The section is built from the enum member's name, e.g. a type named Foo
                    // gives Platforms\Foo\InitialProperties.
                    string rootSection = string.Format(@"Platforms\{0}\InitialProperties", System.Enum.GetName(typeof(PlatformType), platform.Type));
                    // All values are read into the dictionary before the first setter runs, so the
                    // properties are set only after reading has finished.
                    ReadInitialProperties(readSettings, rootSection, "", ref deviceInitialPropertiesData);
                    AdjustPlatformProperties(platform, ref deviceInitialPropertiesData);
                }
            }
        }

        /// <summary>
        /// Walks the section tree depth-first; subSection is the path relative to rootSection and
        /// starts empty.
        /// </summary>
        static private void ReadInitialProperties(torneTec.Common.Configuration.IReadSettings readSettings, string rootSection, string subSection, ref System.Collections.Generic.Dictionary<string, object> initialPropertiesData)
        {
            // e.g. root R and subSection A\B give the section R\A\B; an empty subSection means the
            // root itself.
            string section = "" == subSection ? rootSection : string.Format (@"{0}\{1}", rootSection, subSection);
            torneTec.Common.Configuration.IValueNames valueNames = readSettings.GetValueNames(section);
            foreach (string valueName in valueNames)
            {
                // The key is the value name prefixed by its relative subsection path, e.g. value V
                // in subsection A gives A\V, and at the root just V.
                string saveName = "" == subSection ? valueName : string.Format(@"{0}\{1}", subSection, valueName);
                object data;
                // Each value is read with its stored type, so the dictionary holds int, uint,
                // long, ulong, float, double or string; any other type is stored as int 0.
                switch (readSettings.GetValueType(section,valueName))
                {
                    case torneTec.Common.Configuration.SettingsValueType.SettingsValueTypeInt32:
                        data = readSettings.ReadInt32(section, valueName, 0);
                        break;
                    case torneTec.Common.Configuration.SettingsValueType.SettingsValueTypeUInt32:
                        data = readSettings.ReadUInt32(section, valueName, 0);
                        break;
                    case torneTec.Common.Configuration.SettingsValueType.SettingsValueTypeInt64:
                        data = readSettings.ReadInt64(section, valueName, 0);
                        break;
                    case torneTec.Common.Configuration.SettingsValueType.SettingsValueTypeUInt64:
                        data = readSettings.ReadUInt64(section, valueName, 0);
                        break;
                    case torneTec.Common.Configuration.SettingsValueType.SettingsValueTypeFloat32:
                        data = readSettings.ReadFloat32(section, valueName, 0);
                        break;
                    case torneTec.Common.Configuration.SettingsValueType.SettingsValueTypeFloat64:
                        data = readSettings.ReadFloat64(section, valueName, 0);
                        break;
                    case torneTec.Common.Configuration.SettingsValueType.SettingsValueTypeString:
                        data = readSettings.ReadString(section, valueName, "");
                        break;
                    default:
                        data = 0;
                        break;
                }
                // Dictionary.Add throws if the same key occurs twice.
                initialPropertiesData.Add(saveName, data);
            }

            {
                torneTec.Common.Configuration.ISubSections subSections = readSettings.GetSubsections(section);
                foreach (string saveSubSection in subSections)
                {
                    string subsection = "" == subSection ? saveSubSection : string.Format(@"{0}\{1}", subSection, saveSubSection);
                    ReadInitialProperties(readSettings, rootSection, subsection, ref initialPropertiesData);
                }
            }
        }

        /// <summary>
        /// Each key is split on backslashes: every segment but the last is read through its getter
        /// to reach the owning object, and the last segment names the property to set.
        /// </summary>
        static private void AdjustPlatformProperties(DeviceExtensionBase platform, ref System.Collections.Generic.Dictionary<string, object> deviceInitialPropertiesData)
        {
            foreach (string initialValuePath in deviceInitialPropertiesData.Keys)
            {
                string[] properties = initialValuePath.Split('\\');

                System.Reflection.PropertyInfo propertyInfo = null;
                object currentObject = platform;
                int i = 0;
                bool valid = false;
                // Here valid means stop: it becomes true on a missing property, a missing getter,
                // or a getter that throws or returns null. The loop ends with valid false only if
                // every segment resolved. Trace for A\B: i=0 finds A, reads it into currentObject,
                // i=1; i=1 finds B, which is last so nothing is read, i=2, and the loop ends with
                // propertyInfo for B.
                while (!valid && i < properties.Length)
                {
                    // GetProperty(string) finds a public property by exact, case-sensitive name on
                    // the runtime type of the current object.
                    propertyInfo = currentObject.GetType().GetProperty(properties[i]);
                    if (null != propertyInfo)
                    {
                        if (i < properties.Length - 1)
                        {
                            System.Reflection.MethodInfo getMethodInfo = propertyInfo.GetGetMethod();
                            if (null != getMethodInfo)
                            {
                                try
                                {
                                    currentObject = getMethodInfo.Invoke(currentObject,null);
                                    // A null intermediate object ends the walk, so that entry is
                                    // skipped.
                                    valid = null == currentObject;
                                }
                                catch
                                {
                                    valid = true;
                                }

                            }
                            else
                            {
                                valid = true;
                            }
                        }
                        i++;
                    }
                    else
                    {
                        valid = true;
                    }
                }

                // A setter is only tried when the whole path resolved.
                if (!valid && null != propertyInfo && null != currentObject)
                {
                    System.Reflection.MethodInfo setMethodInfo = propertyInfo.GetSetMethod();
                    if (null != setMethodInfo)
                    {
                        System.Reflection.ParameterInfo[] parameterInfos = setMethodInfo.GetParameters();
                        // Setters taking more than one parameter, as indexed properties have, are
                        // skipped.
                        if (1 == parameterInfos.Length)
                        {
                            try
                            {
                                // For an enum property the stored value is converted to int and
                                // not to the enum type, e.g. a stored uint 3 becomes int 3.
                                System.Type type = parameterInfos[0].ParameterType.IsEnum ? typeof(int) : parameterInfos[0].ParameterType;
                                // ChangeType converts the stored type to the property type, e.g. a
                                // stored string "5" becomes int 5 for an int property; a failed
                                // conversion or setter call is ignored, so the remaining entries
                                // are still applied.
                                object data = System.Convert.ChangeType(deviceInitialPropertiesData[initialValuePath],type);
                                setMethodInfo.Invoke(currentObject, new object[] { data });
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        // the same access through IConfigurationAccess, for callers that are handed an instance
        void IConfigurationAccess.AdjustInitialPropertyValues(DeviceExtensionBase platform) => AdjustInitialPropertyValues(platform);
        void IConfigurationAccess.ClearSetting(string section, string name) => ClearSetting(section, name);
        string IConfigurationAccess.GetApplicationSettingsPath() => GetApplicationSettingsPath();
        string IConfigurationAccess.GetCommonApplicationSettingsPath() => GetCommonApplicationSettingsPath();
        string IConfigurationAccess.GetCommonGlobalSettingsPath() => GetCommonGlobalSettingsPath();
        string IConfigurationAccess.GetExecutableName() => GetExecutableName();
        string IConfigurationAccess.GetExecutablePath() => GetExecutablePath();
        string IConfigurationAccess.GetInstallationSetPath() => GetInstallationSetPath();
        string IConfigurationAccess.GetProductName() => GetProductName();
        string IConfigurationAccess.GetTempPath() => GetTempPath();
        bool IConfigurationAccess.IsSet(string section, string name) => IsSet(section, name);
        float IConfigurationAccess.ReadFloat32(string section, string name, float valueDefault) => ReadFloat32(section, name, valueDefault);
        double IConfigurationAccess.ReadFloat64(string section, string name, double valueDefault) => ReadFloat64(section, name, valueDefault);
        int IConfigurationAccess.ReadInt32(string section, string name, int valueDefault) => ReadInt32(section, name, valueDefault);
        long IConfigurationAccess.ReadInt64(string section, string name, long valueDefault) => ReadInt64(section, name, valueDefault);
        string IConfigurationAccess.ReadString(string section, string name, string valueDefault) => ReadString(section, name, valueDefault);
        uint IConfigurationAccess.ReadUInt32(string section, string name, uint valueDefault) => ReadUInt32(section, name, valueDefault);
        ulong IConfigurationAccess.ReadUInt64(string section, string name, ulong valueDefault) => ReadUInt64(section, name, valueDefault);
        void IConfigurationAccess.WriteFloat32(string section, string name, float value) => WriteFloat32(section, name, value);
        void IConfigurationAccess.WriteFloat64(string section, string name, double value) => WriteFloat64(section, name, value);
        void IConfigurationAccess.WriteInt32(string section, string name, int value) => WriteInt32(section, name, value);
        void IConfigurationAccess.WriteInt64(string section, string name, long value) => WriteInt64(section, name, value);
        void IConfigurationAccess.WriteString(string section, string name, string value) => WriteString(section, name, value);
        void IConfigurationAccess.WriteUInt32(string section, string name, uint value) => WriteUInt32(section, name, value);
        void IConfigurationAccess.WriteUInt64(string section, string name, ulong value) => WriteUInt64(section, name, value);
    }
}
