using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.View
{
    /// <summary>
    /// Represents a visual item in the interface view.
    /// </summary>
    [ComVisible(false)]
    [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "XAML adds a middle mouse button which should not be handled.")]
    public class InterfaceSelectionViewItem : TreeViewItem
    {
        private InterfaceSelectionViewItem parent;
        /// <summary>
        /// When this is false, bring-into-view requests from this item are cancelled, so a focus
        /// change alone does not scroll the tree.
        /// </summary>
        private bool bringIntoViewRequired = true;
        private long depth = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceSelectionViewItem"/> class.
        /// </summary>
        public InterfaceSelectionViewItem()
            : base()
        {
            this.RequestBringIntoView += this.InterfaceSelectionViewItem_RequestBringIntoView;
        }

        /// <summary>
        /// Gets the depth of the item.
        /// </summary>
        /// <value>
        /// The depth.
        /// </value>
        public long Depth
        {
            get
            {
                // Depth is worked out once, when first read: the root level is 0, and each nested
                // level adds 1 to its parent's depth.
                if (this.parent == null)
                {
                    this.parent = ItemsControlFromItemContainer(this) as InterfaceSelectionViewItem;
                    // When the item has no parent item, its depth comes out as 0.
                    this.depth = this.parent?.Depth ?? -1;
                    this.depth++;
                }

                return this.depth;
            }
        }

        /// <summary>
        /// Creates the element that is used to display a child item.
        /// </summary>
        /// <returns>A new <see cref="InterfaceSelectionViewItem"/>.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new InterfaceSelectionViewItem();
        }

        /// <summary>
        /// Called when determining whether the specified item is (or is eligible to be) its own item container.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        ///   <c>true</c> if the specified item is (or is eligible to be) its own item container; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is InterfaceSelectionViewItem;
        }

        /// <summary>
        /// Called when the element gets the logical focus.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // Logical focus alone clears the flag, so focusing an item does not scroll it into
            // view.
            this.bringIntoViewRequired = false;

            base.OnGotFocus(e);
        }

        /// <summary>
        /// Called when the element gets the keyboard focus.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.KeyboardFocusChangedEventArgs" /> instance containing the event data.</param>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Keyboard focus sets the flag again, so moving through the tree with the keyboard
            // keeps the focused item visible.
            this.bringIntoViewRequired = true;

            base.OnGotKeyboardFocus(e);
        }

        /// <summary>
        /// Called when the element gets selected.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnSelected(RoutedEventArgs e)
        {
            this.bringIntoViewRequired = true;

            // Only the item that was actually selected is brought into view. The event is marked
            // handled so parent items do not scroll to themselves as it bubbles up.
            if (e.OriginalSource is InterfaceSelectionViewItem)
            {
                ((InterfaceSelectionViewItem)e.OriginalSource).BringIntoView();
                e.Handled = true;
            }

            base.OnSelected(e);
        }

        private void InterfaceSelectionViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = !this.bringIntoViewRequired;
        }
    }
}
