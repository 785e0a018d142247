using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionDialog.Interfaces
{
    /// <summary>
    /// Defines an Frontend Interfaces Selection Dialog Caption.
    /// </summary>
    [ComVisible(false)]
    public interface IInterfaceSelectionDialogData
    {
        /// <summary>
        /// Gets interface selection data.
        /// </summary>
        torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces.IInterfaceSelectionData Data
        {
            // Read-only, so the dialog shows the selection data it was given and cannot swap it.
            get;
        }

        /// <summary>
        ///  Gets the help Id of the dialog
        /// </summary>
        int HelpId { get; }

        /// <summary>
        /// Gets the caption for the Frontend Interfaces Selection Dialog.
        /// </summary>
        string Caption { get; }
    }
}
