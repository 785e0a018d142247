using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using torneTec.PlatformObjects.Controls.Resources;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.View
{
    /// <summary>
    /// Represents an interface selection view header presenter.
    /// </summary>
    [ComVisible(false)]
    [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "XAML adds a middle mouse button which should not be handled.")]
    public class InterfaceSelectionViewHeaderPresenter : Control
    {
        /// <summary>
        /// Defines display member binding member dependency property. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty DisplayMemberBindingMemberProperty = DependencyProperty.Register(nameof(DisplayMemberBindingMember), typeof(string), typeof(InterfaceSelectionViewHeaderPresenter), new PropertyMetadata(null));

        /// <summary>
        /// Defines header member binding dependency property. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderMemberBindingProperty = DependencyProperty.Register(nameof(HeaderMemberBinding), typeof(string), typeof(InterfaceSelectionViewHeaderPresenter), new PropertyMetadata(null));

        /// <summary>
        /// Defines columns source dependency property. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty ColumnsSourceProperty = DependencyProperty.Register(nameof(ColumnsSource), typeof(IEnumerable), typeof(InterfaceSelectionViewHeaderPresenter), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure, OnColumnsSourceChanged));
        
        /// <summary>
        /// Column 0 is always the fixed interfaces column, and the others follow ColumnsSource in
        /// order.
        /// </summary>
        private readonly List<InterfaceSelectionViewHeaderColumn> columns;

        /// <summary>
        /// The layout dirty handler.
        /// </summary>
        public event LayoutDirtyHandler OnLayoutDirty;

        static InterfaceSelectionViewHeaderPresenter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InterfaceSelectionViewHeaderPresenter), new FrameworkPropertyMetadata(typeof(InterfaceSelectionViewHeaderPresenter)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceSelectionViewHeaderPresenter" /> class.
        /// </summary>
        public InterfaceSelectionViewHeaderPresenter()
        {
            this.columns = new List<InterfaceSelectionViewHeaderColumn>();
        }

        /// <summary>
        /// Gets or sets the columns source.
        /// </summary>
        /// <value>
        /// The columns source.
        /// </value>
        public IEnumerable ColumnsSource
        {
            get => (IEnumerable)GetValue(ColumnsSourceProperty);
            set => SetValue(ColumnsSourceProperty, value);
        }

        /// <summary>
        /// Gets or sets the display member binding member.
        /// </summary>
        /// <value>
        /// The display member binding member.
        /// </value>
        public string DisplayMemberBindingMember
        {
            get => (string)GetValue(DisplayMemberBindingMemberProperty);
            set => SetValue(DisplayMemberBindingMemberProperty, value);
        }

        /// <summary>
        /// Gets or sets the header member binding.
        /// </summary>
        /// <value>
        /// The header member binding.
        /// </value>
        public string HeaderMemberBinding
        {
            get => (string)GetValue(HeaderMemberBindingProperty);
            set => SetValue(HeaderMemberBindingProperty, value);
        }

        internal IReadOnlyList<InterfaceSelectionViewHeaderColumn> Columns
        {
            get => this.columns;
        }

        /// <summary>
        /// When implemented in a derived class, returns class-specific, enumerated logical child elements of this <see cref="T:System.Windows.Media.Visual" />.
        /// </summary>
        /// <returns>The number of visual child elements for this element.</returns>
        protected override int VisualChildrenCount => this.Columns.Count;

        internal void LayoutDirty()
        {
            // Row presenters listen to OnLayoutDirty so their cells follow the new column widths.
            InvalidateMeasure();

            this.OnLayoutDirty?.Invoke(this, new System.EventArgs());
        }

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement" /> derived class.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>The actual size that is used after the element is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // RelativeWidth values are weights; each column gets its share of finalSize.Width.
            // E.g. weights 2, 1, 1 at 400 px give 200, 100, 100.
            if (this.Columns != null)
            {
                var sum = 0.0;

                foreach (var column in this.Columns)
                {
                    sum += column.RelativeWidth;
                }

                var pos = 0.0;

                foreach (var column in this.Columns)
                {
                    var size = new Size(finalSize.Width / sum * column.RelativeWidth, finalSize.Height);
                    var rect = new Rect(new Point(pos, 0), size);

                    column.Arrange(rect);

                    pos += size.Width;
                }

                // Raised after every arrange so rows pick up the final ActualWidth of each column.
                this.OnLayoutDirty?.Invoke(this, new System.EventArgs());
            }

            return finalSize;
        }

        /// <summary>
        /// Overrides <see cref="M:System.Windows.Media.Visual.GetVisualChild(System.Int32)" />, and returns a child at the specified index from a collection of child elements.
        /// </summary>
        /// <param name="index">The zero-based index of the requested child element in the collection.</param>
        /// <returns>
        /// The requested child element. This should not return <c>null</c>; if the provided index is out of range, an exception is thrown.
        /// </returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">The <paramref name="index" /> parameter is less than zero (0).
        /// -or-<paramref name="index" /> is greater than or equal to <see cref="P:System.Windows.Media.Visual.VisualChildrenCount" />.</exception>
        protected override Visual GetVisualChild(int index)
        {
            // Returns null instead of throwing for an index past the end.
            if (this.Columns.Count <= index)
            {
                return null;
            }

            return this.Columns[index];
        }

        /// <summary>
        /// When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.FrameworkElement" />-derived class.
        /// </summary>
        /// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
        /// <returns>The size that this element determines it needs during layout, based on its calculations of child element sizes.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Loops until every column measures wider than its MinWidth. Columns at or below their
            // MinWidth are pinned to their current ActualWidth, and the rest of the width is
            // shared by weight among the others.
            if (this.Columns != null)
            {
                var minColumns = new HashSet<int>();

                // The loop also ends when a pass finds no more columns past their MinWidth than
                // the pass before, so too little width cannot keep it going.
                var measuredCount = -1;
                while (minColumns.Count < this.Columns.Count && minColumns.Count > measuredCount)
                {
                    measuredCount = minColumns.Count;
                    minColumns.Clear();

                    var sum = 0.0;

                    foreach (var column in this.Columns)
                    {
                        sum += column.RelativeWidth;
                    }

                    for (var i = 0; i < this.Columns.Count; i++)
                    {
                        var column = this.Columns[i];
                        var measurewidth = availableSize.Width / sum * column.RelativeWidth;
                        var size = new Size(measurewidth, availableSize.Height);

                        column.Measure(size);

                        if (column.DesiredSize.Width > column.MinWidth)
                        {
                            minColumns.Add(i);
                        }
                    }

                    if (minColumns.Count < this.Columns.Count)
                    {
                        var measuredsum = 0.0;
                        var freeWidth = availableSize.Width;

                        for (var i = 0; i < this.Columns.Count; i++)
                        {
                            var column = this.Columns[i];

                            if (minColumns.Contains(i))
                            {
                                measuredsum += column.RelativeWidth;
                            }
                            else
                            {
                                // A column at or below its MinWidth keeps its pixel width, which
                                // comes out of the free width.
                                column.RelativeWidth = column.ActualWidth;

                                freeWidth -= column.ActualWidth;
                            }
                        }

                        var rest = freeWidth;
                        var c = 0;

                        foreach (var i in minColumns)
                        {
                            var column = this.Columns[i];

                            // The last column takes what remains, so the widths add up to exactly
                            // freeWidth despite rounding.
                            if (c < minColumns.Count - 1)
                            {
                                var width = column.RelativeWidth / measuredsum * freeWidth;

                                column.RelativeWidth = width;

                                rest -= width;
                            }
                            else
                            {
                                column.RelativeWidth = rest;
                            }

                            c++;
                        }
                    }
                }
            }

            // An unbounded width or height is answered with what the columns asked for.
            return new Size(
                double.IsInfinity(availableSize.Width) ? this.Columns.Sum(column => column.DesiredSize.Width) : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? this.Columns.Select(column => column.DesiredSize.Height).DefaultIfEmpty().Max() : availableSize.Height);
        }

        private static void OnColumnsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as InterfaceSelectionViewHeaderPresenter)?.OnColumnsSourceChanged(e.OldValue as IEnumerable, e.NewValue as IEnumerable);
        }

        private void OnColumnsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            foreach (var c in this.columns)
            {
                this.RemoveLogicalChild(c);
                this.RemoveVisualChild(c);
            }

            this.columns.Clear();

            // The interfaces column is always first, with twice the weight of each data column.
            var g = new InterfaceSelectionViewHeaderColumn
            {
                Header = ControlResources.COLUMN_INTERFACES_TEXT,
                RelativeWidth = 2,
                MinWidth = 16,
            };

            this.columns.Add(g);

            this.AddLogicalChild(g);
            this.AddVisualChild(g);

            if (newValue != null)
            {
                foreach (var item in newValue)
                {
                    var c = new InterfaceSelectionViewHeaderColumn
                    {
                        DataContext = item,
                        RelativeWidth = 1,
                        MinWidth = 16,
                    };

                    var binding = new Binding
                    {
                        Path = new PropertyPath(this.HeaderMemberBinding),
                    };

                    var displayMemberBinding = new Binding
                    {
                        Path = new PropertyPath(this.DisplayMemberBindingMember),
                    };

                    c.SetBinding(InterfaceSelectionViewHeaderColumn.HeaderProperty, binding);
                    c.SetBinding(InterfaceSelectionViewHeaderColumn.DisplayMemberBindingProperty, displayMemberBinding);

                    this.columns.Add(c);

                    this.AddLogicalChild(c);
                    this.AddVisualChild(c);
                }
            }

            // Every column except the last gets resizing, since the last column has no neighbour
            // to its right to give up width.
            for (var i = 0; i < this.columns.Count; i++)
            {
                if (i < (this.columns.Count - 1))
                {
                    this.columns[i].IsResizeEnabled = true;
                }
            }
        }
    }
}
