// Stand-in for the host's navigator tree types (torneTec.Common.Foundation.BasicDataStructureInterfaces,
// FundamentalTypes): the platform tree, its nodes and context menus. A node keeps the callbacks a platform
// hands it; the host's navigator reads text, children and menus through them. Also the host's pair type and
// the product's installation id.
using System;
using System.Collections.Generic;
using System.Drawing;
using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.Common.Foundation.FundamentalTypes
{
    public class Pair<T1, T2>
    {
        public Pair(T1 first, T2 second) { First = first; Second = second; }

        public T1 First { get; }
        public T2 Second { get; }
    }
}

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    [Flags]
    public enum ActiveFilter { None = 0, DeviceState = 1, ConnectionState = 2, CalibrationState = 4, MeasurementState = 8 }

    public enum IconPurpose { Default, Overlay, Suffix }

    public enum ToolTipPurpose { Default }

    public interface IPlatformNode
    {
        string Type { get; }
        IEnumerable<IPlatformNode> Children { get; }
    }

    public interface IPlatformNode<T> : IPlatformNode
    {
        IPlatformNode<T> Add(string type, T source);
        void SetDisplayText(Func<T, IPlatformNode, string> functor);
        void SetIcons(Func<T, IPlatformNode, IconPurpose, object> functor);
        void SetPropertyObject(Func<T, IPlatformNode, object> functor);
        void SetIsExpanded(Func<T, IPlatformNode, bool?> functor);
        void SetContextMenu(Func<T, IPlatformNode, IContextMenu> functor);
        void SetToolTip(Func<T, IPlatformNode, ToolTipPurpose, string> functor);
        void SetVisible(Func<T, IPlatformNode, ActiveFilter, bool> functor);
        void SetPlatformName(Func<T, IPlatformNode, string> functor);
    }

    public interface IContextMenu { }

    /// <summary>The installation of the product.</summary>
    public static class ProductEnvironment
    {
        public static Guid InstallationGuid { get; set; }
    }

    public class PlatformTree<T> : IPlatformTree, IDisposable
    {
        private readonly List<PlatformNode<T>> m_Roots = new List<PlatformNode<T>>();

        public PlatformTree(IBasePlatform platform) { }

        public IEnumerable<IPlatformNode> RootNodes { get { return m_Roots; } }

        public object Forest { get { return this; } }

        public void SetSystemRootFunctor(Func<object> functor) { }

        public IPlatformNode<T> Add(string type, T source)
        {
            var node = new PlatformNode<T>(type, source);
            m_Roots.Add(node);
            return node;
        }

        public void Clear() { m_Roots.Clear(); }

        public void Dispose() { Clear(); }
    }

    public class PlatformNode<T> : IPlatformNode<T>
    {
        private readonly List<PlatformNode<T>> m_Children = new List<PlatformNode<T>>();
        private readonly T m_Source;
        private Func<T, IPlatformNode, string> m_DisplayText;
        private Func<T, IPlatformNode, IContextMenu> m_ContextMenu;
        private Func<T, IPlatformNode, string> m_PlatformName;

        public PlatformNode(string type, T source)
        {
            Type = type;
            m_Source = source;
        }

        public string Type { get; }

        public IEnumerable<IPlatformNode> Children { get { return m_Children; } }

        public string DisplayText { get { return m_DisplayText?.Invoke(m_Source, this); } }

        public IContextMenu ContextMenu { get { return m_ContextMenu?.Invoke(m_Source, this); } }

        public string PlatformName { get { return m_PlatformName?.Invoke(m_Source, this); } }

        public T GetSource() { return m_Source; }

        public IPlatformNode<T> Add(string type, T source)
        {
            var node = new PlatformNode<T>(type, source);
            m_Children.Add(node);
            return node;
        }

        public void SetDisplayText(Func<T, IPlatformNode, string> functor) { m_DisplayText = functor; }
        public void SetIcons(Func<T, IPlatformNode, IconPurpose, object> functor) { }
        public void SetPropertyObject(Func<T, IPlatformNode, object> functor) { }
        public void SetIsExpanded(Func<T, IPlatformNode, bool?> functor) { }
        public void SetContextMenu(Func<T, IPlatformNode, IContextMenu> functor) { m_ContextMenu = functor; }
        public void SetToolTip(Func<T, IPlatformNode, ToolTipPurpose, string> functor) { }
        public void SetVisible(Func<T, IPlatformNode, ActiveFilter, bool> functor) { }
        public void SetPlatformName(Func<T, IPlatformNode, string> functor) { m_PlatformName = functor; }
    }

    public class PlatformContextMenu<T> : IContextMenu
    {
        private readonly PlatformNode<T> m_Node;

        public PlatformContextMenu(PlatformNode<T> node) { m_Node = node; }

        public List<PlatformMenuItem<T>> Items { get; } = new List<PlatformMenuItem<T>>();

        public PlatformMenuItem<T> Add(string menuType)
        {
            var item = new PlatformMenuItem<T>(m_Node.GetSource());
            Items.Add(item);
            return item;
        }
    }

    public class PlatformMenuItem<T>
    {
        private readonly T m_Source;
        private Func<T, string> m_DisplayText;
        private Func<T, bool> m_Enabled;

        public PlatformMenuItem(T source) { m_Source = source; }

        public List<PlatformMenuItem<T>> Items { get; } = new List<PlatformMenuItem<T>>();

        public Func<PlatformMenuItem<T>, object, object> InvokeMenuHandler { get; set; }

        public string DisplayText { get { return m_DisplayText?.Invoke(m_Source); } }

        public bool Enabled { get { return m_Enabled != null && m_Enabled(m_Source); } }

        public PlatformMenuItem<T> Add(string menuType)
        {
            var item = new PlatformMenuItem<T>(m_Source);
            Items.Add(item);
            return item;
        }

        public T GetSource(PlatformMenuItem<T> item) { return item.m_Source; }

        public void SetDisplayText(Func<T, string> functor) { m_DisplayText = functor; }
        public void SetEnabled(Func<T, bool> functor) { m_Enabled = functor; }
        public void SetCommandId(Func<T, int> functor) { }
        public void SetMenuImage(Func<T, Image> functor) { }
    }
}
