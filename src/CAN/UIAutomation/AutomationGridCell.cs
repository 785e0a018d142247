using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using System.Windows.Automation;
using System.Windows.Automation.Provider;


namespace torneTec.PlatformObjects.CAN.UIAutomation
{
    /// <summary>
    /// A grid cell of a UI Automation grid.
    /// </summary>
    [ComVisible(false)]
    public class AutomationGridCell : IRawElementProviderFragment,
                                      IRawElementProviderSimple,
                                      IGridItemProvider,
                                      IValueProvider,
                                      ISelectionItemProvider
    {
    /// <summary>
    /// The parent UI Automation grid fragment.
    /// </summary>
        private readonly IRawElementProviderFragment parent;

        /// <summary>
        /// The grid.
        /// </summary>
        private readonly AutomationGrid grid;
        
        /// <summary>
        /// This class supports getting certain UI automation properties
        /// for grid row/column elements.
        /// The key of the dictionary is the property identifier.
        /// The value of the dictionary is a function that takes the property
        /// identifier and returns the property value.
        /// </summary>
        private readonly Dictionary<int, Func<AutomationGridCell, int, object>>
          properties = new Dictionary<int, Func<AutomationGridCell, int, object>>
            {
                {
                    AutomationElementIdentifiers.LocalizedControlTypeProperty.Id,
                    (cell, id) => ControlType.DataItem.LocalizedControlType
                },
                {
                    AutomationElementIdentifiers.ControlTypeProperty.Id,
                    (cell, id) => ControlType.DataItem.Id
                },
                {
                    AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id,
                    (cell, id) => true
                },
                {
                    AutomationElementIdentifiers.IsControlElementProperty.Id,
                    (cell, id) => true
                },
                {
                    AutomationElementIdentifiers.IsContentElementProperty.Id,
                    (cell, id) => true
                },
                {
                    AutomationElementIdentifiers.NameProperty.Id,
                    (cell, id) => string.Format("Cell[{0}][{1}]", cell.Row, cell.Column)
                },
                {
                    AutomationElementIdentifiers.AutomationIdProperty.Id,
                    (cell, id) => string.Format("Cell[{0}][{1}]", cell.Row, cell.Column)
                },
                {
                    AutomationElementIdentifiers.IsEnabledProperty.Id,
                    (cell, id) => cell.parent.GetPropertyValue(id)
                },
                {
                    AutomationElementIdentifiers.ClassNameProperty.Id,
                    (cell, id) => cell.GetType().ToString()
                }
            };

        /// <summary>
        /// Class constructor.
        /// </summary>
        public AutomationGridCell(
          AutomationGrid grid,
          IRawElementProviderFragmentRoot root,
          int rowIndex,
          int cellIndex)
        {
            // Cells are created fresh on every navigation, hit test and item lookup, and nothing
            // is cached. Row and Column are fixed at creation. After rows are removed or
            // re-sorted, an existing instance refers to whatever now sits at those indexes.
            this.grid = grid;
            Row = rowIndex;
            Column = cellIndex;
            // parent and FragmentRoot both hold the root. Navigation to the parent goes through
            // parent.FragmentRoot.
            this.parent = root;
            FragmentRoot = root;
        }

        /// <summary>
        /// Gets a System.Windows.Rect object specifying
        /// the coordinates of the bounding rectangle of the UI Automation row element.
        /// </summary>
        public System.Windows.Rect BoundingRectangle
        {
            get
            {
                // With cutOverflow true, only the visible part of the cell is returned. A cell
                // scrolled out of view gives an empty rectangle, which is reported as width 0 and
                // height 0 at the grid's client origin on screen.
                var rect = grid.GetCellDisplayRectangle(Column, Row, true);
                // UI Automation expects screen coordinates, so the client-relative location is
                // converted. Width and height stay as they are.
                var location = grid.PointToScreen(rect.Location);
                return new System.Windows.Rect(
                  location.X, location.Y, rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Gets the number of the grid column that contains the UI Automation cell element.
        /// </summary>
        public int Column
        {
            get;
        }

        /// <summary>
        /// Gets the number of columns spanned by the current cell.
        /// This is always 1.
        /// </summary>
        public int ColumnSpan
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets the UI Automation element that contains the grid element.
        /// </summary>
        public IRawElementProviderSimple ContainingGrid
        {
            get
            {
                return FragmentRoot;
            }
        }

        /// <summary>
        /// Gets the root node of a UI Automation fragment.
        /// </summary>
        public IRawElementProviderFragmentRoot FragmentRoot
        {
            get;
        }

        /// <summary>
        /// Gets the UI Automation provider for the host element; not supported.
        /// </summary>
        public IRawElementProviderSimple HostRawElementProvider
        {
            get { return null; }
        }

        /// <summary>
        /// Gets a value indicating whether the UI Automation element is read-only; always returns true
        /// as the item in the grid cannot be modified.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the UI Automation grid item is selected.
        /// </summary>
        public bool IsSelected
        {
            // The Rows and Cells indexers throw ArgumentOutOfRangeException once Row or Column no
            // longer exist in the grid.
            get { return grid.Rows[Row].Cells[Column].Selected; }
        }

        /// <summary>
        /// Gets a combination of Microsoft.Automation.Types.ProviderOptions values that
        /// specifies characteristics of the UI Automation provider.
        /// </summary>
        public ProviderOptions ProviderOptions
        {
            // UseComThreading makes UI Automation follow COM apartment rules when it calls this
            // provider.
            get { return ProviderOptions.ServerSideProvider | ProviderOptions.UseComThreading; }
        }

        /// <summary>
        /// Gets the number of the grid row that contains the UI Automation cell element.
        /// </summary>
        public int Row
        {
            get;
        }

        /// <summary>
        /// Gets the number of rows spanned by the current cell; this is always 1.
        /// </summary>
        public int RowSpan
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets the UI Automation provider that implements IGridProvider and is the container of the provider.
        /// </summary>
        public IRawElementProviderSimple SelectionContainer
        {
            get
            {
                return this.parent.FragmentRoot;
            }
        }

        /// <summary>
        /// Gets the value of the grid cell.
        /// </summary>
        public string Value
        {
            // Convert.ToString turns a null cell value into an empty string, so an empty cell
            // reads as "" and never as null.
            get { return Convert.ToString(grid.Rows[Row].Cells[Column].Value); }
        }

        /// <summary>
        /// Adds the current element to the collection of selected items.
        /// </summary>
        public void AddToSelection()
        {
            grid.Rows[Row].Cells[Column].Selected = true;
        }

        /// <summary>
        /// Returns embedded fragment roots.
        /// The method exists to fulfill the interface contract and
        /// to be overridden by derived classes.
        /// </summary>
        /// <returns>
        /// Null since this is not a fragment.
        /// </returns>
        public IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
        {
            return null;
        }

        /// <summary>
        /// Returns a new pattern provider object if the corresponding pattern is supported.
        /// </summary>
        public object GetPatternProvider(int patternId)
        {
            // This one object serves all three supported patterns. Any other pattern id gets null.
            if (patternId.Equals(GridItemPatternIdentifiers.Pattern.Id) ||
                patternId.Equals(ValuePatternIdentifiers.Pattern.Id) ||
                patternId.Equals(SelectionItemPatternIdentifiers.Pattern.Id))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Gets the specified property of the grid cell.
        /// </summary>
        public object GetPropertyValue(int propertyId)
        {
            // Properties not in the table return null, which tells UI Automation that this
            // provider does not supply them.
            if (properties.TryGetValue(propertyId, out var accessor))
            {
                // The IsEnabled accessor asks the parent for the same property id. For the grid
                // provider, that reads grid.Enabled.
                return accessor(this, propertyId);
            }

            return null;
        }

        /// <summary>
        /// Gets the auto-generated identifier of the grid cell,
        /// based on the concatenation of the RuntimeId
        /// properties of all fragments that are ancestors of the current cell.
        /// </summary>
        public int[] GetRuntimeId()
        {
            // The first element is a fixed constant. Row and Column tell cells apart: row 2,
            // column 5 gives {3, 2, 5}. Two instances for the same cell get equal ids, so UI
            // Automation treats them as one element.
            return new[] { 3, Row, Column };
        }

        /// <summary>
        /// Returns the next sibling element in the specified direction.
        /// If no next sibling exists returns null.
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public IRawElementProviderFragment Navigate(NavigateDirection direction)
        {
            // Sibling navigation stays within the row and returns null past the first or last
            // column. Child directions are not handled, so a cell reports no children.
            switch (direction)
            {
                case NavigateDirection.NextSibling:
                    if (Column < grid.ColumnCount - 1)
                    {
                        return new AutomationGridCell(grid, FragmentRoot, Row, Column + 1);
                    }
                    break;
                case NavigateDirection.PreviousSibling:
                    if (Column > 0)
                    {
                        return new AutomationGridCell(grid, FragmentRoot, Row, Column - 1);
                    }
                    break;
                case NavigateDirection.Parent:
                    // The parent is a new row object for the same Row, rooted at the parent's
                    // fragment root.
                    return new AutomationGridRow(grid, parent.FragmentRoot, Row);
            }
            return null;
        }

        /// <summary>
        /// Removes the current element from the collection of selected items.
        /// </summary>
        public void RemoveFromSelection()
        {
            grid.Rows[Row].Cells[Column].Selected = false;
        }

        /// <summary>
        /// Deselects any selected items and then selects the current element.
        /// </summary>
        public void Select()
        {
            grid.ClearSelection();
            grid.Rows[Row].Cells[Column].Selected = true;
        }

        /// <summary>
        /// Sets the keyboard input focus on the cell in the grid.
        /// </summary>
        public void SetFocus()
        {
            // The grid takes keyboard focus first, then the cell is selected and made current.
            // Assigning CurrentCell scrolls the cell into view and throws
            // InvalidOperationException if the cell cannot become current.
            grid.Focus();
            grid.Rows[Row].Cells[Column].Selected = true;
            grid.CurrentCell = grid.Rows[Row].Cells[Column];
        }

        /// <summary>
        /// Sets the value of the grid cell.
        /// As the cell is read-only the value cannot be changed.
        /// </summary>
        public void SetValue(string value)
        {

        }

    }
}
