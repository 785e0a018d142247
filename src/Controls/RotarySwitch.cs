using System;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.PlatformObjects.RDV.Resources;
using torneTec.PlatformObjects.Controls.Resources;

namespace torneTec.PlatformObjects.Controls
{
    /// <summary>
    /// Implements a control for displaying a value in three hexadecimal digits.
    /// </summary>
    public partial class RotarySwitch : UserControl
    {
        /// <summary>
        /// Constructs a RotarySwitch object.
        /// </summary>
        /// <param name="typeEditorService">IWindowsFormEditorService object.</param>
        public RotarySwitch(IWindowsFormsEditorService typeEditorService)
        {
            m_TypeEditorService = typeEditorService;
            InitializeComponent();
            // Must follow InitializeComponent, since the dial fields are null before it runs.
            m_rotarySwitches = new SingleRotarySwitch[] { m_RotarySwitch1, m_RotarySwitch2, m_RotarySwitch3 };
            m_NewValueDescLabel.Text = ControlResources.ROTARY_SWITCH_NewValueDescription;
            m_DisabledCheckBox.Text = ControlResources.ROTARY_SWITCH_DisabledCheckBox;
            m_CloseButton.Text = ControlResources.ROTARY_SWITCH_CloseButton;
        }
        #region Properties
        /// <summary>
        /// Gets/Sets the Color of the focused SingleRotarySwitch which is proposed to the user.
        /// </summary>
        [Browsable(false)]
        public Color CircleColor
        {
            get
            {
                // The setter keeps all three dials equal, so reading the first one is enough.
                return m_RotarySwitch1.CircleColor;
            }
            set
            {
                m_RotarySwitch1.CircleColor = value;
                m_RotarySwitch2.CircleColor = value;
                m_RotarySwitch3.CircleColor = value;
            }
        }

        /// <summary>
        /// Gets/Sets the value of the RotarySwitch object.
        /// </summary>
        [Browsable(false)]
        public string Value
        {
            get
            {
                return Format();
            }
            set
            {
                // The default-value text only ticks the Disabled box. The dials keep their current
                // positions, so unticking it brings those digits back.
                if (RDVResources.IDS_DEFAULT_VALUE == value)
                {
                    // Setting Checked raises CheckedChanged when the state changes, and that
                    // handler disables the dials.
                    m_DisabledCheckBox.Checked = true;
                }
                else
                {
                    m_DisabledCheckBox.Checked = false;
                    List<char> list = new List<char>();
                    if (value.StartsWith("0x"))
                    {
                        value = value.Remove(0, 2);
                    }
                    list.Clear();
                    if (IsValidPortString(value))
                    {
                        // The last character is dropped because the lowest digit is always 0 and
                        // has no dial. An invalid string leaves the list empty, so all three dials
                        // end up at 0.
                        list.InsertRange(0, value.ToCharArray(0, value.Length - 1));
                    }
                    // Left-pads to one character per dial. Example: "0x3F0" becomes "3F", then
                    // "03F", which sets the dials to 0, 3 and F.
                    while (m_rotarySwitches.Length > list.Count)
                    {
                        list.Insert(0, '0');
                    }
                    for (int counter = 0; counter < m_rotarySwitches.Length; counter++)
                    {
                        try
                        {
                            m_rotarySwitches[counter].Value = int.Parse(list[counter].ToString(), NumberStyles.AllowHexSpecifier);
                        }
                        catch
                        {
                            // A character that does not parse as a hex digit sets its dial to 0
                            // instead of throwing.
                            m_rotarySwitches[counter].Value = 0;
                        }
                    }
                }
                m_NewValueLabel.Text = Format();
            }
        }

        /// <summary>
        /// Formats the currently shown value for being displayed on the RotarySwitch object controls.
        /// </summary>
        /// <returns>Formatted value string</returns>
        private string Format()
        {
            if (m_DisabledCheckBox.Checked)
            {
                return RDVResources.IDS_DEFAULT_VALUE;
            }
            string returnValue = "";
            for (int counter = 0; counter < m_rotarySwitches.Length; counter++)
            {
                // Dial 0 is the leftmost and most significant digit.
                returnValue += m_rotarySwitches[counter].Value.ToString("X");
            }
            // Example: dials 0, 3 and F give "03F", then "3F", and the method returns "0x3F0".
            while (returnValue.StartsWith("0"))
            {
                returnValue = returnValue.Remove(0, 1);
            }
            // All dials at zero reads back as the default value, the same text as when Disabled is
            // ticked.
            if ("" == returnValue)
            {
                return RDVResources.IDS_DEFAULT_VALUE;
            }
            return "0x" + returnValue + "0";
        }
        #endregion

