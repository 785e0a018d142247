using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces
{
    /// <summary>
    /// Defines an interface selection item which can be selected.
    /// </summary>
    [ComVisible(false)]
    public interface IInterfaceSelectionSelectableItem : IInterfaceSelectionItem
    {
        /// <summary>
        /// Selects item.
        /// </summary>
        void Select();
    }
}
