// Stand-in for the host tool's property-grid attributes (torneTec.Visualization.PropertyGrid):
// the texts are looked up in the named resource set of the named assembly, so a WinForms
// PropertyGrid shows them.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace torneTec.Visualization.PropertyGrid
{
    internal static class ResourceText
    {
        public static string Get(string key, string resourceDll, string resourceAssembly)
        {
            try
            {
                return new ResourceManager(resourceDll, Assembly.Load(resourceAssembly)).GetString(key) ?? key;
            }
            catch (Exception)
            {
                return key;
            }
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string m_Key, m_ResourceDll, m_ResourceAssembly;

        public LocalizableDisplayNameAttribute(string key, string resourceDll, string resourceAssembly)
        {
            m_Key = key;
            m_ResourceDll = resourceDll;
            m_ResourceAssembly = resourceAssembly;
        }

        public override string DisplayName
        {
            get { return ResourceText.Get(m_Key, m_ResourceDll, m_ResourceAssembly); }
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        private readonly string m_Key, m_ResourceDll, m_ResourceAssembly;

        public LocalizableDescriptionAttribute(string key, string resourceDll, string resourceAssembly)
        {
            m_Key = key;
            m_ResourceDll = resourceDll;
            m_ResourceAssembly = resourceAssembly;
        }

        public override string Description
        {
            get { return ResourceText.Get(m_Key, m_ResourceDll, m_ResourceAssembly); }
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LocalizableCategoryAttribute : CategoryAttribute
    {
        private readonly string m_ResourceDll, m_ResourceAssembly;

        public LocalizableCategoryAttribute(string key, string resourceDll, string resourceAssembly, int sortOrder)
            : base(key)
        {
            m_ResourceDll = resourceDll;
            m_ResourceAssembly = resourceAssembly;
            SortOrder = sortOrder;
        }

        public int SortOrder { get; }

        protected override string GetLocalizedString(string value)
        {
            return ResourceText.Get(value, m_ResourceDll, m_ResourceAssembly);
        }
    }
}
