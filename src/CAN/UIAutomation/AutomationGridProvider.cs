using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

namespace torneTec.PlatformObjects.CAN.UIAutomation
{
    /// <summary>
    /// Provider implementation for generic grids.
    /// </summary>
    [ComVisible(false)]
    public class AutomationGridProvider : IRawElementProviderFragmentRoot,
                                          IRawElementProviderFragment,
                                          IRawElementProviderSimple,
                                          IGridProvider,
                                          ISelectionProvider
    {
        /// <summary>
        /// The generic grid.
        /// </summary>
        private readonly AutomationGrid grid;

        /// <summary>
        /// This class supports getting certain UI automation properties
        /// for grid elements.
        /// The key of the dictionary is the property identifier.
        /// The value of the dictionary is a function that takes the property
        /// identifier and returns the property value.
        /// </summary>
        private readonly Dictionary<int, Func<AutomationGrid, object>>
            properties = new Dictionary<int, Func<AutomationGrid, object>>
            {
                {
                    AutomationElementIdentifiers.ControlTypeProperty.Id,
                    grid => ControlType.DataGrid.Id
                },

                {
                    AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id,
                    grid => {
                        // The lambda captures cf. Invoke runs the delegate synchronously on the
                        // grid's thread, so cf is set before it is returned. Invoke throws if the
                        // grid has no window handle yet.
                        bool cf = false;
                        grid.Invoke((MethodInvoker) delegate{
        			cf = grid.CanFocus;
    			});
                        return cf; }
                },

                {
                    AutomationElementIdentifiers.IsControlElementProperty.Id,
                    grid => true
                },

                {
                    AutomationElementIdentifiers.IsContentElementProperty.Id,
                    grid => true
                },

                {
                    AutomationElementIdentifiers.NameProperty.Id,
                    grid => grid.Name
                },

                {
                    AutomationElementIdentifiers.AutomationIdProperty.Id,
                    grid => grid.Name
                },

                {
                    AutomationElementIdentifiers.IsEnabledProperty.Id,
                    grid => grid.Enabled
                },

                {
                    AutomationElementIdentifiers.ClassNameProperty.Id,
                    grid => grid.GetType().ToString()
                }
            };

        /// <summary>
        /// Class constructor.
        /// </summary>
        public AutomationGridProvider(AutomationGrid grid)
        {
            // AutomationGrid.Provider keeps a single instance of this class per grid.
            this.grid = grid;
        }

        #region IRawElementProviderFragmentRoot Members

        /// <summary>
        /// Gets a System.Windows.Rect object specifying
        /// the coordinates of the bounding rectangle of the UI Automation grid element.
        /// </summary>
        public System.Windows.Rect BoundingRectangle
        {
            get
            {
                // rect is in client coordinates. Only its location is converted to screen
                // coordinates, and width and height are passed on unchanged.
                var rect = grid.DisplayRectangle;
                var location = grid.PointToScreen(rect.Location);
                return new System.Windows.Rect(location.X, location.Y, rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Gets a value indicating whether more than one item may be selected; always false.
        /// </summary>
        public bool CanSelectMultiple
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the number of columns of the grid.
        /// </summary>
        public int ColumnCount
        {
            get { return grid.ColumnCount; }
        }

        /// <summary>
        /// Gets the root node of the UI Automation fragment, which is the grid provider itself.
        /// </summary>
        public IRawElementProviderFragmentRoot FragmentRoot
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the UI Automation provider for the window hosting the grid.
        /// </summary>
        public IRawElementProviderSimple HostRawElementProvider
        {
            get
            {
                IntPtr hwnd = IntPtr.Zero;
                // This getter may be called off the UI thread, so Handle is read on the grid's own
                // thread.
                grid.Invoke((MethodInvoker)delegate
                {
                    hwnd = grid.Handle;
                });
                // The host provider built from the window handle supplies the window-level
                // properties that the table below does not.
                return AutomationInteropProvider.HostProviderFromHandle(hwnd);
            }
        }

        /// <summary>
        /// Gets a value indicating whether at least one item must be selected; always false.
        /// </summary>
        public bool IsSelectionRequired
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a combination of ProviderOptions values that
        /// specifies characteristics of the UI Automation provider.
        /// </summary>
        public ProviderOptions ProviderOptions
        {
            get { return ProviderOptions.ServerSideProvider | ProviderOptions.UseComThreading; }
        }

        /// <summary>
        /// Gets the number of rows of the grid.
        /// </summary>
        public int RowCount
        {
            get { return grid.RowCount; }
        }

        /// <summary>
        /// Returns the element in the hosting UI Automation grid at the specified
        /// location of the contained Windows Forms element.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
        {
            // x and y arrive as screen coordinates and are truncated to whole pixels, so 120.7
            // becomes 120.
            var point =
              grid.PointToClient(new System.Drawing.Point((int)x, (int)y));

            var hitDetails = grid.HitTest(point.X, point.Y);

            // With ?. a null result gives null, and null is not false. A null result and a Nowhere
            // hit therefore both fall through to return null.
            if (hitDetails?.Equals(DataGridView.HitTestInfo.Nowhere) == false)
            {
                return new AutomationGridCell(grid, this, hitDetails.RowIndex, hitDetails.ColumnIndex);
            }

            return null;
        }

        /// <summary>
        /// Provides embedded fragment roots.
        /// </summary>
        /// <returns>
        /// For each grid row, a provider for the grid items in the row.
        /// </returns>
        public IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
        {
            // A new row provider is built for each row on every call. An empty grid gives an empty
            // array, not null.
            var ret = new List<IRawElementProviderSimple>();
            for (var i = 0; i < grid.RowCount; i++)
            {
                ret.Add(new AutomationGridRow(grid, this, i));
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Gets the UI Automation element with the keyboard focus.
        /// </summary>
        /// <returns>
        /// Always the fragment root element.
        /// </returns>
        public IRawElementProviderFragment GetFocus()
        {
            // Focus is always reported on the root, whichever cell is current.
            return this;
        }

        /// <summary>
        /// Gets the UI Automation element representing the item at the specified row and column in the group.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="row"/> or <paramref name="column"/> out of range
        /// </exception>
        public IRawElementProviderSimple GetItem(int row, int column)
        {
            // Only upper bounds are checked here. With RowCount 4, rows 0 to 3 pass and row 4
            // throws.
            if (grid.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (grid.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException();
            }
            return new AutomationGridCell(grid, this, row, column);
        }

        /// <summary>
        /// Obtains a new pattern provider object if the corresponding pattern is supported.
        /// </summary>
        /// <param name="patternId"></param>
        /// <returns>
        /// If the grid supports the grid (ISelectionProvider) pattern, returns the current object.
        /// </returns>
        public object GetPatternProvider(int patternId)
        {
            if (patternId.Equals(GridPatternIdentifiers.Pattern.Id) ||
                patternId.Equals(SelectionPatternIdentifiers.Pattern.Id))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Gets the specified property of the root grid element.
        /// </summary>
        public object GetPropertyValue(int propertyId)
        {
            // These accessors receive the grid, not the property id, unlike the cell table.
            if (properties.TryGetValue(propertyId, out var accessor))
            {
                return accessor(grid);
            }

            return null;
        }

        /// <summary>
        /// Gets the generated runtime ID.
        /// For fragment roots this always returns null.
        /// </summary>
        public int[] GetRuntimeId()
        {
            // The root takes its identity from the host window given by HostRawElementProvider.
            return null;
        }

        /// <summary>
        /// Gets the UI Automation elements representing the row numbers for each selected entry.
        /// </summary>
        public IRawElementProviderSimple[] GetSelection()
        {
            List<IRawElementProviderSimple> ret = new List<IRawElementProviderSimple>();

            // Only rows selected as whole rows appear in SelectedRows. Cells selected on their own
            // are not listed here.
            for (var i = 0; i < grid.SelectedRows.Count; i++)
            {
                ret.Add(new AutomationGridRow(grid, this, grid.SelectedRows[i].Index));
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Gets the first or the last child of the grid depending on the given navigate direction.
        /// Returns null if the grid contains no children.
        /// </summary>
        public IRawElementProviderFragment Navigate(NavigateDirection direction)
        {
            // An empty grid has no children in any direction. Otherwise only the first and last
            // child are answered; the root has no parent or siblings.
            if (grid.RowCount <= 0)
            {
                return null;
            }
            switch (direction)
            {
                case NavigateDirection.FirstChild:
                    return new AutomationGridRow(grid, this, 0);
                case NavigateDirection.LastChild:
                    return new AutomationGridRow(grid, this, grid.RowCount - 1);
            }
            return null;
        }
        
        /// <summary>
        /// Sets the keyboard input focus on the cell in the grid.
        /// </summary>
        public void SetFocus()
        {
            // Only the grid control gets focus. The current cell is left unchanged.
            grid.Focus();
        }
        #endregion
    }
}
