/*
 * Lets the user pick a CAN baud rate and sample count, or type the two bit-timing register bytes
 * BTR0 and BTR1 directly, and keeps both views and a grid of possible register pairs in step.
 * InitData fills the controls while their handlers are detached, and the Load handler then builds
 * the grid from the parsed text boxes. A baud rate or samples change runs RefreshAfterNewBaudRate,
 * which asks PmCANSettings for the best pair. Typing register bytes works the other way and
 * derives rate and samples from the pair, and picking a grid row copies that row's pair into the
 * text boxes. The m_EventActive flag and the cached btr0, btr1 and baudRate fields are shared by
 * all these handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.CAN.Resources;
using torneTec.PlatformObjects.CAN;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// UI for a CAN settings data object via baud rate and trigger register data.
    /// </summary>
    public class DSCANSettingsBTRControl : System.Windows.Forms.UserControl
    {
        #region field

        /// <summary>
        /// Re-entrancy guard shared by the change handlers. It is set to true while code writes to
        /// the text boxes, combo boxes or grid, so that the SelectionChanged, TextChanged, Enter,
        /// Validated and BaudRateOrSamplesChanged handlers skip the events raised by those writes
        /// and do not recompute or refill in a loop. Each writer sets it back to false when done.
        /// </summary>
        private bool m_EventActive;

        /// <summary>
        /// Flags whether a key other than the digits 0 to 9 and the Backspace, OemPeriod, 
        /// Decimal and Oemcomma keys was entered into the baseRateComboBox.
        /// </summary>
        private bool m_BaudrateComboBoxNonNumberEntered;

        /// <summary>
        /// Flags whether a non-hex number was typed in one of the BTR textfields.
        /// </summary>
        private bool m_BTRTextFieldNonHexNumberEntered;

        // contains btr0 during first form loading, otherwise user defined text
        private int btr0;
        // contains btr1 during first form loading, otherwise user defined text
        private int btr1;
        // contains baud rate during first form loading, otherwise user defined text
        private int baudRate;

        /// <summary>
        /// Owns the ErrorProvider created in InitializeComponent and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_SamplesLabel;
        private System.Windows.Forms.ComboBox m_BaudrateComboBox;
        private System.Windows.Forms.Label m_BaudrateLabel;
        private System.Windows.Forms.ComboBox m_SamplesComboBox;
        private System.Windows.Forms.TextBox m_BTR0TextBox;
        private System.Windows.Forms.TextBox m_BTR1TextBox;
        private System.Windows.Forms.Label m_BTR1Label;
        private System.Windows.Forms.Label m_BTR0Label;
        private System.Windows.Forms.GroupBox m_AdvancedSettingsGroupBox;
        private System.Windows.Forms.CheckBox m_AdvancedSettingsCheckBox;
        /// <summary>
        /// Shows the invalid-combination message, always next to the BTR1 box, and is cleared
        /// whenever a valid pair is displayed.
        /// </summary>
        private ErrorProvider m_ErrorProvider;

        /// <summary>
        /// Each row's Tag holds the BTRData it was built from, which SelectionChanged casts back
        /// when a row is picked.
        /// </summary>
        private DataGridView m_PossibleSettingsDataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_BTR0Header;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_BTR1Header;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_SamplePointHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_NBTHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_SJWHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_PrescalerHeader;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public DSCANSettingsBTRControl()
        {
            m_EventActive = false;
            // Must run before the lines below, because they write to controls that
            // InitializeComponent creates.
            InitializeComponent();

            // --- Form content
            m_BaudrateLabel.Text = CanResources.CANSettingsBTRControl_BaudRateStaticText;
            m_SamplesLabel.Text = CanResources.CANSettingsBTRControl_SamplesStaticText;
            m_AdvancedSettingsCheckBox.Text = CanResources.CANSettingsBTRControl_AdvancesSettingsCheckBox;

            // setting the header text
            m_BTR0Label.Text = "BTR0:";
            m_BTR1Label.Text = "BTR1:";
            // Resource captions replace the fixed column texts set in InitializeComponent.
            m_BTR0Header.HeaderText = CanResources.CANSettingsBTRControl_BTR0ColumnCaption;
            m_BTR1Header.HeaderText = CanResources.CANSettingsBTRControl_BTR1ColumnCaption;
            m_SamplePointHeader.HeaderText = CanResources.CANSettingsBTRControl_SamplePointColumnCaption;
            m_NBTHeader.HeaderText = CanResources.CANSettingsBTRControl_NBTColumnCaption;
            m_SJWHeader.HeaderText = CanResources.CANSettingsBTRControl_SJWColumnCaption;
            m_PrescalerHeader.HeaderText = CanResources.CANSettingsBTRControl_PrescalerColumnCaption;
            // workaround, as visual studio designer reports this could not be componentmodel.serialized
            m_PossibleSettingsDataGridView.DefaultCellStyle.BackColor = SystemColors.Control;
        }

        #region properties

        /// <summary>
        /// Flags whether the user wants to change the advanced settings.
        /// </summary>
        public bool AdvancedSettings
        {
            get { return m_AdvancedSettingsCheckBox.Checked; }
            // Assigning a new value raises CheckedChanged, and that handler parses both BTR text
            // boxes and the samples selection. InitData should therefore have filled them first,
            // since an empty box makes Int32.Parse throw a FormatException.
            set { m_AdvancedSettingsCheckBox.Checked = value; }
        }

        #endregion

        #region initialize methods

        /// <summary>
        /// Initializes the defined values to the control's views.
        /// </summary>
        /// <param name="values">Initial BTR properties.</param>
        public void InitData(BTRPropertiesData values)
        {
            // Handlers are detached first so the fills below do not fire BaudRateOrSamplesChanged,
            // TextChanged and the rest. Because they are all attached again at the end, removing
            // them here also stops duplicate subscriptions when InitData is called more than once.
            // Removing a delegate that is not subscribed does nothing.
            m_BaudrateComboBox.SelectedIndexChanged -= new System.EventHandler(BaudRateOrSamplesChanged);
            m_BaudrateComboBox.Enter -= new System.EventHandler(this.BaudRateComboBox_Enter);
            m_BaudrateComboBox.GotFocus -= new System.EventHandler(this.BaudRateComboBox_GotFocus);
            m_BaudrateComboBox.Leave -= new System.EventHandler(this.BaudRateComboBox_Leave);
            m_SamplesComboBox.SelectedIndexChanged -= new System.EventHandler(BaudRateOrSamplesChanged);
            m_BTR0TextBox.Enter -= new System.EventHandler(this.BTRTextField_Enter);
            m_BTR1TextBox.Enter -= new System.EventHandler(this.BTRTextField_Enter);
            m_BTR0TextBox.TextChanged -= new System.EventHandler(this.BTRTextField_TextChanged);
            m_BTR1TextBox.TextChanged -= new System.EventHandler(this.BTRTextField_TextChanged);
            m_BTR0TextBox.Validated -= new System.EventHandler(this.BTRTextField_Validated);
            m_BTR1TextBox.Validated -= new System.EventHandler(this.BTRTextField_Validated);
            // remove KeyDown- and KeyPress handler as default values are set in text boxes
            m_BTR0TextBox.KeyDown -= new System.Windows.Forms.KeyEventHandler(BTRTextField_KeyDown);
            m_BTR1TextBox.KeyDown -= new System.Windows.Forms.KeyEventHandler(BTRTextField_KeyDown);
            m_BTR0TextBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(BTRTextField_KeyPress);
            m_BTR1TextBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(BTRTextField_KeyPress);
          
            // The baud rate box is editable (it has the default DropDown style), so the Text set
            // just below may be a rate that is not in this list.
            List<int> availableBaudRates = PmCANSettings.GetPredefinedBaudRates();
            m_BaudrateComboBox.Items.Clear();
            foreach (int p in availableBaudRates)
            {
                m_BaudrateComboBox.Items.Add(PmCANSettings.BaudRateToString(p, true));
            }
            m_BaudrateComboBox.Text = PmCANSettings.BaudRateToString(values.CANSettings.BaudRate, true);

            m_SamplesComboBox.Items.Clear();
            // Items are boxed ints, not CANSampleCount values, so SelectedItem must be assigned an
            // int to match an item. Enum.Parse later turns SelectedItem.ToString(), for example
            // "1", back into the enum value 1.
            foreach (int p in Enum.GetValues(typeof(CANSampleCount)))
            {
                m_SamplesComboBox.Items.Add(p);
            }
            m_SamplesComboBox.SelectedItem = (int)values.CANSettings.Samples;

            // These cached values are what the Enter and Validated handlers use to redisplay the
            // boxes, and what BaudRateComboBox_Enter uses for the rate text.
            baudRate = values.CANSettings.BaudRate;
            btr0 = values.BTRValues.BTR0;
            btr1 = values.BTRValues.BTR1;
            // X2 pads to two upper-case hex digits, so 5 shows as 0x05 and 28 as 0x1C. MaxLength 2
            // only limits typing, not assignments, so the four-character text fits.
            m_BTR0TextBox.Text = string.Format("0x{0:X2}", values.BTRValues.BTR0);
            m_BTR1TextBox.Text = string.Format("0x{0:X2}", values.BTRValues.BTR1);

            // Handlers are attached again only after all the values above are in place.
            m_BaudrateComboBox.SelectedIndexChanged += new System.EventHandler(BaudRateOrSamplesChanged);
            m_BaudrateComboBox.Enter += new System.EventHandler(this.BaudRateComboBox_Enter);
            m_BaudrateComboBox.GotFocus += new System.EventHandler(this.BaudRateComboBox_GotFocus);
            m_BaudrateComboBox.Leave += new System.EventHandler(this.BaudRateComboBox_Leave);
            m_SamplesComboBox.SelectedIndexChanged += new System.EventHandler(BaudRateOrSamplesChanged);
            m_BTR0TextBox.Enter += new System.EventHandler(this.BTRTextField_Enter);
            m_BTR1TextBox.Enter += new System.EventHandler(this.BTRTextField_Enter);
            m_BTR0TextBox.TextChanged += new System.EventHandler(this.BTRTextField_TextChanged);
            m_BTR1TextBox.TextChanged += new System.EventHandler(this.BTRTextField_TextChanged);
            m_BTR0TextBox.Validated += new System.EventHandler(this.BTRTextField_Validated);
            m_BTR1TextBox.Validated += new System.EventHandler(this.BTRTextField_Validated);
            m_BTR0TextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(BTRTextField_KeyDown);
            m_BTR1TextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(BTRTextField_KeyDown);
            m_BTR0TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(BTRTextField_KeyPress);
            m_BTR1TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(BTRTextField_KeyPress);
        }

        /// <summary>
        /// Builds a BTRData structure from current settings.
        /// </summary>
        /// <returns>Current BTR settings.</returns>
        public BTRData GetBTRData()
        {
            // Accepts box text with or without a 0x prefix. A parse error or any exception from
            // PmCANSettings returns a newly constructed BTRData instead of throwing.
            try
            {
                int btr0 = ParseHex(m_BTR0TextBox.Text);
                int btr1 = ParseHex(m_BTR1TextBox.Text);

                return PmCANSettings.GetBTRData(btr0, btr1);
            }
            catch
            {
                return new BTRData();
            }
        }
        #endregion

        #region protected methods

        /// <summary>
        /// Fills the grid view with the possible bit rate settings.
        /// </summary>
        /// <param name="baudRate">The desired baudrate.</param>
        /// <param name="samples">The desired number of samples.</param>
        /// <param name="btr0">BTR0</param>
        /// <param name="btr1">BTR1</param>
        protected void FillTable(int baudRate, CANSampleCount samples, int btr0, int btr1)
        {
            // Rows are replaced only when GetPossibleBTRs returns true; otherwise the grid keeps
            // its previous rows. Select() activates the grid and ClearSelection drops any default
            // selection, so only the matching row below ends up selected.
            List<BTRData> possibleBtrData = new List<BTRData>();
            if (PmCANSettings.GetPossibleBTRs(baudRate, samples, ref possibleBtrData))
            {
                m_PossibleSettingsDataGridView.Rows.Clear();
                m_PossibleSettingsDataGridView.Select();
                m_PossibleSettingsDataGridView.ClearSelection();

                // Reusing one array is fine because CreateCells copies each string into the new
                // row's cells.
                string[] strRowCells = new string[6];
                DataGridViewRow gridRow;

                foreach (BTRData btrItem in possibleBtrData)
                {
                    strRowCells[0] = PmCANSettings.BTRToString(btrItem.BTR0);
                    strRowCells[1] = PmCANSettings.BTRToString(btrItem.BTR1);
                    strRowCells[2] = PmCANSettings.SamplePointToString(btrItem.SamplePoint);
                    strRowCells[3] = PmCANSettings.BTRTimeToString(btrItem.NominalBitTime);
                    strRowCells[4] = PmCANSettings.BTRTimeToString(btrItem.SJW);
                    strRowCells[5] = btrItem.BRP.ToString();

                    gridRow = new DataGridViewRow();
                    gridRow.CreateCells(m_PossibleSettingsDataGridView, strRowCells);
                    gridRow.Tag = btrItem;
                    gridRow.Height = 18;
                    m_PossibleSettingsDataGridView.Rows.Add(gridRow);

                    // The row whose pair equals the given btr0/btr1 is selected and scrolled to
                    // the top of the visible area. If no row matches, nothing is selected.
                    if ((btr0 == btrItem.BTR0) && (btr1 == btrItem.BTR1))
                    {
                        gridRow.Selected = true;
                        m_PossibleSettingsDataGridView.FirstDisplayedScrollingRowIndex = gridRow.Index;
                    }
                }
            }
        }

        /// <summary>
        /// Rate and samples are read from the combo boxes. The rate that GetBestBTR returns, not
        /// the typed one, is then stored and shown along with its pair. If GetBestBTR returns
        /// false, only the baudRate field changes, to the parsed rate, and the boxes and grid stay
        /// as they were.
        /// </summary>
        private void RefreshAfterNewBaudRate()
        {
            baudRate = PmCANSettings.BaudRateFromString(m_BaudrateComboBox.Text);
            CANSampleCount samples = (CANSampleCount)Enum.Parse(typeof(CANSampleCount), m_SamplesComboBox.SelectedItem.ToString());

            // The guard keeps the text writes below from running BTRTextField_TextChanged, which
            // would derive the rate back from the pair, and keeps FillTable's row selection from
            // running SelectionChanged.
            m_EventActive = true;
            BTRData bestBtrData = new BTRData();
            if (PmCANSettings.GetBestBTR(baudRate, samples, ref bestBtrData))
            {
                FillTable(bestBtrData.BaudRate, samples, bestBtrData.BTR0, bestBtrData.BTR1);
                baudRate = bestBtrData.BaudRate;
                m_BaudrateComboBox.Text = PmCANSettings.BaudRateToString(bestBtrData.BaudRate, true);
                btr0 = bestBtrData.BTR0;
                btr1 = bestBtrData.BTR1;
                m_BTR0TextBox.Text = string.Format("0x{0:X2}", bestBtrData.BTR0);
                m_BTR1TextBox.Text = string.Format("0x{0:X2}", bestBtrData.BTR1);
                m_ErrorProvider.Clear();
            }
            m_EventActive = false;
        }

        /// <summary>
        /// Strips only a lower-case "0x" prefix, because AllowHexSpecifier accepts hex digits with
        /// no prefix. "0x1C" and "1c" both give 28, while "0X1C" or an empty string throws
        /// FormatException.
        /// </summary>
        private int ParseHex(string Text)
        {
            int hexNumber = 0;
            if (Text.StartsWith("0x"))
            {
                string hexString = Text.Substring(2);
                hexNumber = Int32.Parse(hexString, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            else
            {
                hexNumber = Int32.Parse(Text, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            return hexNumber;
        }
        
        #endregion

        #region event handling methods

        /// <summary>
        /// Builds the grid from GetBTRData, that is from the text boxes InitData filled, so
        /// InitData has to run before the control loads.
        /// </summary>
        private void DSCANSettingsBTRControl_Load(object sender, System.EventArgs e)
        {
            BTRData currentBtrData = GetBTRData();
            FillTable(currentBtrData.BaudRate, currentBtrData.SampleCount, currentBtrData.BTR0, currentBtrData.BTR1);
            m_BaudrateComboBox.Focus();
        }
        
        /// <summary>
        /// The checkbox sits inside the group box, so it is skipped; every other child is enabled
        /// or disabled with it. In the designer these children start disabled, matching the
        /// unchecked state.
        /// </summary>
        private void AdvancedSettingsCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // enable/disable the group box's controls
            foreach (Control ctrl in m_AdvancedSettingsGroupBox.Controls)
            {
                if (!ctrl.Equals(m_AdvancedSettingsCheckBox))
                {
                    ctrl.Enabled = m_AdvancedSettingsCheckBox.Checked;
                }
            }

            // The guard stops FillTable's row selection from writing back into the text boxes
            // through SelectionChanged.
            m_EventActive = true;
            int baudRate = PmCANSettings.BaudRateFromString(m_BaudrateComboBox.Text);
            CANSampleCount samples = (CANSampleCount)Enum.Parse(typeof(CANSampleCount), m_SamplesComboBox.SelectedItem.ToString());
            int btr0 = ParseHex(m_BTR0TextBox.Text);
            int btr1 = ParseHex(m_BTR1TextBox.Text);

            if (m_AdvancedSettingsCheckBox.Checked)
            {
                // Window background while editable and Control background while disabled, the same
                // as the constructor's initial cell colour.
                m_PossibleSettingsDataGridView.BackgroundColor = SystemColors.Window;
                m_PossibleSettingsDataGridView.DefaultCellStyle.BackColor = SystemColors.Window;
            }
            else
            {
                m_PossibleSettingsDataGridView.BackgroundColor = SystemColors.Control;
                m_PossibleSettingsDataGridView.DefaultCellStyle.BackColor = SystemColors.Control;
            }

            // The grid is rebuilt with the samples from the combo box and the pair from the text
            // boxes. An invalid pair leaves the grid empty.
            if (PmCANSettings.GetBTRData(btr0, btr1).IsValid)
            {
                // update all data in case more than sample count or advanced settings changed
                FillTable(baudRate, samples, btr0, btr1);
            }
            else
            {
                m_PossibleSettingsDataGridView.Rows.Clear();
            }
            m_AdvancedSettingsCheckBox.Focus();
            m_EventActive = false;
        }

        /// <summary>
        /// BTR possible settings data grid view got focus.
        /// </summary>
        private void PossibleSettingsDataGridView_GotFocus(object sender, System.EventArgs e)
        {
            // set current cell to the selected one, necessary for key-overs
            if (m_PossibleSettingsDataGridView.SelectedRows.Count > 0)
            {
                // Makes the selected row's first cell current, so arrow keys move from the
                // selected row rather than from the first row.
                m_PossibleSettingsDataGridView.CurrentCell = m_PossibleSettingsDataGridView.SelectedRows[0].Cells[0];
            }
        }

        /// <summary>
        /// BTR possible settings data grid view selection changed.
        /// </summary>
        private void PossibleSettingsDataGridView_SelectionChanged(object sender, System.EventArgs e)
        {
            // Acts only on selections made by the user. It copies the row's pair into the cached
            // fields and text boxes under the guard, so TextChanged does not refill the grid and
            // lose the selection.
            if ((!m_EventActive) && (m_PossibleSettingsDataGridView.SelectedRows.Count > 0))
            {
                m_EventActive = true;
                DataGridViewRow SelRow = m_PossibleSettingsDataGridView.SelectedRows[0];
                BTRData btr = (BTRData)SelRow.Tag;
                btr0 = btr.BTR0;
                btr1 = btr.BTR1;
                m_BTR0TextBox.Text = string.Format("0x{0:X2}", btr.BTR0);
                m_BTR1TextBox.Text = string.Format("0x{0:X2}", btr.BTR1);
                m_ErrorProvider.Clear();
                m_EventActive = false;
            }
        }
        #endregion

        #region baud rate and BTR textfield event handling methods

        /// <summary>
        /// Shared by the baud rate and samples combo boxes. Focus goes back to the sender because
        /// FillTable calls Select() on the grid, which moves the focus there.
        /// </summary>
        private void BaudRateOrSamplesChanged(object sender, System.EventArgs e)
        {
            if (!m_EventActive)
            {
                RefreshAfterNewBaudRate();
                Control ctrl = sender as Control;
                if (ctrl != null)
                {
                    ctrl.Focus();
                }
            }
        }


        /// <summary>
        /// While the box has focus, the cached rate is shown formatted with the flag false; the
        /// Leave handler formats it again with the flag true.
        /// </summary>
        private void BaudRateComboBox_Enter(object sender, System.EventArgs e)
        {
            m_BaudrateComboBox.Text = PmCANSettings.BaudRateToString(baudRate, false);
        }

        /// <summary>
        /// Puts the caret after the last character with nothing selected, so typing appends to the
        /// rate instead of replacing it.
        /// </summary>
        private void BaudRateComboBox_GotFocus(object sender, System.EventArgs e)
        {
            m_BaudrateComboBox.SelectionLength = 0;
            m_BaudrateComboBox.SelectionStart = m_BaudrateComboBox.Text.Length;
        }

        /// <summary>
        /// The baud rate userinput has to be converted to a numeric value and
        /// reconverted to a formated string.
        /// </summary>
        private void BaudRateComboBox_Leave(object sender, System.EventArgs e)
        {
            // The typed rate is only stored here. The registers and grid are recalculated only by
            // Return (KeyUp) or a list selection, both of which go through
            // RefreshAfterNewBaudRate.
            int newBaudRate = PmCANSettings.BaudRateFromString(m_BaudrateComboBox.Text);
            if (newBaudRate != baudRate)
            {
                // remember the user's input
                baudRate = newBaudRate;
            }

            m_BaudrateComboBox.Text = PmCANSettings.BaudRateToString(baudRate, true);
        }



        /// <summary>
        /// Handles user edits of either BTR box. Both boxes are parsed, the sender's text is
        /// uppercased with its caret kept, and the pair is checked. A valid pair updates the rate,
        /// samples and grid; anything else ends in the catch below. For example, typing "1c" into
        /// BTR0 gives "1C" and btr0 = 28.
        /// </summary>
        private void BTRTextField_TextChanged(object sender, System.EventArgs e)
        {
            if (!m_EventActive)
            {
                m_EventActive = true;
                try
                {
                    // If BTR0 parses but BTR1 does not, btr0 is already updated while btr1 keeps
                    // its previous value. Validated later redisplays whatever the fields hold.
                    btr0 = ParseHex(m_BTR0TextBox.Text);
                    btr1 = ParseHex(m_BTR1TextBox.Text);

                    // to force uppercase, because toUpper doesnt work in changed event
                    TextBox txtBoxSender = sender as TextBox;
                    int selIndex;
                    if (txtBoxSender != null)
                    {
                        selIndex = txtBoxSender.SelectionStart;
                        // Assigning Text moves the caret to the start, so the saved position is
                        // restored. The TextChanged raised by this assignment is skipped because
                        // of the guard.
                        txtBoxSender.Text = txtBoxSender.Text.ToUpper();
                        txtBoxSender.SelectionStart = selIndex;
                    }
                    BTRData btrSettings = PmCANSettings.GetBTRData(btr0, btr1);
                    if (btrSettings.IsValid)
                    {
                        baudRate = btrSettings.BaudRate;
                        m_BaudrateComboBox.Text = PmCANSettings.BaudRateToString(btrSettings.BaudRate, true);
                        // InitData adds ints to the samples list, so the item is set as an int.
                        m_SamplesComboBox.SelectedItem = (int)btrSettings.SampleCount;
                        FillTable(btrSettings.BaudRate, btrSettings.SampleCount, btrSettings.BTR0, btrSettings.BTR1);
                        m_ErrorProvider.Clear();
                        txtBoxSender.Focus();
                    }
                    else
                    {
                        // invalid combination leads to exception
                        txtBoxSender.Focus();
                        // The throw only routes control into the catch below, which also handles
                        // parse failures such as an empty box while typing. It marks BTR1 with the
                        // error and empties the grid.
                        throw new System.Runtime.InteropServices.COMException(CanResources.IDS_EXCEPT_InvalidBTRCombination);
                    }
                }
                catch
                {
                    m_ErrorProvider.SetError(m_BTR1TextBox, CanResources.IDS_EXCEPT_InvalidBTRCombination);
                    m_PossibleSettingsDataGridView.Rows.Clear();
                }
                m_EventActive = false;
            }
        }

        /// <summary>
        /// Replaces the prefixed display with bare hex for editing, so 0x05 becomes "5", which fits
        /// MaxLength 2. The guard keeps TextChanged from checking this programmatic change. The box
        /// is identified by its designer Name.
        /// </summary>
        private void BTRTextField_Enter(object sender, System.EventArgs e)
        {
            if (!m_EventActive)
            {
                m_EventActive = true;
                TextBox txtBoxSender = sender as TextBox;
                if (txtBoxSender != null)
                {
                    if (txtBoxSender.Name.Equals("m_BTR0TextBox"))
                    {
                        txtBoxSender.Text = string.Format("{0:X}", btr0);
                    }
                    else if (txtBoxSender.Name.Equals("m_BTR1TextBox"))
                    {
                        txtBoxSender.Text = string.Format("{0:X}", btr1);
                    }
                }
                m_EventActive = false;
            }
        }

        /// <summary>
        /// Reverses the Enter handler and restores the "0x" plus two-digit form from the cached
        /// field. A box left empty or unparsable therefore shows the last value that parsed.
        /// </summary>
        private void BTRTextField_Validated(object sender, System.EventArgs e)
        {
            if (!m_EventActive)
            {
                m_EventActive = true;
                TextBox txtBoxSender = sender as TextBox;
                if (txtBoxSender != null)
                {
                    if (txtBoxSender.Name.Equals("m_BTR0TextBox"))
                    {
                        txtBoxSender.Text = string.Format("0x{0:X2}", btr0);
                    }
                    else if (txtBoxSender.Name.Equals("m_BTR1TextBox"))
                    {
                        txtBoxSender.Text = string.Format("0x{0:X2}", btr1);
                    }
                }
                m_EventActive = false;
            }
        }

        /// <summary>
        /// Typing a rate into the editable box does not change SelectedIndex, so Return is what
        /// applies a typed rate.
        /// </summary>
        private void BaudrateComboBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        { // neccessary for keyboard entries where no selection has been changed
            if (Keys.Return == e.KeyCode)
            {
                RefreshAfterNewBaudRate();
            }
        }

        /// <summary>
        /// KeyCodes 48 to 57 are Keys.D0 to Keys.D9. Any other key, apart from the number pad
        /// digits and the Back, OemPeriod, Decimal and Oemcomma keys, sets the flag for the
        /// KeyPress that follows. Keys that produce no character, such as the arrows or Delete, set
        /// the flag but raise no KeyPress, so they still work.
        /// </summary>
        private void BaudrateComboBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            m_BaudrateComboBoxNonNumberEntered = false;
            if ((48 > (int)e.KeyCode) || (57 < (int)e.KeyCode))
            {// not a standard key, check numpad
                if (((int)Keys.NumPad0 > (int)e.KeyCode) || (int)Keys.NumPad9 < (int)e.KeyCode)
                {
                    if ((Keys.Back != e.KeyCode) && (Keys.OemPeriod != e.KeyCode) &&
                        (Keys.Decimal != e.KeyCode) && (Keys.Oemcomma != e.KeyCode))
                    {
                        m_BaudrateComboBoxNonNumberEntered = true;
                    }
                }
            }
        }

        private void BaudrateComboBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (m_BaudrateComboBoxNonNumberEntered)
            {
                // Marking the key as handled stops the character from being inserted.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Escape undoes the last edit and sets the flag, so its character is swallowed. Return
        /// sends a Tab that moves focus on, which triggers Validated reformatting. KeyCodes 48 to
        /// 57 are Keys.D0 to Keys.D9 and 65 to 70 are Keys.A to Keys.F. The flag is reset at the
        /// start of every KeyDown.
        /// </summary>
        private void BTRTextField_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            m_BTRTextFieldNonHexNumberEntered = false;
            if (Keys.Escape == e.KeyCode)
            {
                m_BTRTextFieldNonHexNumberEntered = true;
                TextBox txtBoxSender = sender as TextBox;
                if (txtBoxSender != null)
                {
                    txtBoxSender.Undo();
                    return;
                }
            }
            else if (Keys.Return == e.KeyCode)
            {
                SendKeys.Send("{TAB}");
                return;
            }
            else if ((48 > (int)e.KeyCode) || (57 < (int)e.KeyCode))
            {
                if ((65 > (int)e.KeyCode) || (70 < (int)e.KeyCode))
                {
                    if ((int)Keys.NumPad0 > (int)e.KeyCode || (int)Keys.NumPad9 < (int)e.KeyCode)
                    {
                        if (Keys.Back != e.KeyCode)
                        {
                            m_BTRTextFieldNonHexNumberEntered = true;
                        }
                    }
                }
            }
        }

        private void BTRTextField_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Drops the character that the preceding KeyDown classified as not a hex digit.
            if (m_BTRTextFieldNonHexNumberEntered)
            {
                e.Handled = true;
            }
        }
        #endregion

        #region Windows Forms Designer generated code

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Runs after base has raised VisibleChanged, and focuses the checkbox each time
            // visibility changes, both when shown and when hidden.
            m_AdvancedSettingsCheckBox.Focus();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is null only if InitializeComponent has not run; it owns the
                // ErrorProvider.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_SamplesComboBox = new System.Windows.Forms.ComboBox();
            this.m_SamplesLabel = new System.Windows.Forms.Label();
            this.m_BaudrateComboBox = new System.Windows.Forms.ComboBox();
            this.m_BaudrateLabel = new System.Windows.Forms.Label();
            this.m_BTR1TextBox = new System.Windows.Forms.TextBox();
            this.m_BTR1Label = new System.Windows.Forms.Label();
            this.m_BTR0Label = new System.Windows.Forms.Label();
            this.m_BTR0TextBox = new System.Windows.Forms.TextBox();
            this.m_AdvancedSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.m_PossibleSettingsDataGridView = new System.Windows.Forms.DataGridView();
            this.m_BTR0Header = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_BTR1Header = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_SamplePointHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_NBTHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_SJWHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_PrescalerHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_AdvancedSettingsCheckBox = new System.Windows.Forms.CheckBox();
            this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_AdvancedSettingsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PossibleSettingsDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_SamplesComboBox
            // 
            this.m_SamplesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_SamplesComboBox.Enabled = false;
            this.m_SamplesComboBox.FormattingEnabled = true;
            this.m_SamplesComboBox.Location = new System.Drawing.Point(196, 36);
            this.m_SamplesComboBox.Name = "m_SamplesComboBox";
            this.m_SamplesComboBox.Size = new System.Drawing.Size(82, 21);
            this.m_SamplesComboBox.TabIndex = 4;
            // 
            // m_SamplesLabel
            // 
            this.m_SamplesLabel.AutoSize = true;
            this.m_SamplesLabel.Location = new System.Drawing.Point(193, 20);
            this.m_SamplesLabel.Name = "m_SamplesLabel";
            this.m_SamplesLabel.Size = new System.Drawing.Size(50, 13);
            this.m_SamplesLabel.TabIndex = 4;
            this.m_SamplesLabel.Text = "Samples:";
            // 
            // m_BaudrateComboBox
            // 
            this.m_BaudrateComboBox.FormattingEnabled = true;
            this.m_BaudrateComboBox.Location = new System.Drawing.Point(6, 16);
            this.m_BaudrateComboBox.Name = "m_BaudrateComboBox";
            this.m_BaudrateComboBox.Size = new System.Drawing.Size(121, 21);
            this.m_BaudrateComboBox.TabIndex = 0;
            this.m_BaudrateComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.BaudrateComboBox_KeyPress);
            this.m_BaudrateComboBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.BaudrateComboBox_KeyUp);
            this.m_BaudrateComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BaudrateComboBox_KeyDown);
            // 
            // m_BaudrateLabel
            // 
            this.m_BaudrateLabel.AutoSize = true;
            this.m_BaudrateLabel.Location = new System.Drawing.Point(3, 0);
            this.m_BaudrateLabel.Name = "m_BaudrateLabel";
            this.m_BaudrateLabel.Size = new System.Drawing.Size(61, 13);
            this.m_BaudrateLabel.TabIndex = 0;
            this.m_BaudrateLabel.Text = "Baud Rate:";
            // 
            // m_BTR1TextBox
            // 
            this.m_BTR1TextBox.Enabled = false;
            this.m_BTR1TextBox.Location = new System.Drawing.Point(65, 36);
            this.m_BTR1TextBox.MaxLength = 2;
            this.m_BTR1TextBox.Name = "m_BTR1TextBox";
            this.m_BTR1TextBox.Size = new System.Drawing.Size(50, 20);
            this.m_BTR1TextBox.TabIndex = 3;
            // 
            // m_BTR1Label
            // 
            this.m_BTR1Label.AutoSize = true;
            this.m_BTR1Label.Location = new System.Drawing.Point(62, 20);
            this.m_BTR1Label.Name = "m_BTR1Label";
            this.m_BTR1Label.Size = new System.Drawing.Size(38, 13);
            this.m_BTR1Label.TabIndex = 3;
            this.m_BTR1Label.Text = "BTR1:";
            // 
            // m_BTR0Label
            // 
            this.m_BTR0Label.AutoSize = true;
            this.m_BTR0Label.Location = new System.Drawing.Point(6, 20);
            this.m_BTR0Label.Name = "m_BTR0Label";
            this.m_BTR0Label.Size = new System.Drawing.Size(38, 13);
            this.m_BTR0Label.TabIndex = 2;
            this.m_BTR0Label.Text = "BTR0:";
            // 
            // m_BTR0TextBox
            // 
            this.m_BTR0TextBox.Enabled = false;
            this.m_BTR0TextBox.Location = new System.Drawing.Point(9, 36);
            this.m_BTR0TextBox.MaxLength = 2;
            this.m_BTR0TextBox.Name = "m_BTR0TextBox";
            this.m_BTR0TextBox.Size = new System.Drawing.Size(50, 20);
            this.m_BTR0TextBox.TabIndex = 2;
            // 
            // m_AdvancedSettingsGroupBox
            // 
            this.m_AdvancedSettingsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AdvancedSettingsGroupBox.Controls.Add(this.m_AdvancedSettingsCheckBox);
            this.m_AdvancedSettingsGroupBox.Controls.Add(this.m_BTR0TextBox);
            this.m_AdvancedSettingsGroupBox.Controls.Add(this.m_BTR0Label);
            this.m_AdvancedSettingsGroupBox.Controls.Add(this.m_BTR1TextBox);
            this.m_AdvancedSettingsGroupBox.Controls.Add(this.m_BTR1Label);
            this.m_AdvancedSettingsGroupBox.Controls.Add(this.m_SamplesComboBox);
            this.m_AdvancedSettingsGroupBox.Controls.Add(this.m_SamplesLabel);
            this.m_AdvancedSettingsGroupBox.Controls.Add(this.m_PossibleSettingsDataGridView);
            this.m_AdvancedSettingsGroupBox.Location = new System.Drawing.Point(0, 43);
            this.m_AdvancedSettingsGroupBox.Name = "m_AdvancedSettingsGroupBox";
            this.m_AdvancedSettingsGroupBox.Size = new System.Drawing.Size(435, 257);
            this.m_AdvancedSettingsGroupBox.TabIndex = 11;
            this.m_AdvancedSettingsGroupBox.TabStop = false;
            this.m_AdvancedSettingsGroupBox.Text = "     ";
            // 
            // m_PossibleSettingsDataGridView
            // 
            this.m_PossibleSettingsDataGridView.AllowUserToAddRows = false;
            this.m_PossibleSettingsDataGridView.AllowUserToDeleteRows = false;
            this.m_PossibleSettingsDataGridView.AllowUserToResizeColumns = false;
            this.m_PossibleSettingsDataGridView.AllowUserToResizeRows = false;
            this.m_PossibleSettingsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PossibleSettingsDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_PossibleSettingsDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_PossibleSettingsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_PossibleSettingsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_BTR0Header,
            this.m_BTR1Header,
            this.m_SamplePointHeader,
            this.m_NBTHeader,
            this.m_SJWHeader,
            this.m_PrescalerHeader});
            this.m_PossibleSettingsDataGridView.Enabled = false;
            this.m_PossibleSettingsDataGridView.Location = new System.Drawing.Point(6, 63);
            this.m_PossibleSettingsDataGridView.MultiSelect = false;
            this.m_PossibleSettingsDataGridView.Name = "m_PossibleSettingsDataGridView";
            this.m_PossibleSettingsDataGridView.ReadOnly = true;
            this.m_PossibleSettingsDataGridView.RowHeadersVisible = false;
            this.m_PossibleSettingsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_PossibleSettingsDataGridView.Size = new System.Drawing.Size(423, 188);
            this.m_PossibleSettingsDataGridView.StandardTab = true;
            this.m_PossibleSettingsDataGridView.TabIndex = 5;
            this.m_PossibleSettingsDataGridView.GotFocus += new System.EventHandler(this.PossibleSettingsDataGridView_GotFocus);
            this.m_PossibleSettingsDataGridView.SelectionChanged += new System.EventHandler(this.PossibleSettingsDataGridView_SelectionChanged);
            // 
            // m_BTR0Header
            // 
            this.m_BTR0Header.HeaderText = "BTR0";
            this.m_BTR0Header.Name = "m_BTR0Header";
            this.m_BTR0Header.ReadOnly = true;
            // 
            // m_BTR1Header
            // 
            this.m_BTR1Header.HeaderText = "BTR1";
            this.m_BTR1Header.Name = "m_BTR1Header";
            this.m_BTR1Header.ReadOnly = true;
            // 
            // m_SamplePointHeader
            // 
            this.m_SamplePointHeader.FillWeight = 150F;
            this.m_SamplePointHeader.HeaderText = "Sample Point";
            this.m_SamplePointHeader.Name = "m_SamplePointHeader";
            this.m_SamplePointHeader.ReadOnly = true;
            // 
            // m_NBTHeader
            // 
            this.m_NBTHeader.HeaderText = "NBT";
            this.m_NBTHeader.Name = "m_NBTHeader";
            this.m_NBTHeader.ReadOnly = true;
            // 
            // m_SJWHeader
            // 
            this.m_SJWHeader.FillWeight = 75F;
            this.m_SJWHeader.HeaderText = "SJW";
            this.m_SJWHeader.Name = "m_SJWHeader";
            this.m_SJWHeader.ReadOnly = true;
            this.m_SJWHeader.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_PrescalerHeader
            // 
            this.m_PrescalerHeader.HeaderText = "Prescaler";
            this.m_PrescalerHeader.Name = "m_PrescalerHeader";
            this.m_PrescalerHeader.ReadOnly = true;
            this.m_PrescalerHeader.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_AdvancedSettingsCheckBox
            // 
            this.m_AdvancedSettingsCheckBox.AutoSize = true;
            this.m_AdvancedSettingsCheckBox.Location = new System.Drawing.Point(16, 0);
            this.m_AdvancedSettingsCheckBox.Name = "m_AdvancedSettingsCheckBox";
            this.m_AdvancedSettingsCheckBox.Size = new System.Drawing.Size(159, 17);
            this.m_AdvancedSettingsCheckBox.TabIndex = 1;
            this.m_AdvancedSettingsCheckBox.Text = "Advanced baudrate settings";
            this.m_AdvancedSettingsCheckBox.UseVisualStyleBackColor = true;
            this.m_AdvancedSettingsCheckBox.CheckedChanged += new System.EventHandler(this.AdvancedSettingsCheckBox_CheckedChanged);
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // DSCANSettingsBTRControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_BaudrateComboBox);
            this.Controls.Add(this.m_BaudrateLabel);
            this.Controls.Add(this.m_AdvancedSettingsGroupBox);
            this.Name = "DSCANSettingsBTRControl";
            this.Size = new System.Drawing.Size(435, 300);
            this.Load += new System.EventHandler(this.DSCANSettingsBTRControl_Load);
            this.m_AdvancedSettingsGroupBox.ResumeLayout(false);
            this.m_AdvancedSettingsGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PossibleSettingsDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion
    }
}
