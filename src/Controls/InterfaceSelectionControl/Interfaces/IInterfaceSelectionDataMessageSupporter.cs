using System.Runtime.InteropServices;
using torneTec.MessageHandlerWrapper.Interfaces;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces
{
    /// <summary>
    /// Defines interface selection data which implements message providing.
    /// </summary>
    [ComVisible(false)]
    public interface IInterfaceSelectionDataMessageSupporter : IInterfaceSelectionData
    {
        /// <summary>
        /// Gets message wrapper.
        /// </summary>
        IMessageHandlerWrapper MessageWrapper { get; }
    }
}
