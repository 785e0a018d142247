/*
 * Read-only list whose count, indexer and items all come from the internalList a derived class
 * supplies. While AutomationFlag.IsAutomated is set, the public non-generic GetEnumerator wraps
 * the inner enumerator in GenericEnumeratorWrapper. The explicit generic enumerator always returns
 * the inner enumerator unwrapped.
 */
namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.BaseImplementation
{
    using torneTec.Common.Automation;
    using torneTec.Common.Types.Automation;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public abstract class ReadOnlyAutomationList<T> : IReadOnlyList<T>
    {
        #region IReadOnlyList<T> Members

        public int Count
        {
            get
            {
                return internalList.Count;
            }
        }
        public T this[int index]
        {
            get
            {
                return internalList[index];
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Checked on each call, so the flag's value at the moment enumeration starts decides
            // whether the result is wrapped.
            if (AutomationFlag.IsAutomated)
            {
                return new GenericEnumeratorWrapper(internalList.GetEnumerator());
            }

            return internalList.GetEnumerator();
        }

        /// <summary>
        /// Enumerating through an IEnumerable&lt;T&gt; or IReadOnlyList&lt;T&gt; reference takes
        /// this path and is never wrapped, whereas foreach over the class type binds to the public
        /// non-generic method.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return internalList.GetEnumerator();
        }

        #endregion

        // This hides the internal implementation that is later used and removes IEnumerator<T> from GetEnumerator
        protected abstract IReadOnlyList<T> internalList { get; }
    }
}
