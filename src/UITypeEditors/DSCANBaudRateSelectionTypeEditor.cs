using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace torneTec.PlatformObjects.UITypeEditors
{
    /// <summary>
    /// Editor for working with predefined CAN baud rates.
    /// </summary>
    public class DSCANBaudRateSelectionTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_TypeEditorService;
        private ListBox m_PredefinedBaudRateList;
        /// <summary>
        /// Set only by a click or Enter and cleared after it is read, so closing the drop-down any
        /// other way keeps the old value.
        /// </summary>
        private bool m_SelectionPerformed;

        /// <summary>
        /// Constructor
        /// </summary>
        public DSCANBaudRateSelectionTypeEditor()
        {
            m_TypeEditorService = null;
            // One list box is built per editor instance and reused for every edit, so the
            // selection may carry over from the previous edit.
            m_PredefinedBaudRateList = new ListBox();
            m_SelectionPerformed = false;
            m_PredefinedBaudRateList.BorderStyle = BorderStyle.None;
            m_PredefinedBaudRateList.SelectionMode = SelectionMode.One;
            m_PredefinedBaudRateList.MouseMove += new MouseEventHandler(PredefinedBaudRateList_MouseMove);
            m_PredefinedBaudRateList.MouseClick += new MouseEventHandler(PredefinedBaudRateList_MouseClick);
            m_PredefinedBaudRateList.KeyDown += new KeyEventHandler(PredefinedBaudRateList_KeyDown);

            List<int> predefinedBaudrates = torneTec.PlatformObjects.CAN.PmCANSettings.GetPredefinedBaudRates();
            m_PredefinedBaudRateList.Items.Clear();
            foreach (int i in predefinedBaudrates)
            {
                m_PredefinedBaudRateList.Items.Add(torneTec.PlatformObjects.CAN.PmCANSettings.BaudRateToString(i, true));
            }
            // Sized to show every predefined rate without scrolling. With no predefined rates the
            // height becomes zero.
            m_PredefinedBaudRateList.Height = m_PredefinedBaudRateList.ItemHeight * m_PredefinedBaudRateList.Items.Count;
        }

        private void PredefinedBaudRateList_MouseMove(
            object sender
            , MouseEventArgs e
            )
        {
            // Hovering moves the selection so the item under the pointer is highlighted. Integer
            // division maps the pixel row to an item, for example Y=37 with ItemHeight 15 gives
            // index 2.
            int index = e.Y / m_PredefinedBaudRateList.ItemHeight;
            if (0 <= index && m_PredefinedBaudRateList.Items.Count > index)
            {
                if (m_PredefinedBaudRateList.SelectedIndex != index)
                {
                    m_PredefinedBaudRateList.SelectedIndex = index;
                }
            }
        }

        private void PredefinedBaudRateList_MouseClick(
            object sender
            , MouseEventArgs e
            )
        {
            // Events arriving while no drop-down is open are ignored.
            if (null != m_TypeEditorService)
            {
                m_SelectionPerformed = true;
                m_TypeEditorService.CloseDropDown();
            }
        }

        private void PredefinedBaudRateList_KeyDown(
            object sender
            , KeyEventArgs e
            )
        {
            if (null != m_TypeEditorService)
            {
                if (Keys.Enter == e.KeyCode)
                {
                    m_SelectionPerformed = true;
                    m_TypeEditorService.CloseDropDown();
                }
                if (Keys.Escape == e.KeyCode)
                {
                    m_SelectionPerformed = false;
                    m_TypeEditorService.CloseDropDown();
                }
            }
        }

        /// <summary>
        /// Implements the <see cref="EditValue(ITypeDescriptorContext, IServiceProvider, Object)">EditValue</see> method of the base class. 
        /// </summary>
        /// <param name="Context">Indicates the context of the editor.</param>
        /// <param name="Provider">IServiceProvider instance.</param>
        /// <param name="Value">Indicates the object to edit.</param>
        /// <returns>Returns the new value.</returns>
        public override object EditValue(
            ITypeDescriptorContext Context
            , IServiceProvider Provider
            , object Value
            )
        {
            object valOut = Value;

            if (null != Provider)
            {
                m_TypeEditorService = Provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                if (null != m_TypeEditorService)
                {
                    // The value comes without unit, the list items with it, so the value is
                    // turned into the display text of the list. A null Value throws here.
                    int index = m_PredefinedBaudRateList.FindStringExact(torneTec.PlatformObjects.CAN.PmCANSettings.BaudRateToString(torneTec.PlatformObjects.CAN.PmCANSettings.BaudRateFromString(Value.ToString()), true));
                    if (-1 != index)
                    {
                        m_PredefinedBaudRateList.SelectedIndex = index;
                    }
                    // Blocks until CloseDropDown is called or the drop-down loses focus.
                    m_TypeEditorService.DropDownControl(m_PredefinedBaudRateList);
                    if (m_SelectionPerformed)
                    {
                        // Returns the display string, not the numeric rate, so the property's type
                        // converter must accept that string.
                        valOut = m_PredefinedBaudRateList.SelectedItem;
                        m_SelectionPerformed = false;
                    }
                    // Cleared so handlers do nothing between edits.
                    m_TypeEditorService = null;
                }
            }

            return valOut;
        }

        /// <summary>
        /// Determines the edit style supported by the editor,
        /// in that case dropdown supported.
        /// </summary>
        /// <param name="Context">Indicates the context of the editor.</param>
        /// <returns>Returns the supported edit style.</returns>
        public override UITypeEditorEditStyle GetEditStyle(
            ITypeDescriptorContext Context
            )
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Determines if the editor is resizable.
        /// </summary>
        public override bool IsDropDownResizable
        {
            get
            {
                return false;
            }
        }
    }
}
