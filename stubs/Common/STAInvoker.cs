// Stand-in for the host tool's STA invoker (torneTec.Common.Automation). The host marshals
// automation calls onto the thread that created the object; here the call runs on the calling
// thread, and InvokeRequired is false while it runs so the re-entered member takes its direct path.
// Also the automation flag and the enumerator wrapper of automation collections (torneTec.Common.Types.Automation).
using System;
using System.Reflection;
using System.Threading;

namespace torneTec.Common.Automation
{
    public class STAInvoker
    {
        public delegate void STACallWrapperVoid();
        public delegate void STACallWrapperVoid<T1>(T1 arg1);
        public delegate void STACallWrapperVoid<T1, T2>(T1 arg1, T2 arg2);
        public delegate TResult STACallWrapper<TResult>();
        public delegate TResult STACallWrapper<TResult, T1>(T1 arg1);
        public delegate TResult STACallWrapper<TResult, T1, T2>(T1 arg1, T2 arg2);

        [ThreadStatic]
        private static int s_CallDepth;

        private readonly int m_ThreadId = Thread.CurrentThread.ManagedThreadId;

        public bool InvokeRequired
        {
            get { return s_CallDepth == 0 && Thread.CurrentThread.ManagedThreadId != m_ThreadId; }
        }

        public void Call(STACallWrapperVoid call) { Run<object>(() => { call(); return null; }); }

        public void Call<T1>(STACallWrapperVoid<T1> call, T1 arg1) { Run<object>(() => { call(arg1); return null; }); }

        public void Call<T1, T2>(STACallWrapperVoid<T1, T2> call, T1 arg1, T2 arg2) { Run<object>(() => { call(arg1, arg2); return null; }); }

        public TResult Call<TResult>(STACallWrapper<TResult> call) { return Run(() => call()); }

        public TResult Call<TResult, T1>(STACallWrapper<TResult, T1> call, T1 arg1) { return Run(() => call(arg1)); }

        public TResult Call<TResult, T1, T2>(STACallWrapper<TResult, T1, T2> call, T1 arg1, T2 arg2) { return Run(() => call(arg1, arg2)); }

        public static STACallWrapper<TResult> CreateSTADelegate<TResult>(string method, object target)
        {
            return (STACallWrapper<TResult>)Delegate.CreateDelegate(typeof(STACallWrapper<TResult>), target, method);
        }

        public static STACallWrapper<TResult, T1> CreateSTADelegate<TResult, T1>(string method, object target)
        {
            return (STACallWrapper<TResult, T1>)Delegate.CreateDelegate(typeof(STACallWrapper<TResult, T1>), target, method);
        }

        public static STACallWrapperVoid<T1, T2> CreateSTADelegateVoid<T1, T2>(string method, object target)
        {
            return (STACallWrapperVoid<T1, T2>)Delegate.CreateDelegate(typeof(STACallWrapperVoid<T1, T2>), target, method);
        }

        private static TResult Run<TResult>(Func<TResult> call)
        {
            s_CallDepth++;
            try
            {
                return call();
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                throw ex.InnerException;
            }
            finally
            {
                s_CallDepth--;
            }
        }
    }

    /// <summary>Marks the calls made in its scope as automation calls.</summary>
    public sealed class AutomationFlag : IDisposable
    {
        [ThreadStatic]
        private static int s_Depth;

        private bool m_Set;

        public AutomationFlag(bool isAutomated)
        {
            m_Set = isAutomated;
            if (m_Set)
            {
                s_Depth++;
            }
        }

        public static bool IsAutomated
        {
            get { return s_Depth > 0; }
            set { s_Depth = value ? Math.Max(s_Depth, 1) : 0; }
        }

        public void Dispose()
        {
            if (m_Set)
            {
                m_Set = false;
                s_Depth = Math.Max(0, s_Depth - 1);
            }
        }
    }
}

namespace torneTec.Common.Types.Automation
{
    /// <summary>Hands an enumerator to automation clients.</summary>
    public class GenericEnumeratorWrapper : System.Collections.IEnumerator
    {
        private readonly System.Collections.IEnumerator m_Inner;

        public GenericEnumeratorWrapper(System.Collections.IEnumerator inner) { m_Inner = inner; }

        public object Current { get { return m_Inner.Current; } }

        public bool MoveNext() { return m_Inner.MoveNext(); }

        public void Reset() { m_Inner.Reset(); }
    }
}