        #region events
        /// <summary>
        /// Handler for change events.
        /// </summary>
        /// <param name="sender">None.</param>
        /// <param name="e">None.</param>
        private void SingleSwitch_ValueChanged(object sender, EventArgs e)
        {
            if (null != ValueChanged)
            {
                ValueChanged(this, EventArgs.Empty);
            }
            // Runs after subscribers have been notified, so the label shows the value they saw.
            m_NewValueLabel.Text = Value;
        }
        /// <summary>
        /// Delegate for ValueChanged event.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Event data.</param>
        public delegate void OnValueChanged(object sender, EventArgs e);

        /// <summary>
        /// Lists and handles events of this instance.
        /// </summary>
        public event OnValueChanged ValueChanged;

        #endregion

        #region public static methods
        /// <summary>
        /// Checks whether a string contains a valid port value.
        /// </summary>
        /// <param name="value">string to be checked</param>
        /// <returns>True, if value is a valid port value, false otherwise.</returns>
        public static bool IsValidPortString(string value)
        {
            if (value.StartsWith("0x"))
            {
                value = value.Remove(0, 2);
            }
            // Accepts 2 to 4 characters ending in '0', or any non-empty run of zeros. "3F0" and
            // "00000" pass; "3F1" and "" do not. A null value throws at StartsWith.
            if (((2 <= value.Length) && (4 >= value.Length) && value.EndsWith("0")) || ((0 < value.Length) && ("" == value.Replace("0", null))))
            {
                // The final '0' is not checked. For "0" the sequence is empty and the method
                // returns true.
                char[] testSequence = value.ToCharArray(0, value.Length - 1);
                // test, whether it contains valid hex values
                for (int counter = 0; counter < testSequence.Length; counter++)
                {
                    try
                    {
                        int.Parse(testSequence[counter].ToString(), NumberStyles.AllowHexSpecifier);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
        #endregion

        #region private members

        private IWindowsFormsEditorService m_TypeEditorService = null;
        private SingleRotarySwitch[] m_rotarySwitches = null;
        
        #endregion

        #region private functions
        /// <summary>
        /// Handler for "Disabled" checkbox events. Handles "new value" representation.
        /// </summary>
        /// <param name="sender">None</param>
        /// <param name="e">None</param>
        private void DisabledCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            bool enable = !m_DisabledCheckBox.Checked;
            for (int counter = 0; counter < m_rotarySwitches.Length; counter++)
            {
                m_rotarySwitches[counter].Enabled = enable;
            }
            m_NewValueLabel.Text = Format();
        }


        /// <summary>
        /// Handler for close events while the control is used as an editor for a DropDown list.
        /// </summary>
        /// <param name="sender">None</param>
        /// <param name="e">None</param>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Without an editor service the control is not in a drop-down, and Close does nothing.
            if (null != m_TypeEditorService)
            {
                this.m_TypeEditorService.CloseDropDown();
            }
        }

        /// <summary>
        /// Overrides key event handling.
        /// </summary>
        /// <param name="sender">None.</param>
        /// <param name="e">None.</param>
        private void On_KeyDown(object sender, KeyEventArgs e)
        {
            if (null != m_TypeEditorService)
            {
                if ((Keys.Return == e.KeyCode) || (Keys.Escape == e.KeyCode))
                {
                    this.m_TypeEditorService.CloseDropDown();
                }
                // Without Alt, plain C and D key presses are suppressed. With Alt held they pass
                // through.
                if ((Keys.C == e.KeyCode) || (Keys.D == e.KeyCode))
                {
                    if (false == e.Alt)
                    {
                        e.SuppressKeyPress = true;
                    }
                }
            }
        }
        #endregion
    }
}
