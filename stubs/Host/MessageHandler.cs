// Stand-in for the host's message handling: messages, the message handler and its wrapper, the COM error-stack
// module and the exception of an error stack, the host's common texts and the exception logger. Submitted
// messages go to standard error as text, so a run shows them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.Common.MessageHandler
{
    public enum Severity { Info, Warning, Error, Exception }

    public enum DialogFormat { Icons, YesNo }

    public interface IMessageHandler { }

    /// <summary>A host message: its origin numbers, code and parameters.</summary>
    public class BaseMessage
    {
        private readonly List<object> m_Parameters = new List<object>();

        public BaseMessage(Severity severity) { Severity = severity; }

        public Severity Severity { get; }
        public string ModuleName { get; set; }
        public ushort MainModuleNumber { get; set; }
        public ushort SubModuleNumber { get; set; }
        public uint MessageCode { get; set; }
        public DialogFormat DialogFormat { get; set; }

        public void AddParameter(object parameter) { m_Parameters.Add(parameter); }

        public override string ToString()
        {
            return $"{Severity} {ModuleName} {MainModuleNumber}/{SubModuleNumber}/{MessageCode} {GetType().Name}"
                + (m_Parameters.Count > 0 ? ": " + string.Join(", ", m_Parameters) : string.Empty);
        }
    }
}

namespace torneTec.Common.MessageHandler.MessageWrapper
{
    /// <summary>Hands messages to the host's message handler; here they are written to standard error.</summary>
    public class MessageWrapper
    {
        private readonly string m_ComponentName;

        public MessageWrapper(int mainModuleNumber, int subModuleNumber, string componentName)
        {
            m_ComponentName = componentName;
        }

        public void Submit(object message, bool wait) { Console.Error.WriteLine("[{0}] {1}", m_ComponentName, message); }

        public void SubmitAndForget(BaseMessage message) { Submit(message, false); }

        public void Submit(object message) { Submit(message, false); }

        /// <summary>A context that shows the message when asked to.</summary>
        public IContext CreateLazyContext(BaseMessage message) { return new LazyContext(this, message); }

        private sealed class LazyContext : IContext
        {
            private readonly MessageWrapper m_Wrapper;
            private readonly BaseMessage m_Message;

            public LazyContext(MessageWrapper wrapper, BaseMessage message) { m_Wrapper = wrapper; m_Message = message; }

            public void Show() { m_Wrapper.Submit(m_Message); }

            public void Dispose() { }
        }
    }

    public interface IContext : IDisposable
    {
        void Show();
    }
}

namespace torneTec.Common.MessageHandler.ComAdapter
{
    /// <summary>One message of a driver's message stack.</summary>
    public interface IComMessage
    {
        object RawMessage { get; }

        string GetMessageText();
    }
}

namespace torneTec.Common.DSERRORMODULEWRAPPERLib3
{
    using torneTec.Common.MessageHandler.ComAdapter;

    public interface _IDSMessageModule2
    {
        void Initialize(object parent, string componentName, uint mainModuleNumber, uint subModuleNumber);

        object[] GetAllMessageObjects(int messageStack);

        void FreeStack(int messageStack);

        int Display(int messageStack, int clearStack);

        void Destroy();
    }

    /// <summary>
    /// The drivers' message stacks. A driver puts its messages on a stack and returns the stack's
    /// handle: negative when the stack holds an error, positive when it holds warnings only.
    /// </summary>
    public class MessageModuleImplClass : _IDSMessageModule2
    {
        private static readonly Dictionary<int, string[]> s_Stacks = new Dictionary<int, string[]>();
        private static int s_LastHandle;

        public static int CreateStack(bool isError, params string[] texts)
        {
            lock (s_Stacks)
            {
                int handle = ++s_LastHandle;
                handle = isError ? -handle : handle;
                s_Stacks[handle] = texts;
                return handle;
            }
        }

        public void Initialize(object parent, string componentName, uint mainModuleNumber, uint subModuleNumber) { }

        public object[] GetAllMessageObjects(int messageStack)
        {
            lock (s_Stacks)
            {
                return s_Stacks.TryGetValue(messageStack, out string[] texts) ? texts.Select(t => (object)new ComMessage(t)).ToArray() : null;
            }
        }

        public void FreeStack(int messageStack)
        {
            lock (s_Stacks) { s_Stacks.Remove(messageStack); }
        }

        public int Display(int messageStack, int clearStack)
        {
            foreach (IComMessage message in GetAllMessageObjects(messageStack) ?? new object[0])
            {
                Console.Error.WriteLine(message.GetMessageText());
            }

            if (clearStack != 0)
            {
                FreeStack(messageStack);
            }

            return 0;
        }

        public void Destroy() { }

        private sealed class ComMessage : IComMessage
        {
            private readonly string m_Text;

            public ComMessage(string text) { m_Text = text; }

            public object RawMessage { get { return m_Text; } }

            public string GetMessageText() { return m_Text; }
        }
    }
}

namespace torneTec.ControlDeskSequenceController.Interfaces.DoNotUseExceptions
{
    /// <summary>An error taken from a driver's message stack.</summary>
    public class LegacyErrorStackException : System.Runtime.InteropServices.COMException
    {
        public LegacyErrorStackException(string message) : base(message) { }
    }
}

namespace torneTec.MessageHandlerWrapper.Interfaces
{
    public interface IMessageHandlerWrapper
    {
        void DisplayMessage(torneTec.Common.MessageHandler.BaseMessage message);
    }
}

namespace torneTec.Common.ManagedResources
{
    /// <summary>The host's common texts.</summary>
    public static class Resource
    {
        public static string Invalidobject { get { return "The object is no longer valid."; } }
    }
}

namespace torneTec.ExceptionLogger
{
    public static class UnexpectedExceptionLogFactory
    {
        public static UnexpectedExceptionLogger CreateLogger(string name) { return new UnexpectedExceptionLogger(name); }
    }

    /// <summary>Logs unexpected exceptions to standard error.</summary>
    public class UnexpectedExceptionLogger
    {
        private readonly string m_Name;

        public UnexpectedExceptionLogger(string name) { m_Name = name; }

        public void Error(System.Exception exception) { System.Console.Error.WriteLine("[{0}] {1}", m_Name, exception.Message); }
    }
}
