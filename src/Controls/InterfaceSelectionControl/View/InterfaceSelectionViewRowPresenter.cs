using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.View
{
    /// <summary>
    /// Represents the interface view row presenter.
    /// </summary>
    [ComVisible(false)]
    [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "XAML adds a middle mouse button which should not be handled.")]
    public class InterfaceSelectionViewRowPresenter : FrameworkElement
    {
        /// <summary>
        /// Defines item dependency property. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register(nameof(Item), typeof(object), typeof(InterfaceSelectionViewRowPresenter), new PropertyMetadata(null));

        /// <summary>
        /// Defines header presenter dependency property. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderPresenterProperty = DependencyProperty.Register(nameof(HeaderPresenter), typeof(InterfaceSelectionViewHeaderPresenter), typeof(InterfaceSelectionViewRowPresenter), new PropertyMetadata(null, OnHeaderPresenterChanged));
        
        /// <summary>
        /// Children line up with header columns by index: child 0 is the item's template cell, and
        /// each later child shows the bound member of header column i.
        /// </summary>
        private readonly IList<UIElement> children;

        static InterfaceSelectionViewRowPresenter()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(InterfaceSelectionViewRowPresenter), new FrameworkPropertyMetadata(typeof(InterfaceSelectionViewRowPresenter)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceSelectionViewRowPresenter" /> class.
        /// </summary>
        public InterfaceSelectionViewRowPresenter()
        {
            this.children = new List<UIElement>();
        }

        /// <summary>
        /// Gets or sets the header presenter.
        /// </summary>
        /// <value>
        /// The header presenter.
        /// </value>
        public InterfaceSelectionViewHeaderPresenter HeaderPresenter
        {
            get => (InterfaceSelectionViewHeaderPresenter)GetValue(HeaderPresenterProperty);
            set => SetValue(HeaderPresenterProperty, value);
        }

        /// <summary>
        /// Gets or sets the item.
        /// </summary>
        /// <value>
        /// The item.
        /// </value>
        public object Item
        {
            get => GetValue(ItemProperty);
            set => SetValue(ItemProperty, value);
        }

        /// <summary>
        /// When implemented in a derived class, returns class-specific, enumerated logical child elements of this <see cref="T:System.Windows.Media.Visual" />.
        /// </summary>
        /// <returns>The number of visual child elements for this element.</returns>
        protected override int VisualChildrenCount
        {
            get => this.children.Count;
        }

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement" /> derived class.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>The actual size that is used after the element is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var headerPresenter = this.HeaderPresenter;

            if (headerPresenter != null)
            {
                var pos = 0.0;

                for (var i = 0; i < this.children.Count; i++)
                {
                    // Children with no matching header column are not arranged.
                    if (i < headerPresenter.Columns.Count)
                    {
                        if ((i < (this.children.Count - 1)) && (i < headerPresenter.Columns.Count - 1))
                        {
                            // Each cell is 3 px narrower than its header column, never below 0.
                            // The last cell takes all the width that is left.
                            var measurewidth = headerPresenter.Columns[i].ActualWidth - 3;
                            measurewidth = measurewidth >= 0 ? measurewidth : 0;

                            var size = new Size(measurewidth, finalSize.Height);
                            var rect = new Rect(new Point(pos, 0), size);

                            this.children[i].Arrange(rect);

                            pos += headerPresenter.Columns[i].ActualWidth;
                        }
                        else
                        {
                            var measurewidth = finalSize.Width - pos;
                            measurewidth = measurewidth >= 0 ? measurewidth : 0;

                            var size = new Size(measurewidth, finalSize.Height);
                            var rect = new Rect(new Point(pos, 0), size);

                            this.children[i].Arrange(rect);

                            pos += size.Width;
                        }
                    }
                }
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
            if (this.children.Count <= index)
            {
                return null;
            }

            return this.children[index];
        }

        /// <summary>
        /// When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.FrameworkElement" />-derived class.
        /// </summary>
        /// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
        /// <returns>The size that this element determines it needs during layout, based on its calculations of child element sizes.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            var headerPresenter = this.HeaderPresenter;

            if (headerPresenter != null)
            {
                var maxHeight = 0.0;
                var maxWidth = 0.0;
                // Sums the header widths used so far, so the last cell is measured against the
                // width that remains.
                var columns = 0.0;

                for (var i = 0; i < this.children.Count; i++)
                {
                    if (i < headerPresenter.Columns.Count)
                    {
                        if ((i < this.children.Count - 1) && (i < headerPresenter.Columns.Count - 1))
                        {
                            var measurewidth = headerPresenter.Columns[i].ActualWidth - 3;
                            measurewidth = measurewidth >= 0 ? measurewidth : 0;

                            var size = new Size(measurewidth, availableSize.Height);

                            this.children[i].Measure(size);

                            maxWidth += this.children[i].DesiredSize.Width;
                            maxHeight = System.Math.Max(maxHeight, this.children[i].DesiredSize.Height);
                            columns += headerPresenter.Columns[i].ActualWidth;
                        }
                        else
                        {
                            var measurewidth = availableSize.Width - columns;
                            measurewidth = measurewidth >= 0 ? measurewidth : 0;

                            var size = new Size(measurewidth, availableSize.Height);

                            this.children[i].Measure(size);

                            maxWidth += this.children[i].DesiredSize.Width;
                            maxHeight = System.Math.Max(maxHeight, this.children[i].DesiredSize.Height);
                        }
                    }
                }

                return new Size(maxWidth, maxHeight);
            }

            return default(Size);
        }

        private static void OnHeaderPresenterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is InterfaceSelectionViewRowPresenter element))
            {
                return;
            }

            var oldValue = e.OldValue as InterfaceSelectionViewHeaderPresenter;
            var newValue = e.NewValue as InterfaceSelectionViewHeaderPresenter;

            element.OnHeaderPresenterChanged(oldValue, newValue);
        }

        private void HeaderPresenterLayoutDirty(object sender, System.EventArgs e)
        {
            this.InvalidateMeasure();
        }

        private void OnHeaderPresenterChanged(InterfaceSelectionViewHeaderPresenter oldValue, InterfaceSelectionViewHeaderPresenter newValue)
        {
            if (oldValue != null)
            {
                // Detaches from the old header before the cells are rebuilt for the new one.
                WeakEventManager<InterfaceSelectionViewHeaderPresenter, System.EventArgs>.RemoveHandler(oldValue, "OnLayoutDirty", this.HeaderPresenterLayoutDirty);
            }

            foreach (var c in this.children)
            {
                this.RemoveLogicalChild(c);
                this.RemoveVisualChild(c);
            }

            this.children.Clear();

            var presenter = newValue;

            if (presenter != null)
            {
                // The first cell's template is chosen once, from the Item value at this time. A
                // later change to Item does not rebuild the cells.
                var selector = this.TryFindResource("InterfaceCellTemplateSelector") as DataTemplateSelector;
                var c = new ContentPresenter
                {
                    ContentTemplate = selector?.SelectTemplate(this.Item, this),
                    Content = this.Item,
                };

                this.children.Add(c);

                // Starts at 1 because header column 0 is the interfaces column, which uses the
                // template cell above.
                for (var i = 1; i < presenter.Columns.Count; i++)
                {
                    var binding = new Binding()
                    {
                        Path = new PropertyPath(presenter.Columns[i].DisplayMemberBinding),
                        Mode = BindingMode.OneWay,
                        Source = this.Item,
                        FallbackValue = null,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    };

                    var style = presenter.TryFindResource("CellTemplateTextBlockStyle") as Style;
                    var t = new TextBlock()
                    {
                        Style = style,
                    };

                    t.SetBinding(TextBlock.TextProperty, binding);

                    var c2 = new ContentPresenter
                    {
                        Content = t,
                    };

                    this.children.Add(c2);
                }

                foreach (var child in this.children)
                {
                    this.AddLogicalChild(child);
                    this.AddVisualChild(child);
                }

                // A weak handler, so a header presenter that lives longer does not keep rows
                // alive.
                WeakEventManager<InterfaceSelectionViewHeaderPresenter, System.EventArgs>.AddHandler(presenter, "OnLayoutDirty", this.HeaderPresenterLayoutDirty);
            }
        }
    }
}
