/*
 * Provides a property-grid drop-down editor that offers the current value and up to ten recent
 * network client names in an owner-drawn ListBox. Moving the mouse selects the row under it, and
 * the selected row shows a cross on its right. A click on the cross or the Delete key removes that
 * entry; any other click or Return accepts the selection, and Escape cancels. The event handlers
 * run while EditValue is blocked in DropDownControl and report back only through the
 * m_SelectionPerformed and m_SelectableValuesModified flags. EditValue reads and resets these
 * flags afterwards, returns the chosen value and writes a changed list back to the
 * IRecentNetworkClients object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

using torneTec.InterfaceDefinitions.PlatformManagement.Internal;

namespace torneTec.PlatformObjects.UITypeEditors
{
  public class RecentNetworkClientsTypeEditor : UITypeEditor
  {
    public RecentNetworkClientsTypeEditor()
    {
      // One ListBox is created here and reused by every EditValue call. Fixed owner drawing gives
      // all rows the same ItemHeight, which MouseMove and the delete-button test rely on.
      m_TypeEditorService     = null;
      m_RecentNetworkClientsList = new ListBox();
      m_MouseIsOverDeleteButton = false;
      m_SelectionPerformed      = false;
      m_SelectableValuesModified = false;
      m_RecentNetworkClientsList.BorderStyle = BorderStyle.None;
      m_RecentNetworkClientsList.SelectionMode = SelectionMode.One;
      m_RecentNetworkClientsList.DrawMode = DrawMode.OwnerDrawFixed;
      m_RecentNetworkClientsList.DrawItem += new DrawItemEventHandler(RecentNetworkClientsList_DrawItem);
      m_RecentNetworkClientsList.MouseMove += new MouseEventHandler(RecentNetworkClientsList_MouseMove);
      m_RecentNetworkClientsList.MouseLeave += new EventHandler(RecentNetworkClientsList_MouseLeave);
      m_RecentNetworkClientsList.MouseUp += new MouseEventHandler(RecentNetworkClientsList_MouseUp);
      m_RecentNetworkClientsList.KeyDown += new KeyEventHandler(RecentNetworkClientsList_KeyDown);
      m_RecentNetworkClientsList.KeyUp   += new KeyEventHandler(RecentNetworkClientsList_KeyUp);
    }

    /// <summary>
    /// returns true if the mouse is currently over the delete button 
    /// of a selected item of m_RecentNetworkClientsList.
    /// <para>
    /// The area reserved for the delete button at the right side of a selected item
    /// is as wide as the current item height 
    /// </para>
    /// </summary>
    private bool IsMouseOverSelectedItemDeleteButton(Point mousePosition)
    {
      // Only the horizontal position is tested, not the row. It relies on MouseMove having made
      // the row under the pointer the selected one. Example: width 200 and ItemHeight 16 make X
      // above 184 count.
      if (mousePosition.X > m_RecentNetworkClientsList.ClientRectangle.Width - m_RecentNetworkClientsList.ItemHeight)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Deletes the selected item in 'm_RecentNetworkClientsList'
    /// </summary>
    private void DeleteSelectedItem()
    {
      int selectedItemIndex = m_RecentNetworkClientsList.SelectedIndex;

      if (0 <= selectedItemIndex && m_RecentNetworkClientsList.Items.Count > selectedItemIndex)
      {
        m_RecentNetworkClientsList.Items.RemoveAt(selectedItemIndex);
        // Keeps the same index if an item still sits there, otherwise selects the new last item.
        // Example: with 3 items, deleting index 2 selects index 1. Deleting the only item sets -1,
        // meaning no selection.
        m_RecentNetworkClientsList.SelectedIndex = (selectedItemIndex < m_RecentNetworkClientsList.Items.Count ? selectedItemIndex
                                                                                                               : m_RecentNetworkClientsList.Items.Count - 1);
        // Tells EditValue to write the shortened list back after the drop-down closes.
        m_SelectableValuesModified = true;
      }
    }

    private void RecentNetworkClientsList_DrawItem(object sender, DrawItemEventArgs e)
    {
      // Skips indices outside the item range, such as -1.
      if (0 <= e.Index && m_RecentNetworkClientsList.Items.Count > e.Index)
      {
        e.DrawBackground();

        if (DrawItemState.Selected == (e.State & DrawItemState.Selected))
        {
          //draw the item as selected
          Rectangle itemTextDrawingLocation = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - e.Bounds.Height, e.Bounds.Height);
          Rectangle itemDeleteButtonDrawingLocation = new Rectangle(itemTextDrawingLocation.Right + 1, e.Bounds.Y + 1, e.Bounds.Height - 2, e.Bounds.Height - 2);

          // The cross is crimson while hovered and gray otherwise. MouseMove and MouseLeave keep
          // the flag current and invalidate the list so this is redrawn.
          using (Pen deleteButtonDrawingPen = new Pen(m_MouseIsOverDeleteButton ? Color.Crimson : SystemColors.GrayText))
          {
            // The smoothing mode is saved and restored at the end, so anti-aliasing applies only
            // to the cross.
            SmoothingMode oldSmoothingMode = e.Graphics.SmoothingMode;

            // The button square gets the window background, so it stands out against the
            // highlighted selection.
            e.Graphics.FillRectangle(SystemBrushes.Window, itemDeleteButtonDrawingLocation);

            //draw the item text
            e.Graphics.DrawString(m_RecentNetworkClientsList.Items[e.Index].ToString().Trim(), e.Font, SystemBrushes.HighlightText, itemTextDrawingLocation);

            //draw the trash-icon
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // These three nearly parallel lines form one thick diagonal of the cross; the next
            // three form the other.
            e.Graphics.DrawLine(deleteButtonDrawingPen, itemDeleteButtonDrawingLocation.Left + 2, itemDeleteButtonDrawingLocation.Top + 2, itemDeleteButtonDrawingLocation.Right - 3, itemDeleteButtonDrawingLocation.Bottom - 3);
            e.Graphics.DrawLine(deleteButtonDrawingPen, itemDeleteButtonDrawingLocation.Left + 2, itemDeleteButtonDrawingLocation.Top + 3, itemDeleteButtonDrawingLocation.Right - 4, itemDeleteButtonDrawingLocation.Bottom - 3);
            e.Graphics.DrawLine(deleteButtonDrawingPen, itemDeleteButtonDrawingLocation.Left + 3, itemDeleteButtonDrawingLocation.Top + 2, itemDeleteButtonDrawingLocation.Right - 3, itemDeleteButtonDrawingLocation.Bottom - 4);
            e.Graphics.DrawLine(deleteButtonDrawingPen, itemDeleteButtonDrawingLocation.Right - 3, itemDeleteButtonDrawingLocation.Top + 2, itemDeleteButtonDrawingLocation.Left + 2, itemDeleteButtonDrawingLocation.Bottom - 3);
            e.Graphics.DrawLine(deleteButtonDrawingPen, itemDeleteButtonDrawingLocation.Right - 3, itemDeleteButtonDrawingLocation.Top + 3, itemDeleteButtonDrawingLocation.Left + 3, itemDeleteButtonDrawingLocation.Bottom - 3);
            e.Graphics.DrawLine(deleteButtonDrawingPen, itemDeleteButtonDrawingLocation.Right - 4, itemDeleteButtonDrawingLocation.Top + 2, itemDeleteButtonDrawingLocation.Left + 2, itemDeleteButtonDrawingLocation.Bottom - 4);
            e.Graphics.SmoothingMode = oldSmoothingMode;
          }
        }
        else
        {
          //draw the item as not selected
          using (Brush itemTextBrush = new SolidBrush(e.ForeColor))
          {
            // Unselected rows use the full width because no button is drawn for them.
            e.Graphics.DrawString(m_RecentNetworkClientsList.Items[e.Index].ToString().Trim(), e.Font, itemTextBrush, e.Bounds);
          }
        }
      }
    }

    private void RecentNetworkClientsList_MouseMove(object sender, MouseEventArgs e)
    {
      // Maps the pointer to a row by integer division. Example: ItemHeight 16 and Y 40 give row 2.
      // This works because rows have a fixed height and EditValue makes the list tall enough for
      // all of them.
      int newSelectedItemIndex = e.Y / m_RecentNetworkClientsList.ItemHeight;

      if (0 <= newSelectedItemIndex && m_RecentNetworkClientsList.Items.Count > newSelectedItemIndex
          && m_RecentNetworkClientsList.SelectedIndex != newSelectedItemIndex)
      {
        m_RecentNetworkClientsList.SelectedIndex = newSelectedItemIndex;
      }

      bool mouseIsOverSelectedItemDeleteButton = IsMouseOverSelectedItemDeleteButton(e.Location);

      // Repaints only when the hover state changes, not on every mouse move.
      if (m_MouseIsOverDeleteButton != mouseIsOverSelectedItemDeleteButton)
      {
        m_MouseIsOverDeleteButton = mouseIsOverSelectedItemDeleteButton;
        m_RecentNetworkClientsList.Invalidate();
      }
    }

    private void RecentNetworkClientsList_MouseLeave(object sender, EventArgs e)
    {
      m_MouseIsOverDeleteButton = false;
      m_RecentNetworkClientsList.Invalidate();
    }

    private void RecentNetworkClientsList_MouseUp(object sender, MouseEventArgs e)
    {
      // A click on the cross deletes the entry and keeps the list open. A click elsewhere accepts
      // the selection, but only while EditValue is showing the drop-down.
      if (IsMouseOverSelectedItemDeleteButton(e.Location))
      {
        DeleteSelectedItem();
      }
      else if (m_TypeEditorService != null)
      {
        m_SelectionPerformed = true;
        m_TypeEditorService.CloseDropDown();
      }
    }

    private void RecentNetworkClientsList_KeyDown(object sender, KeyEventArgs e)
    {
      if (m_TypeEditorService != null)
      {
        if (Keys.Return == e.KeyCode)
        {
          m_SelectionPerformed = true;
          m_TypeEditorService.CloseDropDown();
        }
        else if (Keys.Escape == e.KeyCode)
        {
          // Escape also clears the modified flag, so entries deleted during this session are not
          // saved and the value stays unchanged.
          m_SelectionPerformed = false;
          m_SelectableValuesModified = false;
          m_TypeEditorService.CloseDropDown();
        }
      }
    }

    private void RecentNetworkClientsList_KeyUp(object sender, KeyEventArgs e)
    {
      // Deletion is handled on key release and leaves the drop-down open.
      if (Keys.Delete == e.KeyCode)
      {
        DeleteSelectedItem();
      }
    }

    #region IUITypeEditor Members

    /// <summary>
    /// Returns the incoming value unchanged if there is no provider, no editor service, or no
    /// accepted selection.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      object valueToReturn = value;

      if ( provider != null )
      {
        IRecentNetworkClients   recentClients  = null;
        List<string>            recentClientsList;
        object[]                contextInstances = context.Instance as object[];

        //If this the type editor gets called to handle multi objects
        //(e.g. multiple Interface Manager/Interface selected at the same time in DataManager - Station Configuration)
        //then 'context.Instance' contains an array of these multi objects.
        //Otherwise 'context.Instance' contains a single object.
        if (contextInstances != null)
        {
          //search for the IRecentNetworkClients interface of interface objects
          //in the multi object array
          foreach (object contextObject in contextInstances)
          {
            // In a multi-selection, only the first object that implements the interface supplies
            // the list and receives any changes.
            if (contextObject is IRecentNetworkClients)
            {
              recentClients = (IRecentNetworkClients)contextObject;
              break;
            }
          }
        }
        else
        {
          recentClients = context.Instance as IRecentNetworkClients;
        }

        //dispose 'm_RecentNetworkClientsList' list object from old entries
        m_RecentNetworkClientsList.Items.Clear();


        //put the current value into the dropdown list
        m_RecentNetworkClientsList.Items.Add(valueToReturn.ToString().Trim());
        // The current value is always row 0 and starts selected, so accepting without moving the
        // mouse keeps it.
        m_RecentNetworkClientsList.SelectedIndex = 0;

        //add at most 10 entries of 'recentNetworkClients' to 'm_RecentNetworkClientsList'
        //that are not already contained in the dropdown list
        if (recentClients != null)
        {
          recentClientsList = recentClients.RecentNetworkClients;

          if (recentClientsList != null)
          {
            foreach (string clientName in recentClientsList)
            {
              string validatedClientName = clientName.Trim();
              // Entries are trimmed. Empty names and names already listed, including the current
              // value, are skipped.
              if ( ""!=validatedClientName && false==m_RecentNetworkClientsList.Items.Contains(validatedClientName) )
              {
                m_RecentNetworkClientsList.Items.Add(validatedClientName);

                // The loop stops once the count exceeds 10, so the list holds the current value
                // plus at most 10 recent names, 11 rows in all.
                if ( 10 < m_RecentNetworkClientsList.Items.Count )
                {
                  break;
                }
              }
            }
          }
        }

        //initialize the height of the control which holds the dropdown list
        {
          // The height covers every row, e.g. 16 * 11 = 176. It is set as both the minimum and the
          // actual height.
          int dropdownListHeight = m_RecentNetworkClientsList.ItemHeight * m_RecentNetworkClientsList.Items.Count;
          m_RecentNetworkClientsList.MinimumSize = new Size(m_RecentNetworkClientsList.MinimumSize.Width, dropdownListHeight);
          m_RecentNetworkClientsList.Height      = dropdownListHeight;
        }

        //show the dropdown list
        m_TypeEditorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

        if (m_TypeEditorService != null)
        {
          // This call blocks until CloseDropDown is called or the drop-down is dismissed, and the
          // handlers above run during that time.
          m_TypeEditorService.DropDownControl(m_RecentNetworkClientsList);

          // If the drop-down was dismissed without Return or a click on a row, this flag stays
          // false and the original value is returned. Deletions are still saved below.
          if (m_SelectionPerformed)
          {
            //return selected value
            if (m_RecentNetworkClientsList.SelectedItem != null)
            {
              // If every entry was deleted, SelectedItem is null and the original value is kept.
              valueToReturn = m_RecentNetworkClientsList.SelectedItem;
            }
            m_SelectionPerformed = false;
          }

          if (m_SelectableValuesModified)
          {
            //if the list of recent network clients was modified,
            //save the entries to the 'IRecentNetworkClients' interface
            //of the parent object 
            if (recentClients != null)
            {
              // The whole visible list is saved, including the row that held the current value
              // unless it was deleted.
              recentClientsList = new List<string>();

              foreach (object listEntry in m_RecentNetworkClientsList.Items)
              {
                  recentClientsList.Add(listEntry.ToString().Trim());
              }

              recentClients.RecentNetworkClients = recentClientsList;
            }

            m_SelectableValuesModified = false;
          }

          // Clearing the service makes the click and key handlers ignore input until the next
          // EditValue call.
          m_TypeEditorService = null;
        }
      }
      return valueToReturn;
    }
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext Context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override bool IsDropDownResizable
    {
      get
      {
        // Fixed size, because EditValue already sizes the list to fit its rows.
        return false;
      }
    }

    #endregion
    private IWindowsFormsEditorService m_TypeEditorService;

    private ListBox m_RecentNetworkClientsList;
    /// <summary>
    /// These flags carry state from the event handlers to EditValue and are reset after each edit.
    /// </summary>
    private bool    m_MouseIsOverDeleteButton;
    private bool    m_SelectionPerformed;
    private bool    m_SelectableValuesModified;
  }
}
