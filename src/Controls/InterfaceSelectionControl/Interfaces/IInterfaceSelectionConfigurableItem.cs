using System.Runtime.InteropServices;
using System.Windows;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces
{
    /// <summary>
    /// Defines an interface selection item which can be selected and configured.
    /// </summary>
    [ComVisible(false)]
    public interface IInterfaceSelectionConfigurableItem : IInterfaceSelectionSelectableItem
    {
        /// <summary>
        /// Gets configuration dialog that can configure the item. If the item is not configurable it shall return null.
        /// </summary>
        /// <remarks>
        /// The behaviour of dialog after initialization (e.g. ShowDialog(), etc.) is not specified.
        /// </remarks>
        Window ConfigureDlg { get; }

        /// <summary>
        /// Gets a value indicating whether the item can be configured or not.
        /// </summary>
        bool IsConfigurable { get; }
    }
}
