/*
 * Exposes a fixed list of six XCP optional commands of a platform to COM automation and to a
 * property grid. The constructor fills the list once, pairing each name with its numeric code.
 * Each automation member checks whether the call came from outside the STA thread; if so, it calls
 * itself again on that thread through STAInvoker, and otherwise it runs the public member inside
 * an AutomationFlag(true) scope. The property-grid members call the public members directly, with
 * no thread switch or flag.
 */
namespace torneTec.PlatformObjects.XCP
{
    using torneTec.Common.Automation;
    using torneTec.Common.Types.Automation;
    using torneTec.PlatformManagement.Automation;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using torneTec.Visualization.PropertyGrid;

    [ComVisible(true), LocalizableDisplayName("OPTIONAL_COMMAND_name", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase"), ComDefaultInterface(typeof(IPmXCPOptionalCommands)), ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class XCPOptionalCommands : IPmXCPOptionalCommands, IPropertyGridBaseList
    {
        private XcpBasePlatform m_XcpBasePlatform;
        private List<XcpOptionalCommand> m_XcpOptCmds;
        private STAInvoker m_STAInvoker = new STAInvoker();

        public XCPOptionalCommands(XcpBasePlatform platform)
        {
            this.m_XcpOptCmds = new List<XcpOptionalCommand>();
            this.m_XcpBasePlatform = platform;
            this.CreateOptCmdList();
        }

        private void CreateOptCmdList()
        {
            this.m_XcpOptCmds.Capacity = 53;
            this.m_XcpOptCmds.Add(new XcpOptionalCommand(this.m_XcpBasePlatform, 245, "UPLOAD"));
            this.m_XcpOptCmds.Add(new XcpOptionalCommand(this.m_XcpBasePlatform, 244, "SHORT_UPLOAD"));
            this.m_XcpOptCmds.Add(new XcpOptionalCommand(this.m_XcpBasePlatform, 240, "DOWNLOAD"));
            this.m_XcpOptCmds.Add(new XcpOptionalCommand(this.m_XcpBasePlatform, 238, "DOWNLOAD_MAX"));
            this.m_XcpOptCmds.Add(new XcpOptionalCommand(this.m_XcpBasePlatform, 237, "SHORT_DOWNLOAD"));
            this.m_XcpOptCmds.Add(new XcpOptionalCommand(this.m_XcpBasePlatform, 236, "MODIFY_BITS"));
        }

        /// <summary>
        /// Binding by name means the delegate targets the explicit interface method, whose metadata
        /// name is the full interface name plus the member name; renaming the interface or member
        /// breaks this string at run time.
        /// </summary>
        IEnumerator IPmXCPOptionalCommands.GetEnumerator()
        {
            if (this.m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IEnumerator> method = (STAInvoker.STACallWrapper<IEnumerator>) Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IEnumerator>), this, "torneTec.PlatformManagement.Automation.IPmXCPOptionalCommands.GetEnumerator");
                return this.m_STAInvoker.Call<IEnumerator>(method);
            }
            IEnumerator enumerator2;
            using (new AutomationFlag(true))
            {
                // This resolves to the public GetEnumerator, which walks the commands in the order
                // they were added.
                enumerator2 = this.GetEnumerator();
            }
            return enumerator2;
        }

        bool IPmXCPOptionalCommands.Contains(string Command)
        {
            if (this.m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool, string> method = (STAInvoker.STACallWrapper<bool, string>) Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool, string>), this, "torneTec.PlatformManagement.Automation.IPmXCPOptionalCommands.Contains");
                return this.m_STAInvoker.Call<bool, string>(method, Command);
            }
            bool contains;
            using (new AutomationFlag(true))
            {
                contains = this.Contains(Command);
            }
            return contains;
        }

        IPmXCPOptionalCommand IPmXCPOptionalCommands.Item(object Index)
        {
            if (this.m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IPmXCPOptionalCommand, object> method = (STAInvoker.STACallWrapper<IPmXCPOptionalCommand, object>) Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmXCPOptionalCommand, object>), this, "torneTec.PlatformManagement.Automation.IPmXCPOptionalCommands.Item");
                return this.m_STAInvoker.Call<IPmXCPOptionalCommand, object>(method, Index);
            }
            IPmXCPOptionalCommand command;
            using (new AutomationFlag(true))
            {
                command = this.Item(Index);
            }
            return command;
        }

        /// <summary>
        /// Linear scan that ignores case, so "upload" matches UPLOAD; an unknown name returns
        /// false.
        /// </summary>
        public bool Contains(string Command)
        {
            bool found = false;
            for (int i = 0; i < this.m_XcpOptCmds.Count; i++)
            {
                if (this.m_XcpOptCmds[i].Name.Equals(Command, StringComparison.InvariantCultureIgnoreCase))
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        public IEnumerator GetEnumerator()
        {
            return new GenericEnumeratorWrapper(this.m_XcpOptCmds.GetEnumerator());
        }

        /// <summary>
        /// A string is looked up by name ignoring case and throws ArgumentOutOfRangeException when
        /// absent; any other value is converted to an int position, so 2 gives DOWNLOAD.
        /// </summary>
        public XcpOptionalCommand Item(object Index)
        {
            int position = 0;
            TypeCode typeCode = Convert.GetTypeCode(Index);
            if (TypeCode.String == typeCode)
            {
                bool found = false;
                for (position = 0; position < this.m_XcpOptCmds.Count; position++)
                {
                    if (this.m_XcpOptCmds[position].Name.Equals((string) Index, StringComparison.InvariantCultureIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                try
                {
                    // A null Index fails here and becomes an ArgumentException; a number outside
                    // int range raises an OverflowException, which is not caught; a position
                    // outside 0 to 5 fails at the list indexer.
                    position = (int) Convert.ChangeType(Index, typeof(int));
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException();
                }
            }
            return this.m_XcpOptCmds[position];
        }

        int IPmXCPOptionalCommands.Count
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> method = (STAInvoker.STACallWrapper<int>) Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPOptionalCommands.get_Count");
                    return this.m_STAInvoker.Call<int>(method);
                }
                int count;
                using (new AutomationFlag(true))
                {
                    count = this.Count;
                }
                return count;
            }
        }

        int IPropertyGridBaseList.Count
        {
            get
            {
                return this.Count;
            }
        }

        public int Count
        {
            get
            {
                return this.m_XcpOptCmds.Count;
            }
        }

        object IPropertyGridBaseList.Item(int index)
        {
            return this.Item(index);
        }

        Type IPropertyGridBaseList.ListItemType
        {
            get
            {
                return typeof(XcpOptionalCommand);
            }
        }
    }
}
