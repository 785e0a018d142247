/*
 * Keeps a platform's real-time applications in a public list that callers fill directly, and
 * enumerates them by delegating to that list.
 */
using System.Collections;
using System.Collections.Generic;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;

namespace torneTec.PlatformObjects.RDV
{
    /// <summary>
    /// The real-time applications of a platform.
    /// </summary>
    public class RealTimeApplications : IRealTimeApplications
    {
        /// <summary>
        /// Gets the applications.
        /// </summary>
        public List<IRealTimeApplication> RTApplications { get; } = new List<IRealTimeApplication>();

        public IEnumerator<IRealTimeApplication> GetEnumerator()
        {
            return RTApplications.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator reuses the generic one, so both walk the same list in the
        /// same order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
