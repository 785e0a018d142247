// Stand-in for the host's RDV side: the platform register, assignment and real-time application interfaces
// (torneTec.InterfaceDefinitions.PlatformManagement.*), the transaction state of the application
// (torneTec.Common.Application), the recent-clients setting and the file dialog wrapper.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    /// <summary>What a board platform registers with the host: its identity and connection.</summary>
    public interface IPlatformRegisterInfo { }

    public interface IPlatformRegister
    {
        IPlatformRegisterInfo RegisterInfo { get; }
    }

    public interface IConnectionEvents
    {
        event EventHandler<EventArgs> PlatformUnplugged;
        event EventHandler<EventArgs> PlatformConnected;
        event EventHandler<EventArgs> PlatformDisconnected;
        event EventHandler<EventArgs> PlatformPlugged;
    }

    public class UpdatePlatformEventArgs : EventArgs { }

    public class PlatformTreeEventArgs : EventArgs { }

    /// <summary>The events of a platform object as the platform manager subscribes them.</summary>
    public interface IPlaformObjectEvents
    {
        event EventHandler<PlatformDirtyEventArgs> OnPlatformDirty;
        event EventHandler<EventArgs> OnRecreate;
        event EventHandler<EventArgs> OnUpdate;
        event EventHandler<UpdatePlatformEventArgs> OnUpdateNode;
        event EventHandler<PlatformTreeEventArgs> OnCreatePlatformTree;
        event EventHandler<PlatformTreeEventArgs> OnRemovePlatformTree;
    }

    /// <summary>Navigator menu commands the platforms handle themselves.</summary>
    public enum MenuCommand { RESETAPPLICATION = 1, DEVICEINTERNAL_RUNAPP, RUNAPP, LOADANDRUNAPP }

    public static class PlatformManagementSettings
    {
        public const string SettingRecentPhsBoardNetClients = @"PlatformManagement\RecentPhsBoardNetClients";
    }

    public class RefreshInterfaceConnectionEventArgs : EventArgs { }

    public interface IRefreshInterfaceConnectionProvider
    {
        event EventHandler<RefreshInterfaceConnectionEventArgs> InterfaceConnectionsRefreshing;
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.Internal
{
    public interface IPlatformObjectAccessInternal { }

    public interface IRecentNetworkClients
    {
        List<string> RecentNetworkClients { get; set; }
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.Assignment
{
    public interface IAssignmentInfo { }

    public interface IPlatformAssignment { }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces
{
    [Flags]
    public enum LoadOption { None = 0, FlashLoad = 1, StopRun = 2 }

    public interface IRealTimeApplication
    {
        DateTime BuildDateTime { get; }
        string FullPath { get; }
        string Name { get; }
    }

    public interface IRealTimeApplications : IEnumerable<IRealTimeApplication> { }

    public interface INonControllableRTApplicationSupportingPlatform { }
}

namespace torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsAccess
{
    public enum MenuItems { RESETAPPLICATION = 101, RTRESETDEVICE }
}

namespace torneTec.Common.Application
{
    public enum TransactionType { Activation, Reset, Cleaning, FlashMemoryCleaning, CodeGeneration }

    public enum TransactionState { Changing, Changed }

    public class TransactionStateEventArgs : EventArgs
    {
        public bool IsLocalTransaction { get; set; }
        public TransactionState NewValue { get; set; }
        public TransactionType Transaction { get; set; }
        public IList<string> AffectedPlatforms { get; set; }
    }

    /// <summary>The application's transactions: one at a time, requested, started, then finished or cancelled.</summary>
    public interface ITransactionState
    {
        bool RequestTransaction(TransactionType type, IEnumerable<string> platforms);
        bool StartTransaction(TransactionType type, IEnumerable<string> platforms, object info);
        void FinishTransaction(TransactionType type, IEnumerable<string> platforms, object info);
        void CancelTransaction(TransactionType type);
    }

    public interface ITransactionStateEvents
    {
        event EventHandler<TransactionStateEventArgs> TransactionStateChanging;
        event EventHandler<TransactionStateEventArgs> TransactionStateChanged;
    }

    /// <summary>
    /// The host's feature manager with its transaction state: a transaction is refused while another one
    /// is open (requested or started and not yet finished or cancelled). A request or start raises
    /// TransactionStateChanging, a finish or cancel TransactionStateChanged, for the transaction's
    /// platforms; the transaction is local unless another client of the host (e.g. a tool over
    /// automation) requested it.
    /// </summary>
    public class TransactionFeatureManager : torneTec.InterfaceDefinitions.PlatformManagement.PlatformFeatureManager, ITransactionState, ITransactionStateEvents
    {
        private IList<string> m_Platforms;
        private bool m_Local;

        public event EventHandler<TransactionStateEventArgs> TransactionStateChanging;
        public event EventHandler<TransactionStateEventArgs> TransactionStateChanged;

        /// <summary>The open transaction, null if there is none.</summary>
        public TransactionType? OpenTransaction { get; private set; }

        /// <summary>Whether the transactions requested next are this application's (true) or another client's.</summary>
        public bool LocalClient { get; set; } = true;

        public bool RequestTransaction(TransactionType type, IEnumerable<string> platforms)
        {
            if (OpenTransaction != null)
            {
                return false;
            }

            OpenTransaction = type;
            m_Platforms = new List<string>(platforms);
            m_Local = LocalClient;
            Raise(TransactionStateChanging, TransactionState.Changing, type);
            return true;
        }

        public bool StartTransaction(TransactionType type, IEnumerable<string> platforms, object info)
        {
            if (OpenTransaction != type && !RequestTransaction(type, platforms))
            {
                return false;
            }

            Raise(TransactionStateChanging, TransactionState.Changing, type);
            return true;
        }

        public void FinishTransaction(TransactionType type, IEnumerable<string> platforms, object info) { End(); }

        public void CancelTransaction(TransactionType type) { End(); }

        private void End()
        {
            if (OpenTransaction != null)
            {
                TransactionType type = OpenTransaction.Value;
                OpenTransaction = null;
                Raise(TransactionStateChanged, TransactionState.Changed, type);
            }
        }

        private void Raise(EventHandler<TransactionStateEventArgs> handler, TransactionState value, TransactionType type)
        {
            handler?.Invoke(this, new TransactionStateEventArgs { IsLocalTransaction = m_Local, NewValue = value, Transaction = type, AffectedPlatforms = m_Platforms });
        }
    }
}

namespace torneTec.Common
{
    /// <summary>The host's file dialog: an open or save dialog of WinForms with the filter and title it is given.</summary>
    public class DSCFileDialogWrapper
    {
        private FileDialog m_Dialog;

        public IEnumerable<string> SelectedFiles { get { return m_Dialog.FileNames; } }

        public void CreateFileDialog(bool open, string filter, bool multiSelect, string title)
        {
            m_Dialog = open ? new OpenFileDialog { Multiselect = multiSelect } : (FileDialog)new SaveFileDialog();
            m_Dialog.Filter = filter;
            m_Dialog.Title = title;
        }

        public DialogResult ShowDialog() { return m_Dialog.ShowDialog(); }

        public void Destroy() { m_Dialog.Dispose(); }
    }
}

