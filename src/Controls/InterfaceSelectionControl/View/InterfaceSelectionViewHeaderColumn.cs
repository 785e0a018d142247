using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using static System.Math;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.View
{
    /// <summary>
    /// Represents the header column of an interface view.
    /// </summary>
    [ComVisible(false)]
    [TemplatePart(Name = "PART_HeaderColumnThumb", Type = typeof(Thumb))]
    [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "XAML adds a middle mouse button which should not be handled.")]
    public class InterfaceSelectionViewHeaderColumn : Control
    {
        /// <summary>
        /// Defines display member binding dependency property. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty DisplayMemberBindingProperty = DependencyProperty.Register(nameof(DisplayMemberBinding), typeof(string), typeof(InterfaceSelectionViewHeaderColumn), new PropertyMetadata(null));

        /// <summary>
        /// Defines header dependency property. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(string), typeof(InterfaceSelectionViewHeaderColumn), new PropertyMetadata(null));

        /// <summary>
        /// Defines is resize enabled dependency property. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty IsResizeEnabledProperty = DependencyProperty.Register(nameof(IsResizeEnabled), typeof(bool), typeof(InterfaceSelectionViewHeaderColumn), new PropertyMetadata(false));

        private InterfaceSelectionViewHeaderPresenter parent;
        private Thumb thumb;

        static InterfaceSelectionViewHeaderColumn()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InterfaceSelectionViewHeaderColumn), new FrameworkPropertyMetadata(typeof(InterfaceSelectionViewHeaderColumn)));
        }

        /// <summary>
        /// Gets or sets the display member binding.
        /// </summary>
        /// <value>
        /// The display member binding.
        /// </value>
        public string DisplayMemberBinding
        {
            get => (string)GetValue(DisplayMemberBindingProperty);
            set => SetValue(DisplayMemberBindingProperty, value);
        }

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether resizing is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is resize enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsResizeEnabled
        {
            get => (bool)GetValue(IsResizeEnabledProperty);
            set => SetValue(IsResizeEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets the relative width of the column.
        /// </summary>
        /// <value>
        /// The relative width of the column.
        /// </value>
        internal double RelativeWidth
        {
            get;
            set;
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The thumb is optional in the template; without it the column never resizes and never
            // looks up its parent presenter.
            this.thumb = this.Template.FindName("PART_HeaderColumnThumb", this) as Thumb;

            if (this.thumb != null)
            {
                // Resizing relies on the visual parent being the header presenter, which adds each
                // column as its own visual child.
                this.parent = VisualTreeHelper.GetParent(this) as InterfaceSelectionViewHeaderPresenter;

                // Weak handlers let the column be collected even if the template's thumb outlives
                // it.
                WeakEventManager<Thumb, DragDeltaEventArgs>.AddHandler(this.thumb, "DragDelta", this.ThumbDragDelta);
                WeakEventManager<Thumb, DragCompletedEventArgs>.AddHandler(this.thumb, "DragCompleted", this.ThumbDragCompleted);
            }
        }

        /// <summary>
        /// Clamps a drag so this column keeps about its MinWidth and the columns to its right keep
        /// their MinWidth within the presenter width.
        /// </summary>
        private double GetAllowedDelta(int index, double delta)
        {
            // Limit the delta to multiples of two to prevent artifacts when moving
            delta = Round(delta / 2) * 2;

            if (this.parent != null)
            {
                // The lower bound on delta; e.g. MinWidth 16 and ActualWidth 100 give -83, so the
                // column cannot shrink below about 17.
                var maxDelta = this.MinWidth - this.ActualWidth + 1;

                // Free space is the width left after the columns up to this one at their current
                // size and the later ones at their minimum.
                var free = this.parent.ActualWidth;

                for (var i = 0; i < this.parent.Columns.Count; i++)
                {
                    if (i <= index)
                    {
                        free -= this.parent.Columns[i].ActualWidth;
                    }
                    else if (i > index)
                    {
                        free -= this.parent.Columns[i].MinWidth;
                    }
                }

                // One pixel of the free space is held back, so the upper bound is free - 1.
                return Min(Max(delta, maxDelta), free - 1);
            }

            return delta;
        }

        private void ThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            this.parent?.LayoutDirty();
        }

        private void ThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (this.parent != null)
            {
                // The column finds its own position each time, because the presenter rebuilds its
                // columns when ColumnsSource changes.
                var index = -1;

                for (var i = 0; i < this.parent.Columns.Count; i++)
                {
                    if (this.Equals(this.parent.Columns[i]))
                    {
                        index = i;
                        break;
                    }
                }

                // Stays -1 when the column has already been removed from the presenter; the drag
                // is then ignored.
                if (index > -1)
                {
                    var delta = this.GetAllowedDelta(index, e.HorizontalChange);

                    var offset = 0d;

                    // Columns to the left are pinned at their current pixel widths, so only this
                    // column and those to its right change.
                    for (var i = 0; i < index; i++)
                    {
                        this.parent.Columns[i].RelativeWidth = this.parent.Columns[i].ActualWidth;
                    }

                    // The delta is split evenly over the columns to the right; e.g. a 30 px drag
                    // with 3 columns to the right takes 10 px from each.
                    for (var i = index + 1; i < this.parent.Columns.Count; i++)
                    {
                        // Index is never the last column here, since the last column has resizing
                        // off, so this divisor is at least 1.
                        var current = this.parent.Columns[i].ActualWidth - (delta / (this.parent.Columns.Count - index - 1));

                        // Offset collects, as a negative number, the amount a right column could
                        // not give up because of its MinWidth; the dragged column grows by that
                        // much less.
                        offset += Min(0, current - this.parent.Columns[i].MinWidth);

                        var resize = Max(current, this.parent.Columns[i].MinWidth);

                        this.parent.Columns[i].RelativeWidth = resize;
                    }

                    // RelativeWidth now holds pixel values, and ArrangeOverride scales them to the
                    // presenter width.
                    this.parent.Columns[index].RelativeWidth = this.parent.Columns[index].ActualWidth + delta + offset;

                    this.parent.LayoutDirty();
                }
            }
        }
    }
}
