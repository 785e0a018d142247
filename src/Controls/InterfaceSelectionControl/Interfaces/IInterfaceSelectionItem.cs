using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces
{
    /// <summary>
    /// Defines an interface selection item.
    /// </summary>
    [ComVisible(false)]
    public interface IInterfaceSelectionItem : IEquatable<IInterfaceSelectionItem>
    {
        /// <summary>
        /// Gets children enumerator of the item, otherwise null.
        /// </summary>
        IReadOnlyCollection<IInterfaceSelectionItem> Children { get; }

        /// <summary>
        /// Gets display name of the item.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets icon of the item, otherwise null.
        /// </summary>
        Bitmap Icon { get; }

        /// <summary>
        /// Gets parent of the item, otherwise null.
        /// </summary>
        IInterfaceSelectionItem Parent { get; }
    }
}
