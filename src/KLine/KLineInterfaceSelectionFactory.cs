using System;
using torneTec.PlatformManagement.Foundation;

namespace torneTec.PlatformObjects.KLine
{
    /// <summary>
    /// Factory class that creates objects implementing the IKLineInterfaceSelectionAccess interface.
    /// </summary>
    public abstract class KLineInterfaceSelectionFactory
    {
        /// <summary>
        /// Takes IKLinePlatform as input parameter and returns a new IKLineInterfaceSelectionAccess object for it.
        /// </summary>
        /// <param name="klinePlatform">Accepts IKLinePlatform interface</param>
        /// <returns>Object of the IKLineInterfaceSelectionAccess interface</returns>
        public static IKLineInterfaceSelectionAccess CreateKLineInterfaceSelectionInstance(IKLinePlatform klinePlatform)
        {           
            // The factory returns the interface type so that callers never depend on
            // PmKLineInterfaceSelection directly.
            return new PmKLineInterfaceSelection(klinePlatform);
        }
    }
}
