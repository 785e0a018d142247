using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces
{
    /// <summary>
    /// Defines interface selection.
    /// </summary>
    [ComVisible(false)]
    public interface IInterfaceSelectionData
    {
        /// <summary>
        /// If automatic assignment is enabled this is true, otherwise false.
        /// Default value is true.
        /// </summary>
        bool AutomaticAssignment { get; set; }

        /// <summary>
        /// If automatic assignment is supported this is true, otherwise false.
        /// </summary>
        bool AutomaticAssignmentSupported { get; }

        /// <summary>
        /// Children of the selection data.
        /// </summary>
        IReadOnlyCollection<IInterfaceSelectionItem> Children { get; }

        /// <summary>
        /// All the columns about the selection data.
        /// </summary>
        IReadOnlyCollection<InterfaceSelectionColumn> Columns { get; }

        /// <summary>
        /// If remote interfaces are enabled this is true, otherwise false.
        /// </summary>
        bool RemoteInterfacesEnabled { get; }

        /// <summary>
        /// If remote interfaces are supported this is true, otherwise false.
        /// </summary>
        bool RemoteInterfacesSupported { get; }

        /// <summary>
        /// The selected item. If nothing is selected this is null.
        /// </summary>
        IInterfaceSelectionSelectableItem SelectedItem { get; }

        /// <summary>
        /// Detects the interfaces. You might provide a list of interface attributes which
        /// are used for a custom query.
        /// </summary>
        /// <param name="searchAttributes">List of strings which are used as search criterias.</param>
        void DetectInterfaces(params String[] searchAttributes);
    }
}
