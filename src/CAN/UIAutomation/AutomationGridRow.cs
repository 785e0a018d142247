using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using AutomationType = System.Windows.Automation;

namespace torneTec.PlatformObjects.CAN.UIAutomation
{
    /// <summary>
    /// Internal helper class for row-wise management of the associated data- grid view.
    /// </summary>
    [ComVisible(false)]
    public class AutomationGridRow : IRawElementProviderFragmentRoot, ISelectionItemProvider
    {
        /// <summary>
        /// Both this field and parent are set from the same root argument, so FragmentRoot and the
        /// Parent navigation always return the same provider.
        /// </summary>
        private readonly IRawElementProviderFragmentRoot fragmentRoot;
        private readonly IRawElementProviderFragment parent;
        private readonly AutomationGrid grid;
        private readonly int rowIndex;
        /// <summary>
        /// Each entry is evaluated per request, so the name, the enabled state and the bounding
        /// data follow the live grid. Ids not listed here yield null, which tells UI Automation to
        /// use its default.
        /// </summary>
        private readonly Dictionary<int, Func<AutomationGridRow, int, object>> properties = new Dictionary<int, Func<AutomationGridRow, int, object>>
        {
            { AutomationType.AutomationElementIdentifiers.LocalizedControlTypeProperty.Id, (row, id) => AutomationType.ControlType.DataItem.LocalizedControlType },
            { AutomationType.AutomationElementIdentifiers.ControlTypeProperty.Id, (row, id) => AutomationType.ControlType.DataItem.Id },
            { AutomationType.AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id, (row, id) => true },
            { AutomationType.AutomationElementIdentifiers.IsControlElementProperty.Id, (row, id) => true },
            { AutomationType.AutomationElementIdentifiers.IsContentElementProperty.Id, (row, id) => true },
            { AutomationType.AutomationElementIdentifiers.NameProperty.Id, (row, id) => string.Format("Row {0}", row.rowIndex) },
            { AutomationType.AutomationElementIdentifiers.AutomationIdProperty.Id, (row, id) => string.Format("Row {0}", row.rowIndex) },
            { AutomationType.AutomationElementIdentifiers.IsEnabledProperty.Id, (row, id) => row.parent.GetPropertyValue(id) },
            { AutomationType.AutomationElementIdentifiers.ClassNameProperty.Id, (row, id) => row.GetType().ToString() },
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomationGridRow" /> class.
        /// </summary>
        /// <param name="grid">The grid, the automation client needs to communicate with.</param>
        /// <param name="root">The automation object (root provider).</param>
        /// <param name="rowIndex">The index of the related data grid row.</param>
        public AutomationGridRow(
            AutomationGrid grid,
            IRawElementProviderFragmentRoot root,
            int rowIndex)
        {
            this.grid = grid;
            this.rowIndex = rowIndex;
            this.parent = root;
            this.fragmentRoot = root;
        }

        /// <summary>
        /// Gets the screen bounding rectangle of the data grid row.
        /// </summary>
        public Rect BoundingRectangle
        {
            get
            {
                // The rectangle is in grid client coordinates and must be mapped to screen
                // coordinates, because UI Automation expects screen pixels.
                System.Drawing.Rectangle rowDisplayRectangle = this.grid.GetRowDisplayRectangle(this.rowIndex, true);
                System.Drawing.Point point = this.grid.PointToScreen(rowDisplayRectangle.Location);
                return new Rect((double)point.X, (double)point.Y, (double)rowDisplayRectangle.Width, (double)rowDisplayRectangle.Height);
            }
        }

        /// <summary>
        /// Gets the current source of the data grid row fragment root.
        /// </summary>
        public IRawElementProviderFragmentRoot FragmentRoot
        {
            get { return this.fragmentRoot; }
        }

        /// <summary>
        /// Gets the host provider, which is always null for a data grid row.
        /// </summary>
        public IRawElementProviderSimple HostRawElementProvider
        {
            get { return null; }
        }

        /// <summary>
        /// Checks if the related data grid row is selected or not.
        /// </summary>
        public bool IsSelected
        {
            // Indexing Rows throws if the row was removed after this provider was created; the
            // stored rowIndex is never revalidated.
            get { return this.grid.Rows[this.rowIndex].Selected; }
        }

        /// <summary>
        /// Gets all known provider options.
        /// </summary>
        public ProviderOptions ProviderOptions
        {
            // UseComThreading makes UI Automation marshal calls to the thread that owns the grid,
            // which the WinForms row and cell accesses here depend on.
            get { return ProviderOptions.ServerSideProvider | ProviderOptions.UseComThreading; }
        }

        /// <summary>
        /// Gets the current source of the data grid rows automation element.
        /// </summary>
        public IRawElementProviderSimple SelectionContainer
        {
            get { return this.parent; }
        }

        /// <summary>
        /// Adds the data grid row to the collection of selected items.
        /// </summary>
        public void AddToSelection()
        {
            this.grid.Rows[this.rowIndex].Selected = true;
        }

        /// <summary>
        /// Gets the data grid cell corresponding to the specified point.
        /// </summary>
        /// <param name="x">The horizontal point to be tested.</param>
        /// <param name="y">The vertical point to be tested.</param>
        public IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
        {
            // The incoming point is in screen coordinates and is truncated to int before it is
            // converted to client coordinates for HitTest.
            var point = this.grid.PointToClient(new System.Drawing.Point((int)x, (int)y));
            var hitTestInfo = this.grid.HitTest(point.X, point.Y);

            // A hit on a header area can report an index of -1, and that value is passed on
            // unchanged.
            if (hitTestInfo != null && !hitTestInfo.Equals(DataGridView.HitTestInfo.Nowhere))
                return new AutomationGridCell(this.grid, this, hitTestInfo.RowIndex, hitTestInfo.ColumnIndex);

            return null;
        }

        /// <summary>
        /// Gets the embedded element if any. Right now DataGridView does not have any embedded elements/fragments.
        /// </summary>
        /// <returns>Always null.</returns>
        public IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
        {
            return null;
        }

        /// <summary>
        /// Gets the provider fragment that has keyboard focus.
        /// </summary>
        public IRawElementProviderFragment GetFocus()
        {
            // A new wrapper is created on every call; clients see it as the same element only
            // because GetRuntimeId depends on the row index alone.
            var dataGridViewRow = this.grid.CurrentRow;

            if (dataGridViewRow != null)
                return new AutomationGridRow(this.grid, this.fragmentRoot, dataGridViewRow.Index);

            return null;
        }

        /// <summary>
        /// Gets the specified control pattern provider.
        /// </summary>
        /// <param name="patternId">The pattern identifier.</param>
        public object GetPatternProvider(int patternId)
        {
            // Only the SelectionItem pattern is supported; asking for any other pattern returns
            // null.
            if (patternId.Equals(AutomationType.SelectionItemPatternIdentifiers.Pattern.Id))
                return this;

            return null;
        }

        /// <summary>
        /// Gets the specified property value.
        /// </summary>
        /// <param name="propertyId">The property identifier.</param>
        /// <returns>The value of supported Property Ids.</returns>
        public object GetPropertyValue(int propertyId)
        {
            Func<AutomationGridRow, int, object> value;

            if (this.properties.TryGetValue(propertyId, out value))
                return value(this, propertyId);

            return null;
        }

        /// <summary>
        /// Gets the identifier of the data grid row provider fragment.
        /// </summary>
        public int[] GetRuntimeId()
        {
            // The runtime id must be unique among siblings and stable. For row 5 it is {3, 5}.
            return new[]
            {
                3,
                this.rowIndex,
            };
        }

        /// <summary>
        /// Navigates to the specified direction.
        /// </summary>
        /// <param name="direction">The navigation direction..</param>
        /// <returns>The data grid's target provider fragment.</returns>
        public IRawElementProviderFragment Navigate(NavigateDirection direction)
        {
            switch (direction)
            {
                case NavigateDirection.FirstChild:
                    // The column index 0 is assumed to be the first visible column; columns that
                    // are hidden or reordered are not taken into account.
                    return new AutomationGridCell(this.grid, this, this.rowIndex, 0);

                case NavigateDirection.LastChild:
                    // With no columns this yields a cell with column index -1.
                    return new AutomationGridCell(this.grid, this, this.rowIndex, this.grid.ColumnCount - 1);

                case NavigateDirection.NextSibling:
                    // For example, with RowCount 4, row 3 has no next sibling and the method
                    // returns null.
                    if (this.rowIndex < this.grid.RowCount - 1)
                        return new AutomationGridRow(this.grid, this.fragmentRoot, this.rowIndex + 1);

                    break;
                case NavigateDirection.PreviousSibling:
                    if (this.rowIndex > 0)
                        return new AutomationGridRow(this.grid, this.fragmentRoot, this.rowIndex - 1);

                    break;
                case NavigateDirection.Parent:
                    return this.parent;
            }

            return null;
        }

        /// <summary>
        /// Removes the data grid row from the collection of selected items.
        /// </summary>
        public void RemoveFromSelection()
        {
            this.grid.Rows[this.rowIndex].Selected = false;
        }

        /// <summary>
        /// Selects the current data grid row.
        /// </summary>
        public void Select()
        {
            this.grid.Rows[this.rowIndex].Selected = true;
        }

        /// <summary>
        /// Sets the keyboard input focus on the specified provider fragment.
        /// </summary>
        public void SetFocus()
        {
            // The grid is focused first so that setting CurrentCell moves the keyboard caret.
            // The first visible column is used, because a hidden cell cannot become current.
            this.grid.Focus();
            this.grid.Rows[this.rowIndex].Selected = true;
            var firstColumn = this.grid.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
            if (firstColumn != null)
                this.grid.CurrentCell = this.grid.Rows[this.rowIndex].Cells[firstColumn.Index];
        }
    }
}
