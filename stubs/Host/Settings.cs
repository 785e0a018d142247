// Stand-in for the host's settings service (torneTec.Common.Configuration): the settings interfaces and an
// in-memory settings store that a host (a test, the example) fills and registers with the service provider.
using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.Common.Configuration
{
    public enum SettingsValueType { SettingsValueTypeInt32, SettingsValueTypeUInt32, SettingsValueTypeInt64, SettingsValueTypeUInt64, SettingsValueTypeFloat32, SettingsValueTypeFloat64, SettingsValueTypeString }

    public interface IValueNames : IEnumerable<string> { }

    public interface ISubSections : IEnumerable<string> { }

    [System.Runtime.InteropServices.Guid("3f6b1e52-8d0a-4c7e-9a41-5b2d7c9e0a11")]
    public interface IReadSettings
    {
        int ReadInt32(string section, string name, int valueDefault);
        uint ReadUInt32(string section, string name, uint valueDefault);
        long ReadInt64(string section, string name, long valueDefault);
        ulong ReadUInt64(string section, string name, ulong valueDefault);
        float ReadFloat32(string section, string name, float valueDefault);
        double ReadFloat64(string section, string name, double valueDefault);
        string ReadString(string section, string name, string valueDefault);
        bool IsSet(string section, string name);
        IValueNames GetValueNames(string section);
        ISubSections GetSubsections(string section);
        SettingsValueType GetValueType(string section, string name);
    }

    [System.Runtime.InteropServices.Guid("3f6b1e52-8d0a-4c7e-9a41-5b2d7c9e0a12")]
    public interface IWriteSettings
    {
        void WriteInt32(string section, string name, int value);
        void WriteUInt32(string section, string name, uint value);
        void WriteInt64(string section, string name, long value);
        void WriteUInt64(string section, string name, ulong value);
        void WriteFloat32(string section, string name, float value);
        void WriteFloat64(string section, string name, double value);
        void WriteString(string section, string name, string value);
        void ClearSetting(string section, string name);
    }

    [System.Runtime.InteropServices.Guid("7995670b-502a-49a4-aac9-f8f517ae9145")]
    public interface IEnvironmentAccessor
    {
        string ApplicationSettingsPath { get; }
        string CommonApplicationSettingsPath { get; }
        string CommonGlobalSettingsPath { get; }
        string InstallationSetPath { get; }
        string ExecutableName { get; }
        string ExecutablePath { get; }
        string ProductName { get; }
        string TempPath { get; }
    }

    /// <summary>Settings kept in memory, keyed by section (backslash-separated) and value name.</summary>
    public class SettingsStore : IReadSettings, IWriteSettings
    {
        private readonly Dictionary<string, Dictionary<string, object>> m_Sections = new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);

        public int ReadInt32(string section, string name, int valueDefault) { return Read(section, name, valueDefault); }
        public uint ReadUInt32(string section, string name, uint valueDefault) { return Read(section, name, valueDefault); }
        public long ReadInt64(string section, string name, long valueDefault) { return Read(section, name, valueDefault); }
        public ulong ReadUInt64(string section, string name, ulong valueDefault) { return Read(section, name, valueDefault); }
        public float ReadFloat32(string section, string name, float valueDefault) { return Read(section, name, valueDefault); }
        public double ReadFloat64(string section, string name, double valueDefault) { return Read(section, name, valueDefault); }
        public string ReadString(string section, string name, string valueDefault) { return Read(section, name, valueDefault); }

        public bool IsSet(string section, string name) { return m_Sections.TryGetValue(section, out var values) && values.ContainsKey(name); }

        public IValueNames GetValueNames(string section)
        {
            return new Names(m_Sections.TryGetValue(section, out var values) ? values.Keys.ToList() : new List<string>());
        }

        public ISubSections GetSubsections(string section)
        {
            string prefix = section + @"\";
            return new Names(m_Sections.Keys.Where(s => s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Select(s => s.Substring(prefix.Length).Split('\\')[0]).Distinct(StringComparer.OrdinalIgnoreCase).ToList());
        }

        public SettingsValueType GetValueType(string section, string name)
        {
            switch (m_Sections[section][name])
            {
                case int _: return SettingsValueType.SettingsValueTypeInt32;
                case uint _: return SettingsValueType.SettingsValueTypeUInt32;
                case long _: return SettingsValueType.SettingsValueTypeInt64;
                case ulong _: return SettingsValueType.SettingsValueTypeUInt64;
                case float _: return SettingsValueType.SettingsValueTypeFloat32;
                case double _: return SettingsValueType.SettingsValueTypeFloat64;
                default: return SettingsValueType.SettingsValueTypeString;
            }
        }

        public void WriteInt32(string section, string name, int value) { Write(section, name, value); }
        public void WriteUInt32(string section, string name, uint value) { Write(section, name, value); }
        public void WriteInt64(string section, string name, long value) { Write(section, name, value); }
        public void WriteUInt64(string section, string name, ulong value) { Write(section, name, value); }
        public void WriteFloat32(string section, string name, float value) { Write(section, name, value); }
        public void WriteFloat64(string section, string name, double value) { Write(section, name, value); }
        public void WriteString(string section, string name, string value) { Write(section, name, value); }

        public void ClearSetting(string section, string name)
        {
            if (m_Sections.TryGetValue(section, out var values))
            {
                values.Remove(name);
            }
        }

        private T Read<T>(string section, string name, T valueDefault)
        {
            return m_Sections.TryGetValue(section, out var values) && values.TryGetValue(name, out object value) ? (T)value : valueDefault;
        }

        private void Write(string section, string name, object value)
        {
            if (!m_Sections.TryGetValue(section, out var values))
            {
                m_Sections[section] = values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            }

            values[name] = value;
        }

        private sealed class Names : List<string>, IValueNames, ISubSections
        {
            public Names(IEnumerable<string> names) : base(names) { }
        }
    }
}
