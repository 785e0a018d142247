using System.Windows;
using System.Windows.Controls;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces
{
    /// <summary>
    /// In this class all properties of a column can be set.
    /// This object will be stored in the Columns property of the <see cref="InterfaceSelectionData">InterfaceSelectionData</see>.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class InterfaceSelectionColumn
    {
        private string header;
        private string property;
        /// <summary>
        /// Constructor of the class. In this class all properties of a column can be set.
        /// </summary>
        /// <param name="header">The string that appears in the header of the column.</param>
        /// <param name="property">The property of the wrapped <see cref="IInterfaceSelectionItem">IInterfaceSelectionItem</see>.</param>
        public InterfaceSelectionColumn(string header, string property)
        {
            // The property name must match a public property on the wrapped item's runtime type,
            // because dynamic member lookup resolves it by reflection.
            this.header = header;
            this.property = property;
        }

        /// <summary>
        /// Gives back the string that is stored in that field.
        /// </summary>
        public virtual string Header
        {
            get => header;
        }

        /// <summary>
        /// Gives back the property that is stored in that field.
        /// </summary>
        public virtual string Property
        {
            get => property;
        }
    }
}
