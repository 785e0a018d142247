// Stand-in for the host tool's enum display-name attribute (torneTec.Common.PropertyGrid). The
// code names it without the Attribute suffix in typeof and casts, so the class carries that name.
using System;

namespace torneTec.Common.PropertyGrid
{
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizableEnumDescription : Attribute
    {
        private readonly string m_Key, m_ResourceDll, m_ResourceAssembly;

        public LocalizableEnumDescription(string key, string resourceDll, string resourceAssembly)
        {
            m_Key = key;
            m_ResourceDll = resourceDll;
            m_ResourceAssembly = resourceAssembly;
        }

        public string DisplayName
        {
            get { return torneTec.Visualization.PropertyGrid.ResourceText.Get(m_Key, m_ResourceDll, m_ResourceAssembly); }
        }
    }
}
