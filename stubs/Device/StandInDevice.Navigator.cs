// Stand-in device: the navigator nodes and their context menus, as its caller hands them.
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;

namespace torneTec.StandIn
{
    public partial class StandInDevice : INavigatorNodes2, INavigatorNodes3
    {
        private readonly Dictionary<string, List<string>> m_Children = new Dictionary<string, List<string>> { { string.Empty, new List<string>() } };
        private readonly Dictionary<string, Dictionary<int, object>> m_NodeAttributes = new Dictionary<string, Dictionary<int, object>>();
        private readonly Dictionary<string, List<int>> m_Menus = new Dictionary<string, List<int>>();
        private readonly List<Dictionary<int, object>> m_MenuItems = new List<Dictionary<int, object>>();

        /// <summary>Adds a node of a type (unique in the device) under the parent type, or as a root for null.</summary>
        public void AddNode(string parentType, string type, string text)
        {
            m_Children[parentType ?? string.Empty].Add(type);
            m_Children[type] = new List<string>();
            SetNodeAttribute(type, (int)NAVNodeAttributes.attrText, text);
        }

        /// <summary>Adds an item to the context menu of the node, or to the submenu of the parent item; gives the item's id.</summary>
        public int AddMenuItem(string nodeType, string text, int command, bool enabled, int parentMenuId = -1)
        {
            string menu = parentMenuId < 0 ? nodeType : nodeType + "/" + parentMenuId;
            if (!m_Menus.ContainsKey(menu))
            {
                m_Menus[menu] = new List<int>();
            }

            m_Menus[menu].Add(m_MenuItems.Count);
            m_MenuItems.Add(new Dictionary<int, object>
            {
                { (int)NAVMenuItemAttrs.attrType, 0 }, { (int)NAVMenuItemAttrs.attrText, text }, { (int)NAVMenuItemAttrs.attrCommand, command },
                { (int)NAVMenuItemAttrs.attrImageIndex, -1 }, { (int)NAVMenuItemAttrs.attrFlags, enabled ? 1 : 0 },
            });
            return m_MenuItems.Count - 1;
        }

        public int GetFirstRootNode(ref long id, ref string nodeType) { return Next(m_Children[string.Empty], -1, ref id, ref nodeType); }
        public int GetNextRootNode(ref long id, ref string nodeType) { return Next(m_Children[string.Empty], id, ref id, ref nodeType); }

        public int GetFirstSubNode(string nodeType, out long id, out string childType)
        {
            id = -1;
            childType = string.Empty;
            return Next(m_Children[nodeType], -1, ref id, ref childType);
        }

        public int GetNextSubNode(string nodeType, ref long id, ref string childType) { return Next(m_Children[nodeType], id, ref id, ref childType); }

        public int GetNodeAttribute(string nodeType, int attribute, out object value)
        {
            value = null;
            return m_NodeAttributes.TryGetValue(nodeType, out var attributes) && attributes.TryGetValue(attribute, out value) ? 0 : 1;
        }

        public int SetNodeAttribute(string nodeType, int attribute, object value)
        {
            if (!m_NodeAttributes.ContainsKey(nodeType))
            {
                m_NodeAttributes[nodeType] = new Dictionary<int, object>();
            }

            m_NodeAttributes[nodeType][attribute] = value;
            return 0;
        }

        public int GetNodeText(string nodeType, out string text)
        {
            int result = GetNodeAttribute(nodeType, (int)NAVNodeAttributes.attrText, out object value);
            text = value as string;
            return result;
        }

        public int GetNodeTreeIcon(string nodeType, out int imageIndex) { imageIndex = -1; return 0; }
        public int GetNodeStateOverlay(string nodeType, out int imageIndex) { imageIndex = -1; return 0; }

        public int GetFirstMenuItem(string nodeType, out int menuId)
        {
            menuId = m_Menus.TryGetValue(nodeType, out var items) && items.Count > 0 ? items[0] : -1;
            return 0;
        }

        public int GetNextMenuItem(string nodeType, ref int menuId)
        {
            int id = menuId;
            var items = m_Menus.Values.First(m => m.Contains(id));
            int index = items.IndexOf(menuId);
            menuId = index >= 0 && index + 1 < items.Count ? items[index + 1] : -1;
            return 0;
        }

        public int GetFirstSubMenuItem(string nodeType, int menuId, out int subMenuId) { return GetFirstMenuItem(nodeType + "/" + menuId, out subMenuId); }

        public int GetMenuItemAttribute(string nodeType, int menuId, int attribute, out object value)
        {
            value = m_MenuItems[menuId][attribute];
            return 0;
        }

        public int SetPlatformName(string name)
        {
            Properties["PlatformName"] = name;
            return 0;
        }

        /// <summary>Steps from the entry after index to the next one; -1 once there is none.</summary>
        private static int Next(List<string> types, long index, ref long id, ref string type)
        {
            id = index >= -1 && index + 1 < types.Count ? index + 1 : -1;
            type = id >= 0 ? types[(int)id] : string.Empty;
            return 0;
        }
    }
}
