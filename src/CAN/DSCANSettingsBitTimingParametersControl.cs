/*
 * Provides a Windows Forms panel for editing CAN bit timing: clock frequency, sample count, and
 * two parallel sets of baud rate, prescaler, TSEG1, TSEG2 and SJW, one nominal and one for CAN FD.
 * InitData copies the values of a PmCANSettings into private fields, binds its
 * GetBestBitTimingParameters method, and fills the combo boxes and the two tables of candidate
 * timings. The event handlers then keep those fields in step with the user's choice of baud rate,
 * table row, typed advanced values or clock frequency. GetUserSelection writes the fields back.
 * Most helpers and handlers serve both sets and pick one by a bool fd flag or by comparing the
 * sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.CAN.Resources;
using torneTec.PlatformObjects.CAN.UIAutomation;
using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// The private fields hold the state that the user is editing. The controls only show that
    /// state, and every handler reads from and writes to the fields, so GetUserSelection needs
    /// nothing from the controls themselves.
    /// </summary>
    public class DSCANSettingsBitTimingParametersControl : UserControl
    {
        // Local private delegates.
        private delegate bool GetBestBitTimingParametersDelegate(int clockFrequency, int baudRate, CANSampleCount sampleCount, ref BitTimingParameters bestBitTimingParameters);
        /// <summary>
        /// Null until InitData binds it to the settings object's GetBestBitTimingParameters. Baud
        /// rate lists, clock changes and default row choice all call it, so InitData must run
        /// before any of those handlers fire.
        /// </summary>
        GetBestBitTimingParametersDelegate functionGetBestBitTimingParameters;

        // data
        private int clockFrequency;
        /// <summary>
        /// Clock frequency is shared by both sets. The clock handler accepts new values only from
        /// 1,000,000 to 1,000,000,000, as returned by ClockFrequincyFromString.
        /// </summary>
        private int baudrate;
        /// <summary>
        /// The nominal prescaler and segments. The FD fields below mirror them one for one, and
        /// every helper taking a bool fd reads and writes exactly one of the two groups.
        /// </summary>
        private int brp;
        private int tseg1;
        private int tseg2;
        private int sjw;
        private bool fdEnabled;
        /// <summary>
        /// The FD baud rate is never loaded from settings or written back to them. Like the nominal
        /// baudrate field, it is derived from the clock, the prescaler and the nominal bit time.
        /// </summary>
        private int fdBaudrate;
        private int fdBRP;
        private int fdTseg1;
        private int fdTseg2;
        private int fdSJW;
        /// <summary>
        /// Both sample counts start at CANSampleCount_1 until InitData overwrites them. The samples
        /// combo box writes only the nominal one.
        /// </summary>
        private CANSampleCount samples = CANSampleCount.CANSampleCount_1;
        private CANSampleCount fdSamples = CANSampleCount.CANSampleCount_1;

        // const
        private const int WmSetRedraw = 0x000B;

        // Components
        private System.ComponentModel.IContainer? components = null;
        private Label clockFrequencyLabel;
        private ComboBox clockFrequencyComboBox;
        private Label samplesLabel;
        private ComboBox samplesComboBox;
        private GroupBox baudrateGroupBox;
        private GroupBox baudrateAdvancedGroupBox;
        private TextBox baudrateAdvancedSjwTextBox;
        private TextBox baudrateAdvancedTseg2TextBox;
        private TextBox baudrateAdvancedTseg1TextBox;
        private TextBox baudrateAdvancedPrescalerTextBox;
        private Label baudrateAdvancedSjwLabel;
        private Label baudrateAdvancedTseg2Label;
        private Label baudrateAdvancedTseg1Label;
        private Label baudrateAdvancedPrescalerLabel;
        private CheckBox baudrateAdvancedCheckBox;
        private ComboBox baudrateComboBox;
        private GroupBox fdBaudrateGroupBox;
        private GroupBox fdBaudrateAdvancedGroupBox;
        private TextBox fdBaudrateAdvancedSjwTextBox;
        private TextBox fdBaudrateAdvancedTseg2TextBox;
        private TextBox fdBaudrateAdvancedTseg1TextBox;
        private TextBox fdBaudrateAdvancedPrescalerTextBox;
        private Label fdBaudrateAdvancedSjwLabel;
        private Label fdBaudrateAdvancedTseg2Label;
        private Label fdBaudrateAdvancedTseg1Label;
        private Label fdBaudrateAdvancedPrescalerLabel;
        private CheckBox fdBaudrateAdvancedCheckBox;
        private ComboBox fdBaudrateComboBox;
        private CheckBox fdBaudrateCheckBox;
        /// <summary>
        /// In both AutomationGrid tables each row's Tag carries the BitTimingParameters it shows.
        /// Selection and search work on that Tag, not on the cell text.
        /// </summary>
        private AutomationGrid baudrateDataGridView;
        private AutomationGrid fdBaudrateDataGridView;
        private DataGridViewTextBoxColumn fdBaudratePrescalerColumn;
        private DataGridViewTextBoxColumn fdBaudrateTseg1Column;
        private DataGridViewTextBoxColumn fdBaudrateTseg2Column;
        private DataGridViewTextBoxColumn fdBaudrateSjwColumn;
        private DataGridViewTextBoxColumn fdBaudrateSamplePointColumn;
        private DataGridViewTextBoxColumn baudrateSamplePointColumn;
        private DataGridViewTextBoxColumn baudrateSjwColumn;
        private DataGridViewTextBoxColumn baudrateTseg2Column;
        private DataGridViewTextBoxColumn baudrateTseg1Column;
        private DataGridViewTextBoxColumn baudratePrescalerColumn;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;

        // dll import
        [DllImport("user32.dll", EntryPoint = "SendMessageA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        #region Control
        /// <summary>
        /// Constructor.
        /// </summary>
        public DSCANSettingsBitTimingParametersControl()
        {
            // This call is required by the designer.
            InitializeComponent();

            // Perform autosize.
            baudrateGroupBox.SuspendLayout();
            ((ISupportInitialize)this.baudrateDataGridView).BeginInit();
            // Layout and grid initialization are suspended while the texts below change. Every
            // Suspend or BeginInit here has a matching Resume or EndInit at the end of the
            // constructor, so later sizing happens once.
            baudrateAdvancedGroupBox.SuspendLayout();
            fdBaudrateGroupBox.SuspendLayout();
            ((ISupportInitialize)this.fdBaudrateDataGridView).BeginInit();
            fdBaudrateAdvancedGroupBox.SuspendLayout();
            this.SuspendLayout();

            // remove context menus
            this.clockFrequencyComboBox.ContextMenuStrip = new ContextMenuStrip();
            // Each editable box gets an empty ContextMenuStrip, so right-clicking shows no menu. A
            // Paste from the standard edit menu would not go through the KeyDown and KeyPress
            // filters below.
            this.baudrateComboBox.ContextMenuStrip = new ContextMenuStrip();
            this.baudrateAdvancedSjwTextBox.ContextMenuStrip = new ContextMenuStrip();
            this.baudrateAdvancedTseg2TextBox.ContextMenuStrip = new ContextMenuStrip();
            this.baudrateAdvancedTseg1TextBox.ContextMenuStrip = new ContextMenuStrip();
            this.baudrateAdvancedPrescalerTextBox.ContextMenuStrip = new ContextMenuStrip();
            this.fdBaudrateComboBox.ContextMenuStrip = new ContextMenuStrip();
            this.fdBaudrateAdvancedSjwTextBox.ContextMenuStrip = new ContextMenuStrip();
            this.fdBaudrateAdvancedTseg2TextBox.ContextMenuStrip = new ContextMenuStrip();
            this.fdBaudrateAdvancedTseg1TextBox.ContextMenuStrip = new ContextMenuStrip();
            this.fdBaudrateAdvancedPrescalerTextBox.ContextMenuStrip = new ContextMenuStrip();

            // labels
            this.clockFrequencyLabel.Text = CanResources.CANSettingsBitTimingParametersControl_ClockFrequency;
            // The English designer texts are replaced by CanResources strings. Advanced field
            // labels get a trailing colon, but the grid column headers use the bare resource text.
            this.samplesLabel.Text = CanResources.CANSettingsBitTimingParametersControl_Samples;
            this.baudrateGroupBox.Text = CanResources.CANSettingsBitTimingParametersControl_Baudrate;
            this.baudrateAdvancedCheckBox.Text = CanResources.CANSettingsBitTimingParametersControl_Advanced;
            this.baudrateAdvancedPrescalerLabel.Text = CanResources.CANSettingsBitTimingParametersControl_Prescaler + ":";
            this.baudrateAdvancedTseg1Label.Text = CanResources.CANSettingsBitTimingParametersControl_TSEG1 + ":";
            this.baudrateAdvancedTseg2Label.Text = CanResources.CANSettingsBitTimingParametersControl_TSEG2 + ":";
            this.baudrateAdvancedSjwLabel.Text = CanResources.CANSettingsBitTimingParametersControl_SJW + ":";
            this.baudratePrescalerColumn.HeaderText = CanResources.CANSettingsBitTimingParametersControl_Prescaler;
            this.baudrateTseg1Column.HeaderText = CanResources.CANSettingsBitTimingParametersControl_TSEG1;
            this.baudrateTseg2Column.HeaderText = CanResources.CANSettingsBitTimingParametersControl_TSEG2;
            this.baudrateSjwColumn.HeaderText = CanResources.CANSettingsBitTimingParametersControl_SJW;
            this.baudrateSamplePointColumn.HeaderText = CanResources.CANSettingsBitTimingParametersControl_SamplePoint;
            this.fdBaudrateCheckBox.Text = CanResources.CANSettingsBitTimingParametersControl_FdBaudrate;
            this.fdBaudrateAdvancedCheckBox.Text = CanResources.CANSettingsBitTimingParametersControl_Advanced;
            this.fdBaudrateAdvancedPrescalerLabel.Text = CanResources.CANSettingsBitTimingParametersControl_Prescaler + ":";
            this.fdBaudrateAdvancedTseg1Label.Text = CanResources.CANSettingsBitTimingParametersControl_TSEG1 + ":";
            this.fdBaudrateAdvancedTseg2Label.Text = CanResources.CANSettingsBitTimingParametersControl_TSEG2 + ":";
            this.fdBaudrateAdvancedSjwLabel.Text = CanResources.CANSettingsBitTimingParametersControl_SJW + ":";
            this.fdBaudratePrescalerColumn.HeaderText = CanResources.CANSettingsBitTimingParametersControl_Prescaler;
            this.fdBaudrateTseg1Column.HeaderText = CanResources.CANSettingsBitTimingParametersControl_TSEG1;
            this.fdBaudrateTseg2Column.HeaderText = CanResources.CANSettingsBitTimingParametersControl_TSEG2;
            this.fdBaudrateSjwColumn.HeaderText = CanResources.CANSettingsBitTimingParametersControl_SJW;
            this.fdBaudrateSamplePointColumn.HeaderText = CanResources.CANSettingsBitTimingParametersControl_SamplePoint;

            // autosize
            this.baudrateGroupBox.ResumeLayout(false);
            ((ISupportInitialize)this.baudrateDataGridView).EndInit();
            // The grids' EndInit comes after their group boxes resume. The group boxes that
            // contain text boxes and checkboxes also get an explicit PerformLayout, so AutoSize
            // labels take their new resource text width.
            this.baudrateAdvancedGroupBox.ResumeLayout(false);
            this.baudrateAdvancedGroupBox.PerformLayout();
            this.fdBaudrateGroupBox.ResumeLayout(false);
            this.fdBaudrateGroupBox.PerformLayout();
            ((ISupportInitialize)this.fdBaudrateDataGridView).EndInit();
            this.fdBaudrateAdvancedGroupBox.ResumeLayout(false);
            this.fdBaudrateAdvancedGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer components container is disposed here. The child controls added to
            // Controls are disposed by the base UserControl.Dispose call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.clockFrequencyLabel = new System.Windows.Forms.Label();
            this.clockFrequencyComboBox = new System.Windows.Forms.ComboBox();
            this.samplesLabel = new System.Windows.Forms.Label();
            this.samplesComboBox = new System.Windows.Forms.ComboBox();
            this.baudrateGroupBox = new System.Windows.Forms.GroupBox();
            this.baudrateAdvancedGroupBox = new System.Windows.Forms.GroupBox();
            this.baudrateAdvancedSjwTextBox = new System.Windows.Forms.TextBox();
            this.baudrateAdvancedTseg2TextBox = new System.Windows.Forms.TextBox();
            this.baudrateAdvancedTseg1TextBox = new System.Windows.Forms.TextBox();
            this.baudrateAdvancedPrescalerTextBox = new System.Windows.Forms.TextBox();
            this.baudrateAdvancedSjwLabel = new System.Windows.Forms.Label();
            this.baudrateAdvancedTseg2Label = new System.Windows.Forms.Label();
            this.baudrateAdvancedTseg1Label = new System.Windows.Forms.Label();
            this.baudrateAdvancedPrescalerLabel = new System.Windows.Forms.Label();
            this.baudrateAdvancedCheckBox = new System.Windows.Forms.CheckBox();
            this.baudrateComboBox = new System.Windows.Forms.ComboBox();
            this.fdBaudrateGroupBox = new System.Windows.Forms.GroupBox();
            this.fdBaudrateCheckBox = new System.Windows.Forms.CheckBox();
            this.fdBaudrateAdvancedGroupBox = new System.Windows.Forms.GroupBox();
            this.fdBaudrateAdvancedSjwTextBox = new System.Windows.Forms.TextBox();
            this.fdBaudrateAdvancedTseg2TextBox = new System.Windows.Forms.TextBox();
            this.fdBaudrateAdvancedTseg1TextBox = new System.Windows.Forms.TextBox();
            this.fdBaudrateAdvancedPrescalerTextBox = new System.Windows.Forms.TextBox();
            this.fdBaudrateAdvancedSjwLabel = new System.Windows.Forms.Label();
            this.fdBaudrateAdvancedTseg2Label = new System.Windows.Forms.Label();
            this.fdBaudrateAdvancedTseg1Label = new System.Windows.Forms.Label();
            this.fdBaudrateAdvancedPrescalerLabel = new System.Windows.Forms.Label();
            this.fdBaudrateAdvancedCheckBox = new System.Windows.Forms.CheckBox();
            this.fdBaudrateComboBox = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.baudrateDataGridView = new torneTec.PlatformObjects.CAN.UIAutomation.AutomationGrid();
            this.baudratePrescalerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.baudrateTseg1Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.baudrateTseg2Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.baudrateSjwColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.baudrateSamplePointColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fdBaudrateDataGridView = new torneTec.PlatformObjects.CAN.UIAutomation.AutomationGrid();
            this.fdBaudratePrescalerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fdBaudrateTseg1Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fdBaudrateTseg2Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fdBaudrateSjwColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fdBaudrateSamplePointColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.baudrateGroupBox.SuspendLayout();
            this.baudrateAdvancedGroupBox.SuspendLayout();
            this.fdBaudrateGroupBox.SuspendLayout();
            this.fdBaudrateAdvancedGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.baudrateDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fdBaudrateDataGridView)).BeginInit();
            this.SuspendLayout();
            //
            // clockFrequencyLabel
            //
            this.clockFrequencyLabel.AutoSize = true;
            this.clockFrequencyLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clockFrequencyLabel.Location = new System.Drawing.Point(3, 0);
            this.clockFrequencyLabel.Name = "clockFrequencyLabel";
            this.clockFrequencyLabel.Size = new System.Drawing.Size(141, 16);
            this.clockFrequencyLabel.TabIndex = 0;
            this.clockFrequencyLabel.Text = "Clock frequency:";
            //
            // clockFrequencyComboBox
            //
            this.clockFrequencyComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clockFrequencyComboBox.FormattingEnabled = true;
            this.clockFrequencyComboBox.Location = new System.Drawing.Point(3, 19);
            this.clockFrequencyComboBox.Name = "clockFrequencyComboBox";
            this.clockFrequencyComboBox.Size = new System.Drawing.Size(141, 21);
            this.clockFrequencyComboBox.TabIndex = 1;
            this.clockFrequencyComboBox.SelectedIndexChanged += new System.EventHandler(this.ClockFrequencyComboBox_SelectedIndexChanged);
            this.clockFrequencyComboBox.Enter += new System.EventHandler(this.ClockFrequencyComboBox_Enter);
            this.clockFrequencyComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClockFrequencyComboBoxAdvancedPrpTsegSjwTextBox_KeyDown);
            this.clockFrequencyComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ClockFrequencyComboBox_KeyPress);
            this.clockFrequencyComboBox.Leave += new System.EventHandler(this.ClockFrequencyComboBox_Leave);
            //
            // samplesLabel
            //
            this.samplesLabel.AutoSize = true;
            this.samplesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.samplesLabel.Location = new System.Drawing.Point(150, 0);
            this.samplesLabel.Name = "samplesLabel";
            this.samplesLabel.Size = new System.Drawing.Size(141, 16);
            this.samplesLabel.TabIndex = 2;
            this.samplesLabel.Text = "Samples:";
            //
            // samplesComboBox
            //
            this.samplesComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.samplesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.samplesComboBox.FormattingEnabled = true;
            this.samplesComboBox.Location = new System.Drawing.Point(150, 19);
            this.samplesComboBox.Name = "samplesComboBox";
            this.samplesComboBox.Size = new System.Drawing.Size(141, 21);
            this.samplesComboBox.TabIndex = 2;
            this.samplesComboBox.SelectedIndexChanged += new System.EventHandler(this.SamplesComboBox_SelectedIndexChanged);
            //
            // baudrateGroupBox
            //
            this.baudrateGroupBox.Controls.Add(this.baudrateDataGridView);
            this.baudrateGroupBox.Controls.Add(this.baudrateAdvancedGroupBox);
            this.baudrateGroupBox.Controls.Add(this.baudrateComboBox);
            this.baudrateGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.baudrateGroupBox.Location = new System.Drawing.Point(3, 52);
            this.baudrateGroupBox.MinimumSize = new System.Drawing.Size(581, 248);
            this.baudrateGroupBox.Name = "baudrateGroupBox";
            this.baudrateGroupBox.Size = new System.Drawing.Size(606, 286);
            this.baudrateGroupBox.TabIndex = 3;
            this.baudrateGroupBox.TabStop = false;
            this.baudrateGroupBox.Text = " Baudrate ";
            //
            // baudrateAdvancedGroupBox
            //
            this.baudrateAdvancedGroupBox.Controls.Add(this.baudrateAdvancedSjwTextBox);
            this.baudrateAdvancedGroupBox.Controls.Add(this.baudrateAdvancedTseg2TextBox);
            this.baudrateAdvancedGroupBox.Controls.Add(this.baudrateAdvancedTseg1TextBox);
            this.baudrateAdvancedGroupBox.Controls.Add(this.baudrateAdvancedPrescalerTextBox);
            this.baudrateAdvancedGroupBox.Controls.Add(this.baudrateAdvancedSjwLabel);
            this.baudrateAdvancedGroupBox.Controls.Add(this.baudrateAdvancedTseg2Label);
            this.baudrateAdvancedGroupBox.Controls.Add(this.baudrateAdvancedTseg1Label);
            this.baudrateAdvancedGroupBox.Controls.Add(this.baudrateAdvancedPrescalerLabel);
            this.baudrateAdvancedGroupBox.Controls.Add(this.baudrateAdvancedCheckBox);
            this.baudrateAdvancedGroupBox.Location = new System.Drawing.Point(7, 48);
            this.baudrateAdvancedGroupBox.Name = "baudrateAdvancedGroupBox";
            this.baudrateAdvancedGroupBox.Size = new System.Drawing.Size(125, 126);
            this.baudrateAdvancedGroupBox.TabIndex = 3;
            this.baudrateAdvancedGroupBox.TabStop = false;
            this.baudrateAdvancedGroupBox.Text = " ";
            //
            // baudrateAdvancedSjwTextBox
            //
            this.baudrateAdvancedSjwTextBox.Location = new System.Drawing.Point(66, 97);
            this.baudrateAdvancedSjwTextBox.Name = "baudrateAdvancedSjwTextBox";
            this.baudrateAdvancedSjwTextBox.Size = new System.Drawing.Size(50, 20);
            this.baudrateAdvancedSjwTextBox.TabIndex = 5;
            this.baudrateAdvancedSjwTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClockFrequencyComboBoxAdvancedPrpTsegSjwTextBox_KeyDown);
            this.baudrateAdvancedSjwTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.baudrateAdvancedSjwTextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            //
            // baudrateAdvancedTseg2TextBox
            //
            this.baudrateAdvancedTseg2TextBox.Location = new System.Drawing.Point(66, 71);
            this.baudrateAdvancedTseg2TextBox.Name = "baudrateAdvancedTseg2TextBox";
            this.baudrateAdvancedTseg2TextBox.Size = new System.Drawing.Size(50, 20);
            this.baudrateAdvancedTseg2TextBox.TabIndex = 4;
            this.baudrateAdvancedTseg2TextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClockFrequencyComboBoxAdvancedPrpTsegSjwTextBox_KeyDown);
            this.baudrateAdvancedTseg2TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.baudrateAdvancedTseg2TextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            //
            // baudrateAdvancedTseg1TextBox
            //
            this.baudrateAdvancedTseg1TextBox.Location = new System.Drawing.Point(66, 45);
            this.baudrateAdvancedTseg1TextBox.Name = "baudrateAdvancedTseg1TextBox";
            this.baudrateAdvancedTseg1TextBox.Size = new System.Drawing.Size(50, 20);
            this.baudrateAdvancedTseg1TextBox.TabIndex = 3;
            this.baudrateAdvancedTseg1TextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClockFrequencyComboBoxAdvancedPrpTsegSjwTextBox_KeyDown);
            this.baudrateAdvancedTseg1TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.baudrateAdvancedTseg1TextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            //
            // baudrateAdvancedPrescalerTextBox
            //
            this.baudrateAdvancedPrescalerTextBox.Location = new System.Drawing.Point(66, 19);
            this.baudrateAdvancedPrescalerTextBox.Name = "baudrateAdvancedPrescalerTextBox";
            this.baudrateAdvancedPrescalerTextBox.Size = new System.Drawing.Size(50, 20);
            this.baudrateAdvancedPrescalerTextBox.TabIndex = 2;
            this.baudrateAdvancedPrescalerTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClockFrequencyComboBoxAdvancedPrpTsegSjwTextBox_KeyDown);
            this.baudrateAdvancedPrescalerTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.baudrateAdvancedPrescalerTextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            //
            // baudrateAdvancedSjwLabel
            //
            this.baudrateAdvancedSjwLabel.AutoSize = true;
            this.baudrateAdvancedSjwLabel.Location = new System.Drawing.Point(6, 100);
            this.baudrateAdvancedSjwLabel.Name = "baudrateAdvancedSjwLabel";
            this.baudrateAdvancedSjwLabel.Size = new System.Drawing.Size(33, 13);
            this.baudrateAdvancedSjwLabel.TabIndex = 1;
            this.baudrateAdvancedSjwLabel.Text = "SJW:";
            //
            // baudrateAdvancedTseg2Label
            //
            this.baudrateAdvancedTseg2Label.AutoSize = true;
            this.baudrateAdvancedTseg2Label.Location = new System.Drawing.Point(6, 74);
            this.baudrateAdvancedTseg2Label.Name = "baudrateAdvancedTseg2Label";
            this.baudrateAdvancedTseg2Label.Size = new System.Drawing.Size(45, 13);
            this.baudrateAdvancedTseg2Label.TabIndex = 1;
            this.baudrateAdvancedTseg2Label.Text = "TSEG2:";
            //
            // baudrateAdvancedTseg1Label
            //
            this.baudrateAdvancedTseg1Label.AutoSize = true;
            this.baudrateAdvancedTseg1Label.Location = new System.Drawing.Point(6, 48);
            this.baudrateAdvancedTseg1Label.Name = "baudrateAdvancedTseg1Label";
            this.baudrateAdvancedTseg1Label.Size = new System.Drawing.Size(45, 13);
            this.baudrateAdvancedTseg1Label.TabIndex = 1;
            this.baudrateAdvancedTseg1Label.Text = "TSEG1:";
            //
            // baudrateAdvancedPrescalerLabel
            //
            this.baudrateAdvancedPrescalerLabel.AutoSize = true;
            this.baudrateAdvancedPrescalerLabel.Location = new System.Drawing.Point(6, 22);
            this.baudrateAdvancedPrescalerLabel.Name = "baudrateAdvancedPrescalerLabel";
            this.baudrateAdvancedPrescalerLabel.Size = new System.Drawing.Size(54, 13);
            this.baudrateAdvancedPrescalerLabel.TabIndex = 1;
            this.baudrateAdvancedPrescalerLabel.Text = "Prescaler:";
            //
            // baudrateAdvancedCheckBox
            //
            this.baudrateAdvancedCheckBox.AutoSize = true;
            this.baudrateAdvancedCheckBox.Location = new System.Drawing.Point(12, -1);
            this.baudrateAdvancedCheckBox.Name = "baudrateAdvancedCheckBox";
            this.baudrateAdvancedCheckBox.Size = new System.Drawing.Size(75, 17);
            this.baudrateAdvancedCheckBox.TabIndex = 1;
            this.baudrateAdvancedCheckBox.Text = "Advanced";
            this.baudrateAdvancedCheckBox.UseVisualStyleBackColor = true;
            this.baudrateAdvancedCheckBox.CheckedChanged += new System.EventHandler(this.BaudrateAdvancedCheckBox_CheckedChanged);
            //
            // baudrateComboBox
            //
            this.baudrateComboBox.FormattingEnabled = true;
            this.baudrateComboBox.Location = new System.Drawing.Point(7, 20);
            this.baudrateComboBox.Name = "baudrateComboBox";
            this.baudrateComboBox.Size = new System.Drawing.Size(125, 21);
            this.baudrateComboBox.TabIndex = 1;
            this.baudrateComboBox.SelectedIndexChanged += new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);
            this.baudrateComboBox.Enter += new System.EventHandler(this.BaudrateComboBox_Enter);
            this.baudrateComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClockBaudrateFdBaudrateComboBox_KeyDown);
            this.baudrateComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.BaudrateComboBox_KeyPress);
            this.baudrateComboBox.Leave += new System.EventHandler(this.BaudrateComboBox_Leave);
            //
            // fdBaudrateGroupBox
            //
            this.fdBaudrateGroupBox.Controls.Add(this.fdBaudrateDataGridView);
            this.fdBaudrateGroupBox.Controls.Add(this.fdBaudrateCheckBox);
            this.fdBaudrateGroupBox.Controls.Add(this.fdBaudrateAdvancedGroupBox);
            this.fdBaudrateGroupBox.Controls.Add(this.fdBaudrateComboBox);
            this.fdBaudrateGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fdBaudrateGroupBox.Location = new System.Drawing.Point(3, 344);
            this.fdBaudrateGroupBox.MinimumSize = new System.Drawing.Size(581, 248);
            this.fdBaudrateGroupBox.Name = "fdBaudrateGroupBox";
            this.fdBaudrateGroupBox.Size = new System.Drawing.Size(606, 286);
            this.fdBaudrateGroupBox.TabIndex = 4;
            this.fdBaudrateGroupBox.TabStop = false;
            this.fdBaudrateGroupBox.Text = " ";
            //
            // fdBaudrateCheckBox
            //
            this.fdBaudrateCheckBox.AutoSize = true;
            this.fdBaudrateCheckBox.Location = new System.Drawing.Point(13, 0);
            this.fdBaudrateCheckBox.Name = "fdBaudrateCheckBox";
            this.fdBaudrateCheckBox.Size = new System.Drawing.Size(86, 17);
            this.fdBaudrateCheckBox.TabIndex = 1;
            this.fdBaudrateCheckBox.Text = "FD Baudrate";
            this.fdBaudrateCheckBox.UseVisualStyleBackColor = true;
            this.fdBaudrateCheckBox.CheckedChanged += new System.EventHandler(this.FdBaudrateCheckBox_CheckedChanged);
            //
            // fdBaudrateAdvancedGroupBox
            //
            this.fdBaudrateAdvancedGroupBox.Controls.Add(this.fdBaudrateAdvancedSjwTextBox);
            this.fdBaudrateAdvancedGroupBox.Controls.Add(this.fdBaudrateAdvancedTseg2TextBox);
            this.fdBaudrateAdvancedGroupBox.Controls.Add(this.fdBaudrateAdvancedTseg1TextBox);
            this.fdBaudrateAdvancedGroupBox.Controls.Add(this.fdBaudrateAdvancedPrescalerTextBox);
            this.fdBaudrateAdvancedGroupBox.Controls.Add(this.fdBaudrateAdvancedSjwLabel);
            this.fdBaudrateAdvancedGroupBox.Controls.Add(this.fdBaudrateAdvancedTseg2Label);
            this.fdBaudrateAdvancedGroupBox.Controls.Add(this.fdBaudrateAdvancedTseg1Label);
            this.fdBaudrateAdvancedGroupBox.Controls.Add(this.fdBaudrateAdvancedPrescalerLabel);
            this.fdBaudrateAdvancedGroupBox.Controls.Add(this.fdBaudrateAdvancedCheckBox);
            this.fdBaudrateAdvancedGroupBox.Location = new System.Drawing.Point(7, 48);
            this.fdBaudrateAdvancedGroupBox.Name = "fdBaudrateAdvancedGroupBox";
            this.fdBaudrateAdvancedGroupBox.Size = new System.Drawing.Size(125, 126);
            this.fdBaudrateAdvancedGroupBox.TabIndex = 4;
            this.fdBaudrateAdvancedGroupBox.TabStop = false;
            this.fdBaudrateAdvancedGroupBox.Text = " ";
            //
            // fdBaudrateAdvancedSjwTextBox
            //
            this.fdBaudrateAdvancedSjwTextBox.Location = new System.Drawing.Point(66, 97);
            this.fdBaudrateAdvancedSjwTextBox.Name = "fdBaudrateAdvancedSjwTextBox";
            this.fdBaudrateAdvancedSjwTextBox.Size = new System.Drawing.Size(50, 20);
            this.fdBaudrateAdvancedSjwTextBox.TabIndex = 5;
            this.fdBaudrateAdvancedSjwTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClockFrequencyComboBoxAdvancedPrpTsegSjwTextBox_KeyDown);
            this.fdBaudrateAdvancedSjwTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.fdBaudrateAdvancedSjwTextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            //
            // fdBaudrateAdvancedTseg2TextBox
            //
            this.fdBaudrateAdvancedTseg2TextBox.Location = new System.Drawing.Point(66, 71);
            this.fdBaudrateAdvancedTseg2TextBox.Name = "fdBaudrateAdvancedTseg2TextBox";
            this.fdBaudrateAdvancedTseg2TextBox.Size = new System.Drawing.Size(50, 20);
            this.fdBaudrateAdvancedTseg2TextBox.TabIndex = 4;
            this.fdBaudrateAdvancedTseg2TextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClockFrequencyComboBoxAdvancedPrpTsegSjwTextBox_KeyDown);
            this.fdBaudrateAdvancedTseg2TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.fdBaudrateAdvancedTseg2TextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            //
            // fdBaudrateAdvancedTseg1TextBox
            //
            this.fdBaudrateAdvancedTseg1TextBox.Location = new System.Drawing.Point(66, 45);
            this.fdBaudrateAdvancedTseg1TextBox.Name = "fdBaudrateAdvancedTseg1TextBox";
            this.fdBaudrateAdvancedTseg1TextBox.Size = new System.Drawing.Size(50, 20);
            this.fdBaudrateAdvancedTseg1TextBox.TabIndex = 3;
            this.fdBaudrateAdvancedTseg1TextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClockFrequencyComboBoxAdvancedPrpTsegSjwTextBox_KeyDown);
            this.fdBaudrateAdvancedTseg1TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.fdBaudrateAdvancedTseg1TextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            //
            // fdBaudrateAdvancedPrescalerTextBox
            //
            this.fdBaudrateAdvancedPrescalerTextBox.Location = new System.Drawing.Point(66, 19);
            this.fdBaudrateAdvancedPrescalerTextBox.Name = "fdBaudrateAdvancedPrescalerTextBox";
            this.fdBaudrateAdvancedPrescalerTextBox.Size = new System.Drawing.Size(50, 20);
            this.fdBaudrateAdvancedPrescalerTextBox.TabIndex = 2;
            this.fdBaudrateAdvancedPrescalerTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClockFrequencyComboBoxAdvancedPrpTsegSjwTextBox_KeyDown);
            this.fdBaudrateAdvancedPrescalerTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.fdBaudrateAdvancedPrescalerTextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            //
            // fdBaudrateAdvancedSjwLabel
            //
            this.fdBaudrateAdvancedSjwLabel.AutoSize = true;
            this.fdBaudrateAdvancedSjwLabel.Location = new System.Drawing.Point(6, 100);
            this.fdBaudrateAdvancedSjwLabel.Name = "fdBaudrateAdvancedSjwLabel";
            this.fdBaudrateAdvancedSjwLabel.Size = new System.Drawing.Size(33, 13);
            this.fdBaudrateAdvancedSjwLabel.TabIndex = 1;
            this.fdBaudrateAdvancedSjwLabel.Text = "SJW:";
            //
            // fdBaudrateAdvancedTseg2Label
            //
            this.fdBaudrateAdvancedTseg2Label.AutoSize = true;
            this.fdBaudrateAdvancedTseg2Label.Location = new System.Drawing.Point(6, 74);
            this.fdBaudrateAdvancedTseg2Label.Name = "fdBaudrateAdvancedTseg2Label";
            this.fdBaudrateAdvancedTseg2Label.Size = new System.Drawing.Size(45, 13);
            this.fdBaudrateAdvancedTseg2Label.TabIndex = 1;
            this.fdBaudrateAdvancedTseg2Label.Text = "TSEG2:";
            //
            // fdBaudrateAdvancedTseg1Label
            //
            this.fdBaudrateAdvancedTseg1Label.AutoSize = true;
            this.fdBaudrateAdvancedTseg1Label.Location = new System.Drawing.Point(6, 48);
            this.fdBaudrateAdvancedTseg1Label.Name = "fdBaudrateAdvancedTseg1Label";
            this.fdBaudrateAdvancedTseg1Label.Size = new System.Drawing.Size(45, 13);
            this.fdBaudrateAdvancedTseg1Label.TabIndex = 1;
            this.fdBaudrateAdvancedTseg1Label.Text = "TSEG1:";
            //
            // fdBaudrateAdvancedPrescalerLabel
            //
            this.fdBaudrateAdvancedPrescalerLabel.AutoSize = true;
            this.fdBaudrateAdvancedPrescalerLabel.Location = new System.Drawing.Point(6, 22);
            this.fdBaudrateAdvancedPrescalerLabel.Name = "fdBaudrateAdvancedPrescalerLabel";
            this.fdBaudrateAdvancedPrescalerLabel.Size = new System.Drawing.Size(54, 13);
            this.fdBaudrateAdvancedPrescalerLabel.TabIndex = 1;
            this.fdBaudrateAdvancedPrescalerLabel.Text = "Prescaler:";
            //
            // fdBaudrateAdvancedCheckBox
            //
            this.fdBaudrateAdvancedCheckBox.AutoSize = true;
            this.fdBaudrateAdvancedCheckBox.Location = new System.Drawing.Point(12, -1);
            this.fdBaudrateAdvancedCheckBox.Name = "fdBaudrateAdvancedCheckBox";
            this.fdBaudrateAdvancedCheckBox.Size = new System.Drawing.Size(75, 17);
            this.fdBaudrateAdvancedCheckBox.TabIndex = 1;
            this.fdBaudrateAdvancedCheckBox.Text = "Advanced";
            this.fdBaudrateAdvancedCheckBox.UseVisualStyleBackColor = true;
            this.fdBaudrateAdvancedCheckBox.CheckedChanged += new System.EventHandler(this.BaudrateAdvancedCheckBox_CheckedChanged);
            //
            // fdBaudrateComboBox
            //
            this.fdBaudrateComboBox.FormattingEnabled = true;
            this.fdBaudrateComboBox.Location = new System.Drawing.Point(7, 20);
            this.fdBaudrateComboBox.Name = "fdBaudrateComboBox";
            this.fdBaudrateComboBox.Size = new System.Drawing.Size(125, 21);
            this.fdBaudrateComboBox.TabIndex = 2;
            this.fdBaudrateComboBox.SelectedIndexChanged += new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);
            this.fdBaudrateComboBox.Enter += new System.EventHandler(this.BaudrateComboBox_Enter);
            this.fdBaudrateComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClockBaudrateFdBaudrateComboBox_KeyDown);
            this.fdBaudrateComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.BaudrateComboBox_KeyPress);
            this.fdBaudrateComboBox.Leave += new System.EventHandler(this.BaudrateComboBox_Leave);
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.baudrateGroupBox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.fdBaudrateGroupBox, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(612, 633);
            this.tableLayoutPanel1.TabIndex = 5;
            //
            // tableLayoutPanel2
            //
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 24.33148F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 24.3315F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 51.33702F));
            this.tableLayoutPanel2.Controls.Add(this.clockFrequencyComboBox, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.clockFrequencyLabel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.samplesComboBox, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.samplesLabel, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 37.5F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 62.5F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(606, 43);
            this.tableLayoutPanel2.TabIndex = 5;
            //
            // baudrateDataGridView
            //
            this.baudrateDataGridView.AllowUserToAddRows = false;
            this.baudrateDataGridView.AllowUserToDeleteRows = false;
            this.baudrateDataGridView.AllowUserToResizeRows = false;
            this.baudrateDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.baudrateDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.baudrateDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.baudratePrescalerColumn,
            this.baudrateTseg1Column,
            this.baudrateTseg2Column,
            this.baudrateSjwColumn,
            this.baudrateSamplePointColumn});
            this.baudrateDataGridView.Location = new System.Drawing.Point(138, 19);
            this.baudrateDataGridView.MultiSelect = false;
            this.baudrateDataGridView.Name = "baudrateDataGridView";
            this.baudrateDataGridView.ReadOnly = true;
            this.baudrateDataGridView.RowHeadersVisible = false;
            this.baudrateDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.baudrateDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.baudrateDataGridView.ShowCellToolTips = false;
            this.baudrateDataGridView.Size = new System.Drawing.Size(461, 261);
            this.baudrateDataGridView.StandardTab = true;
            this.baudrateDataGridView.TabIndex = 2;
            this.baudrateDataGridView.SelectionChanged += new System.EventHandler(this.BaudrateDataGridView_SelectionChanged);
            //
            // baudratePrescalerColumn
            //
            this.baudratePrescalerColumn.HeaderText = "Prescaler";
            this.baudratePrescalerColumn.Name = "baudratePrescalerColumn";
            this.baudratePrescalerColumn.ReadOnly = true;
            this.baudratePrescalerColumn.Width = 76;
            //
            // baudrateTseg1Column
            //
            this.baudrateTseg1Column.HeaderText = "TSEG1";
            this.baudrateTseg1Column.Name = "baudrateTseg1Column";
            this.baudrateTseg1Column.ReadOnly = true;
            this.baudrateTseg1Column.Width = 67;
            //
            // baudrateTseg2Column
            //
            this.baudrateTseg2Column.HeaderText = "TSEG2";
            this.baudrateTseg2Column.Name = "baudrateTseg2Column";
            this.baudrateTseg2Column.ReadOnly = true;
            this.baudrateTseg2Column.Width = 67;
            //
            // baudrateSjwColumn
            //
            this.baudrateSjwColumn.HeaderText = "SJW";
            this.baudrateSjwColumn.Name = "baudrateSjwColumn";
            this.baudrateSjwColumn.ReadOnly = true;
            this.baudrateSjwColumn.Width = 55;
            //
            // baudrateSamplePointColumn
            //
            this.baudrateSamplePointColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.baudrateSamplePointColumn.HeaderText = "Sample Point";
            this.baudrateSamplePointColumn.Name = "baudrateSamplePointColumn";
            this.baudrateSamplePointColumn.ReadOnly = true;
            //
            // fdBaudrateDataGridView
            //
            this.fdBaudrateDataGridView.AllowUserToAddRows = false;
            this.fdBaudrateDataGridView.AllowUserToDeleteRows = false;
            this.fdBaudrateDataGridView.AllowUserToResizeRows = false;
            this.fdBaudrateDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fdBaudrateDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.fdBaudrateDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.fdBaudratePrescalerColumn,
            this.fdBaudrateTseg1Column,
            this.fdBaudrateTseg2Column,
            this.fdBaudrateSjwColumn,
            this.fdBaudrateSamplePointColumn});
            this.fdBaudrateDataGridView.Location = new System.Drawing.Point(138, 19);
            this.fdBaudrateDataGridView.MultiSelect = false;
            this.fdBaudrateDataGridView.Name = "fdBaudrateDataGridView";
            this.fdBaudrateDataGridView.ReadOnly = true;
            this.fdBaudrateDataGridView.RowHeadersVisible = false;
            this.fdBaudrateDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.fdBaudrateDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.fdBaudrateDataGridView.ShowCellToolTips = false;
            this.fdBaudrateDataGridView.Size = new System.Drawing.Size(461, 260);
            this.fdBaudrateDataGridView.StandardTab = true;
            this.fdBaudrateDataGridView.TabIndex = 3;
            this.fdBaudrateDataGridView.SelectionChanged += new System.EventHandler(this.BaudrateDataGridView_SelectionChanged);
            //
            // fdBaudratePrescalerColumn
            //
            this.fdBaudratePrescalerColumn.HeaderText = "Prescaler";
            this.fdBaudratePrescalerColumn.Name = "fdBaudratePrescalerColumn";
            this.fdBaudratePrescalerColumn.ReadOnly = true;
            this.fdBaudratePrescalerColumn.Width = 76;
            //
            // fdBaudrateTseg1Column
            //
            this.fdBaudrateTseg1Column.HeaderText = "TSEG1";
            this.fdBaudrateTseg1Column.Name = "fdBaudrateTseg1Column";
            this.fdBaudrateTseg1Column.ReadOnly = true;
            this.fdBaudrateTseg1Column.Width = 67;
            //
            // fdBaudrateTseg2Column
            //
            this.fdBaudrateTseg2Column.HeaderText = "TSEG2";
            this.fdBaudrateTseg2Column.Name = "fdBaudrateTseg2Column";
            this.fdBaudrateTseg2Column.ReadOnly = true;
            this.fdBaudrateTseg2Column.Width = 67;
            //
            // fdBaudrateSjwColumn
            //
            this.fdBaudrateSjwColumn.HeaderText = "SJW";
            this.fdBaudrateSjwColumn.Name = "fdBaudrateSjwColumn";
            this.fdBaudrateSjwColumn.ReadOnly = true;
            this.fdBaudrateSjwColumn.Width = 55;
            //
            // fdBaudrateSamplePointColumn
            //
            this.fdBaudrateSamplePointColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.fdBaudrateSamplePointColumn.HeaderText = "Sample Point";
            this.fdBaudrateSamplePointColumn.Name = "fdBaudrateSamplePointColumn";
            this.fdBaudrateSamplePointColumn.ReadOnly = true;
            //
            // DSCANSettingsBitTimingParametersControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(612, 633);
            this.Name = "DSCANSettingsBitTimingParametersControl";
            this.Size = new System.Drawing.Size(612, 633);
            this.baudrateGroupBox.ResumeLayout(false);
            this.baudrateAdvancedGroupBox.ResumeLayout(false);
            this.baudrateAdvancedGroupBox.PerformLayout();
            this.fdBaudrateGroupBox.ResumeLayout(false);
            this.fdBaudrateGroupBox.PerformLayout();
            this.fdBaudrateAdvancedGroupBox.ResumeLayout(false);
            this.fdBaudrateAdvancedGroupBox.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.baudrateDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fdBaudrateDataGridView)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Initializes the bit timing parameters configuration.
        /// </summary>
        /// <param name="canSettings">CAN settings to use for bit timing parameters configuration.</param>
        public void InitData(PmCANSettings canSettings)
        {
            // get internal copies
            this.functionGetBestBitTimingParameters = new GetBestBitTimingParametersDelegate(canSettings.GetBestBitTimingParameters);
            // From here on the control works only on these copies. canSettings itself is reached
            // again only through the bound delegate and through GetUserSelection.
            this.clockFrequency = canSettings.ClockFrequency;
            this.samples = canSettings.Samples;
            this.brp = canSettings.Prescaler;
            this.tseg1 = canSettings.BitTimeSegment1;
            this.tseg2 = canSettings.BitTimeSegment2;
            this.sjw = canSettings.SynchronizationJumpWidth;
            this.fdEnabled = canSettings.FdEnabled;
            this.fdSamples = canSettings.FdSamples;
            this.fdBRP = canSettings.FdPrescaler;
            this.fdTseg1 = canSettings.FdBitTimeSegment1;
            this.fdTseg2 = canSettings.FdBitTimeSegment2;
            this.fdSJW = canSettings.FdSynchronizationJumpWidth;

            // calculate baudrates
            this.baudrate = PmCANSettings.CalculateBaudrate(this.clockFrequency, this.brp, PmCANSettings.CalculateNominalBitTime(this.tseg1, this.tseg2));
            // Both baud rates are computed from the same clock frequency and each set's prescaler
            // and nominal bit time. Stored parameters that give a non-standard rate therefore show
            // that rate, not a predefined one.
            this.fdBaudrate = PmCANSettings.CalculateBaudrate(this.clockFrequency, this.fdBRP, PmCANSettings.CalculateNominalBitTime(this.fdTseg1, this.fdTseg2));

            // fill controls
            this.baudrateGroupBox.SuspendLayout();
            ((ISupportInitialize)this.baudrateDataGridView).BeginInit();
            // Layout is suspended again for the bulk fill. Each call has a matching resume at the
            // end of this method.
            this.baudrateAdvancedGroupBox.SuspendLayout();
            this.fdBaudrateGroupBox.SuspendLayout();
            ((ISupportInitialize)this.fdBaudrateDataGridView).BeginInit();
            this.fdBaudrateAdvancedGroupBox.SuspendLayout();
            this.SuspendLayout();

            // remove events handlers
            this.clockFrequencyComboBox.SelectedIndexChanged -= new System.EventHandler(this.ClockFrequencyComboBox_SelectedIndexChanged);
            // Every handler that would react to programmatic changes is detached while the combos,
            // tables and checkboxes are filled. Otherwise setting SelectedIndex, Text or Checked
            // would run the handlers, recompute timings and overwrite the fields just loaded.
            // KeyDown handlers stay attached because filling raises no key events.
            this.clockFrequencyComboBox.Enter -= new System.EventHandler(this.ClockFrequencyComboBox_Enter);
            this.clockFrequencyComboBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.ClockFrequencyComboBox_KeyPress);
            this.clockFrequencyComboBox.Leave -= new System.EventHandler(this.ClockFrequencyComboBox_Leave);
            this.baudrateComboBox.SelectedIndexChanged -= new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);
            this.baudrateComboBox.Enter -= new System.EventHandler(this.BaudrateComboBox_Enter);
            this.baudrateComboBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.BaudrateComboBox_KeyPress);
            this.baudrateComboBox.Leave -= new System.EventHandler(this.BaudrateComboBox_Leave);
            this.baudrateDataGridView.SelectionChanged -= new System.EventHandler(this.BaudrateDataGridView_SelectionChanged);
            this.baudrateAdvancedCheckBox.CheckedChanged -= new System.EventHandler(this.BaudrateAdvancedCheckBox_CheckedChanged);
            this.baudrateAdvancedPrescalerTextBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.baudrateAdvancedPrescalerTextBox.Leave -= new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.baudrateAdvancedTseg1TextBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.baudrateAdvancedTseg1TextBox.Leave -= new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.baudrateAdvancedTseg2TextBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.baudrateAdvancedTseg2TextBox.Leave -= new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.baudrateAdvancedSjwTextBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.baudrateAdvancedSjwTextBox.Leave -= new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.fdBaudrateCheckBox.CheckedChanged -= new System.EventHandler(this.FdBaudrateCheckBox_CheckedChanged);
            this.fdBaudrateComboBox.SelectedIndexChanged -= new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);
            this.fdBaudrateComboBox.Enter -= new System.EventHandler(this.BaudrateComboBox_Enter);
            this.fdBaudrateComboBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.BaudrateComboBox_KeyPress);
            this.fdBaudrateComboBox.Leave -= new System.EventHandler(this.BaudrateComboBox_Leave);
            this.fdBaudrateDataGridView.SelectionChanged -= new System.EventHandler(this.BaudrateDataGridView_SelectionChanged);
            this.fdBaudrateAdvancedCheckBox.CheckedChanged -= new System.EventHandler(this.BaudrateAdvancedCheckBox_CheckedChanged);
            this.fdBaudrateAdvancedPrescalerTextBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.fdBaudrateAdvancedPrescalerTextBox.Leave -= new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.fdBaudrateAdvancedTseg1TextBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.fdBaudrateAdvancedTseg1TextBox.Leave -= new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.fdBaudrateAdvancedTseg2TextBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.fdBaudrateAdvancedTseg2TextBox.Leave -= new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.fdBaudrateAdvancedSjwTextBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.fdBaudrateAdvancedSjwTextBox.Leave -= new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);


            // fill clock frequency combo box
            this.clockFrequencyComboBox.Items.Clear();
            // The clock list holds the predefined frequencies formatted by ClockFrequincyToString
            // with its second argument true. The Enter and Leave handlers later strip and re-add
            // the " MHz" suffix on this same text form.
            foreach (int frequency in PmCANSettings.GetPredefinedClockFrequincies())
            {
                this.clockFrequencyComboBox.Items.Add(PmCANSettings.ClockFrequincyToString(frequency, true));
            }
            var currentFrequency = PmCANSettings.ClockFrequincyToString(canSettings.ClockFrequency, true);
            // If the stored frequency is not one of the predefined entries, IndexOf gives -1 and
            // nothing is selected. Setting Text afterwards still shows the value, so a custom
            // clock appears in the editable box.
            this.clockFrequencyComboBox.SelectedIndex = this.clockFrequencyComboBox.Items.IndexOf(currentFrequency);
            this.clockFrequencyComboBox.Text = currentFrequency;

            // fill samples combo box
            this.samplesComboBox.Items.Clear();
            // Enum.GetValues is iterated as int, so the items are boxed integers. They are shown
            // as their numbers, and SelectedItem is matched through the (int) cast of the stored
            // sample count.
            foreach (int sampleCount in Enum.GetValues(typeof(CANSampleCount)))
            {
                this.samplesComboBox.Items.Add(sampleCount);
            }
            this.samplesComboBox.SelectedItem = (int)canSettings.Samples;

            // fill baudrate controls
            InitBaudrateControls(false);
            InitBaudrateControls(true);

            // fill fd controls
            fdBaudrateCheckBox.Checked = this.fdEnabled;
            this.UpdateFdBaudrateControlsView();

            // install event handler
            this.clockFrequencyComboBox.SelectedIndexChanged += new System.EventHandler(this.ClockFrequencyComboBox_SelectedIndexChanged);
            // All handlers removed above are re-attached, so user actions from here on go through
            // them. Adding a handler twice would make it run twice per event, so the remove and
            // add lists must stay paired.
            this.clockFrequencyComboBox.Enter += new System.EventHandler(this.ClockFrequencyComboBox_Enter);
            this.clockFrequencyComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ClockFrequencyComboBox_KeyPress);
            this.clockFrequencyComboBox.Leave += new System.EventHandler(this.ClockFrequencyComboBox_Leave);
            this.baudrateComboBox.SelectedIndexChanged += new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);
            this.baudrateComboBox.Enter += new System.EventHandler(this.BaudrateComboBox_Enter);
            this.baudrateComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.BaudrateComboBox_KeyPress);
            this.baudrateComboBox.Leave += new System.EventHandler(this.BaudrateComboBox_Leave);
            this.baudrateDataGridView.SelectionChanged += new System.EventHandler(this.BaudrateDataGridView_SelectionChanged);
            this.baudrateAdvancedCheckBox.CheckedChanged += new System.EventHandler(this.BaudrateAdvancedCheckBox_CheckedChanged);
            this.baudrateAdvancedPrescalerTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.baudrateAdvancedPrescalerTextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.baudrateAdvancedTseg1TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.baudrateAdvancedTseg1TextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.baudrateAdvancedTseg2TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.baudrateAdvancedTseg2TextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.baudrateAdvancedSjwTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.baudrateAdvancedSjwTextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.fdBaudrateCheckBox.CheckedChanged += new System.EventHandler(this.FdBaudrateCheckBox_CheckedChanged);
            this.fdBaudrateComboBox.SelectedIndexChanged += new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);
            this.fdBaudrateComboBox.Enter += new System.EventHandler(this.BaudrateComboBox_Enter);
            this.fdBaudrateComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.BaudrateComboBox_KeyPress);
            this.fdBaudrateComboBox.Leave += new System.EventHandler(this.BaudrateComboBox_Leave);
            this.fdBaudrateDataGridView.SelectionChanged += new System.EventHandler(this.BaudrateDataGridView_SelectionChanged);
            this.fdBaudrateAdvancedCheckBox.CheckedChanged += new System.EventHandler(this.BaudrateAdvancedCheckBox_CheckedChanged);
            this.fdBaudrateAdvancedPrescalerTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.fdBaudrateAdvancedPrescalerTextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.fdBaudrateAdvancedTseg1TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.fdBaudrateAdvancedTseg1TextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.fdBaudrateAdvancedTseg2TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.fdBaudrateAdvancedTseg2TextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);
            this.fdBaudrateAdvancedSjwTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AdvancedPrpTsegSjwTextBox_KeyPress);
            this.fdBaudrateAdvancedSjwTextBox.Leave += new System.EventHandler(this.AdvancedPrpTsegSjwTextBox_Leave);

            // grid selection
            this.baudrateDataGridView.Select();

            // finish autosize
            this.baudrateGroupBox.ResumeLayout(false);
            ((ISupportInitialize)this.baudrateDataGridView).EndInit();
            // Resumes the layout suspended before the fill, grids last in each pair as in the
            // constructor.
            this.baudrateAdvancedGroupBox.ResumeLayout(false);
            this.baudrateAdvancedGroupBox.PerformLayout();
            this.fdBaudrateGroupBox.ResumeLayout(false);
            this.fdBaudrateGroupBox.PerformLayout();
            ((ISupportInitialize)this.fdBaudrateDataGridView).EndInit();
            this.fdBaudrateAdvancedGroupBox.ResumeLayout(false);
            this.fdBaudrateAdvancedGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Returns the bit timing parameters that are configured by the user.
        /// </summary>
        /// <param name="canSettings">Current CAN Settings. Will be changed in configuraiton corresponding to the user selection.</param>
        public void GetUserSelection(ref PmCANSettings canSettings)
        {
            // The twelve property writes are bracketed by SkipBaudratePropertiesGuiUpdate true and
            // false. One PerformBaudratePropertiesGuiUpdate call follows instead of a separate
            // update per property. The baud rate fields are not written; only their prescaler and
            // segment values are passed on.
            canSettings.SkipBaudratePropertiesGuiUpdate(true);
            canSettings.ClockFrequency = this.clockFrequency;
            canSettings.Samples = this.samples;
            canSettings.Prescaler = this.brp;
            canSettings.BitTimeSegment1 = this.tseg1;
            canSettings.BitTimeSegment2 = this.tseg2;
            canSettings.SynchronizationJumpWidth = this.sjw;
            canSettings.FdEnabled = this.fdEnabled;
            canSettings.FdSamples = this.fdSamples;
            canSettings.FdPrescaler = this.fdBRP;
            canSettings.FdBitTimeSegment1 = this.fdTseg1;
            canSettings.FdBitTimeSegment2 = this.fdTseg2;
            canSettings.FdSynchronizationJumpWidth = this.fdSJW;
            canSettings.SkipBaudratePropertiesGuiUpdate(false);
            canSettings.PerformBaudratePropertiesGuiUpdate();
        }
        #endregion

        #region private helper methods
        /// <summary>
        /// Returns string representation of a bit time value.
        /// </summary>
        /// <param name="timeValue">Bit time value.</param>
        /// <returns>String representation of a bit time value.</returns>
        private static string BitTimeValueToString(int timeValue)
        {
            // Formats a count of time quanta, for example 8 becomes "8 tq".
            return $"{timeValue} {"tq"}";
        }

        /// <summary>
        /// Returns string representation of a sample point value.
        /// </summary>
        /// <param name="samplePointValue">Sample point value.</param>
        /// <returns>String representation of a bit time value.</returns>
        private static string SamplePointToString(int samplePointValue)
        {
            // Formats a sample point percentage with no space, for example 75 becomes "75%", as
            // shown in the Sample Point column.
            return $"{samplePointValue}{"%"}";
        }

        /// <summary>
        /// Selects row in the bit timing parameters table and ensures it's visibility.
        /// </summary>
        /// <param name="table">Bit timgin parameters table.</param>
        /// <param name="rowIndexToSelect">Row index to select.</param>
        private void SelectRowInBitTimingParametersTable(DataGridView table, int rowIndexToSelect)
        {
            // Scrolls so the chosen row sits about mid-view. With 10 fully displayed rows, row 23
            // scrolls to first row 18. Row 3 would give -2, which is clamped to 0.
            var desiredFirstDisplayedCellRowIndex = rowIndexToSelect - (table.DisplayedRowCount(false) / 2);
            table.FirstDisplayedScrollingRowIndex = Math.Max(desiredFirstDisplayedCellRowIndex, 0);
            // Callers clear the selection before this, so with MultiSelect off this row becomes
            // the only selected one. Selecting it raises SelectionChanged when that handler is
            // attached.
            table.Rows[rowIndexToSelect].Selected = true;
            // The row becomes the current one too. A table without a current cell makes its first
            // displayed row current when it gets the focus.
            table.CurrentCell = table.Rows[rowIndexToSelect].Cells[0];
        }

        /// <summary>
        /// Update view of the bit timing parameters table.
        /// </summary>
        /// <param name="table">Bit timing parameters table.</param>
        /// <param name="enabled">An indication whether to show table as enabled or disabled.</param>
        private static void UpdateBitTimingParametersTableVeiw(DataGridView table, bool enabled)
        {
            // Only colours change; the grid's Enabled property is not touched here. In advanced
            // mode the nominal table stays usable but looks grey, with a pale selection colour in
            // place of Highlight.
            if (enabled)
            {
                table.BackgroundColor = SystemColors.Window;
                table.DefaultCellStyle.BackColor = SystemColors.Window;
                table.DefaultCellStyle.ForeColor = SystemColors.WindowText;
                table.DefaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            }
            else
            {
                table.BackgroundColor = SystemColors.Control;
                table.DefaultCellStyle.BackColor = SystemColors.Control;
                table.DefaultCellStyle.ForeColor = SystemColors.ControlDark;
                table.DefaultCellStyle.SelectionBackColor = SystemColors.ControlLight;
            }
        }

        /// <summary>
        /// Fills bit timing parameters table.
        /// </summary>
        /// <param name="table">Bit timing parameters table.</param>
        /// <param name="bitTimingParameters">List of bit timing parameters.</param>
        private static void FillBitTimingParametersTable(DataGridView table, List<BitTimingParameters> bitTimingParameters)
        {
            // clear table
            table.ClearSelection();
            // Old rows and their Tags are discarded before every refill. Callers must select a row
            // again afterwards.
            table.Rows.Clear();

            // set redraw for the control is set to false
            table.Refresh();
            // Refresh paints the now empty grid, then the Win32 WM_SETREDRAW message with 0 stops
            // repainting while rows are added one by one. It is turned back on with 1 after the
            // last fill pass. Using Handle creates the window handle if it does not exist yet.
            SendMessage(table.Handle, WmSetRedraw, 0, 0);

            // try to find table entries for sample point >= 50 and sjw <= 15 and tseg1+tseg2 <= 100
            foreach (BitTimingParameters bitTimingParameter in bitTimingParameters)
            {
                // First pass keeps only candidates whose nominal bit time from
                // CalculateNominalBitTime is at most 100, whose SJW is at most 15, and whose
                // sample point is at least 50. For example, BRP 2, TSEG1 13, TSEG2 2, SJW 1 at 87
                // % is kept if its nominal bit time is at most 100.
                if (100 >= PmCANSettings.CalculateNominalBitTime(bitTimingParameter.TSEG1, bitTimingParameter.TSEG2) &&
                    15 >= bitTimingParameter.SJW &&
                    50 <= bitTimingParameter.SamplePoint)
                {
                    // The five cells are added in the grid's column order: prescaler, TSEG1,
                    // TSEG2, SJW, sample point. The first four hold ints; the sample point holds
                    // formatted text.
                    var prescalerCell = new DataGridViewTextBoxCell();
                    prescalerCell.Value = bitTimingParameter.BRP;

                    var tseg1Cell = new DataGridViewTextBoxCell();
                    tseg1Cell.Value = bitTimingParameter.TSEG1;

                    var tseg2Cell = new DataGridViewTextBoxCell();
                    tseg2Cell.Value = bitTimingParameter.TSEG2;

                    var sjwCell = new DataGridViewTextBoxCell();
                    sjwCell.Value = bitTimingParameter.SJW;

                    var samplePointCell = new DataGridViewTextBoxCell();
                    samplePointCell.Value = SamplePointToString(bitTimingParameter.SamplePoint);

                    var row = new DataGridViewRow();
                    row.Cells.Add(prescalerCell);
                    row.Cells.Add(tseg1Cell);
                    row.Cells.Add(tseg2Cell);
                    row.Cells.Add(sjwCell);
                    row.Cells.Add(samplePointCell);
                    // The Tag keeps the full BitTimingParameters so searches and selection read
                    // exact values back. The fixed row height of 18 is set per row because rows
                    // are built by hand.
                    row.Tag = bitTimingParameter;
                    row.Height = 18;

                    // Rows are appended in the order of the input list, so row index 0 is the
                    // first candidate that passed this pass. Callers fall back to it.
                    table.Rows.Add(row);
                }
            }

            // if nothing found try whith sample point >= 50 and ignoring sjw an tseg1+tseg2
            if (0 == table.Rows.Count)
            {
                // try to find table entries for sample point >= 50
                foreach (BitTimingParameters bitTimingParameter in bitTimingParameters)
                {
                    // Second pass runs only if the first added nothing. It drops the bit time and
                    // SJW limits and keeps every candidate with a sample point of 50 or more.
                    if (50 <= bitTimingParameter.SamplePoint)
                    {
                        var prescalerCell = new DataGridViewTextBoxCell();
                        prescalerCell.Value = bitTimingParameter.BRP;

                        var tseg1Cell = new DataGridViewTextBoxCell();
                        tseg1Cell.Value = bitTimingParameter.TSEG1;

                        var tseg2Cell = new DataGridViewTextBoxCell();
                        tseg2Cell.Value = bitTimingParameter.TSEG2;

                        var sjwCell = new DataGridViewTextBoxCell();
                        sjwCell.Value = bitTimingParameter.SJW;

                        var samplePointCell = new DataGridViewTextBoxCell();
                        samplePointCell.Value = SamplePointToString(bitTimingParameter.SamplePoint);

                        var row = new DataGridViewRow();
                        row.Cells.Add(prescalerCell);
                        row.Cells.Add(tseg1Cell);
                        row.Cells.Add(tseg2Cell);
                        row.Cells.Add(sjwCell);
                        row.Cells.Add(samplePointCell);
                        row.Tag = bitTimingParameter;
                        row.Height = 18;

                        table.Rows.Add(row);
                    }
                }
            }

            // if nothing found then just fill whole list
            if (0 == table.Rows.Count)
            {
                // Last pass runs only if both filters left the table empty, and lists every
                // candidate unfiltered. An empty input list leaves the table with no rows, and
                // callers then select nothing.
                foreach (BitTimingParameters bitTimingParameter in bitTimingParameters)
                {
                    var prescalerCell = new DataGridViewTextBoxCell();
                    prescalerCell.Value = bitTimingParameter.BRP;

                    var tseg1Cell = new DataGridViewTextBoxCell();
                    tseg1Cell.Value = bitTimingParameter.TSEG1;

                    var tseg2Cell = new DataGridViewTextBoxCell();
                    tseg2Cell.Value = bitTimingParameter.TSEG2;

                    var sjwCell = new DataGridViewTextBoxCell();
                    sjwCell.Value = bitTimingParameter.SJW;

                    var samplePointCell = new DataGridViewTextBoxCell();
                    samplePointCell.Value = SamplePointToString(bitTimingParameter.SamplePoint);

                    var row = new DataGridViewRow();
                    row.Cells.Add(prescalerCell);
                    row.Cells.Add(tseg1Cell);
                    row.Cells.Add(tseg2Cell);
                    row.Cells.Add(sjwCell);
                    row.Cells.Add(samplePointCell);
                    row.Tag = bitTimingParameter;
                    row.Height = 18;

                    table.Rows.Add(row);
                }
            }

            // set redraw for the control is set to true
            SendMessage(table.Handle, WmSetRedraw, 1, 0);

            // Any selection the grid made while rows were added is dropped. Which row is selected
            // stays the caller's choice.
            table.ClearSelection();

            // refresh table
            table.Refresh();
        }

        /// <summary>
        /// Returns the index of the bit timing paramteres in the bit timing parameters table.
        /// </summary>
        /// <param name="table">Bit timing parameters table.</param>
        /// <param name="bRP">Prescaler value.</param>
        /// <param name="tseg1">TSEG1 value.</param>
        /// <param name="tseg2">TSEG2 value.</param>
        /// <param name="sJW">SJW value.</param>
        /// <returns>The index of the bit timing paramteres in the bit timing parameters table or -1 if not found.</returns>
        private static int SearchBitTimingParametersInTable(DataGridView table, int bRP, int tseg1, int tseg2, int sJW)
        {
            // try to select entry in the list
            int indexToSelect = -1;
            // Linear scan that returns the first row whose Tag matches prescaler, TSEG1, TSEG2 and
            // SJW; the sample point is not compared. Rows without a Tag are skipped, and an empty
            // table or no match gives -1.
            for (int index = 0; index < table.Rows.Count; ++index)
            {
                if (null != table.Rows[index].Tag)
                {
                    var bitTimingParameters = (BitTimingParameters)table.Rows[index].Tag;
                    if (bitTimingParameters.BRP == bRP &&
                        bitTimingParameters.TSEG1 == tseg1 &&
                        bitTimingParameters.TSEG2 == tseg2 &&
                        bitTimingParameters.SJW == sJW)
                    {
                        indexToSelect = index;
                        break;
                    }
                }
            }
            return indexToSelect;
        }

        /// <summary>
        /// Returns the index of the bit timing paramteres in the bit timing parameters table.
        /// </summary>
        /// <param name="table">Bit timing parameters table.</param>
        /// <param name="bitTimingParameters">Bit timing paramters.</param>
        /// <returns>The index of the bit timing paramteres in the bit timing parameters table or -1 if not found.</returns>
        private static int SearchBitTimingParametersInTable(DataGridView table, BitTimingParameters bitTimingParameters)
        {
            // Matches on the same four fields as the overload above, so a best result from the
            // delegate is found even if its sample point differs from the row's.
            return SearchBitTimingParametersInTable(table, bitTimingParameters.BRP, bitTimingParameters.TSEG1, bitTimingParameters.TSEG2, bitTimingParameters.SJW);
        }

        /// <summary>
        /// Initializes the baudrate controls for baudrate and FD baudrate.
        /// </summary>
        /// <param name="fd">Defines for which controls set is inialized - CAN or CAN FD.</param>
        private void InitBaudrateControls(bool fd)
        {
            // determine control reference
            int lBaudrate = fd ? this.fdBaudrate : this.baudrate;
            // These locals are copies of one set's values, picked by fd. Reading them does not
            // link them to the fields, and this method never writes a field directly.
            CANSampleCount lSamples = fd ? this.fdSamples : this.samples;
            int lBRP = fd ? this.fdBRP : this.brp;
            int lTseg1 = fd ? this.fdTseg1 : this.tseg1;
            int lTseg2 = fd ? this.fdTseg2 : this.tseg2;
            int lSJW = fd ? this.fdSJW : this.sjw;
            ComboBox lBaudrateComboBox = fd ? this.fdBaudrateComboBox : this.baudrateComboBox;
            AutomationGrid lBaudrateDataGridView = fd ? this.fdBaudrateDataGridView : this.baudrateDataGridView;
            CheckBox lBaudrateAdvancedCheckBox = fd ? this.fdBaudrateAdvancedCheckBox : this.baudrateAdvancedCheckBox;

            // fill baudrate combo box
            lBaudrateComboBox.Items.Clear();
            // The combo lists only predefined rates for which the delegate reports a usable timing
            // at the current clock and sample count. The out parameters it returns in
            // bestBitTimingParameters are not used in this loop.
            BitTimingParameters bestBitTimingParameters = new BitTimingParameters();
            foreach (int baudrate in PmCANSettings.GetPredefinedBaudRates(true, fd))
            {
                if (this.functionGetBestBitTimingParameters(this.clockFrequency, baudrate, lSamples, ref bestBitTimingParameters))
                {
                    lBaudrateComboBox.Items.Add(PmCANSettings.BaudRateToString(baudrate, true));
                }
            }
            var currentBaudrate = PmCANSettings.BaudRateToString(lBaudrate, true);
            // A stored rate missing from the list gives index -1, and the following Text
            // assignment still shows it.
            lBaudrateComboBox.SelectedIndex = lBaudrateComboBox.Items.IndexOf(currentBaudrate);
            lBaudrateComboBox.Text = currentBaudrate;

            // fill bit timing parameters
            {
                var bitTimingParameters = new List<BitTimingParameters>();
                // The table is filled with every candidate timing for the current rate, then
                // filtered by the three passes of FillBitTimingParametersTable.
                PmCANSettings.CalculatePossibleBitTimingParameters(this.clockFrequency, lBaudrate, lSamples, ref bitTimingParameters);
                FillBitTimingParametersTable(lBaudrateDataGridView, bitTimingParameters);
            }

            // check for advanced
            {
                int indexToSelect = SearchBitTimingParametersInTable(lBaudrateDataGridView, lBRP, lTseg1, lTseg2, lSJW);
                // Advanced mode starts on when the stored parameters are not among the table rows.
                // For example, a stored SJW of 16 is filtered out whenever the first pass found
                // rows, so the stored values open in the text boxes instead of being replaced by a
                // row.
                lBaudrateAdvancedCheckBox.Checked = -1 >= indexToSelect;
            }

            // update controls
            UpdateBaudrateControls(fd, false);
        }

        /// <summary>
        /// Update baudrate controls.
        /// </summary>
        /// <param name="fd">Defines for which controls set is inialized - CAN or CAN FD.</param>
        /// <param name="takeDataFromControls">Defines whether data have to be taken from the controls before updating.</param>
        private void UpdateBaudrateControls(bool fd, bool takeDataFromControls = true)
        {
            // determine control reference
            int lBaudrate = fd ? this.fdBaudrate : this.baudrate;
            // takeDataFromControls false, as passed from InitBaudrateControls, skips parsing the
            // text boxes, which hold nothing loaded from the fields at that point.
            CANSampleCount lSamples = fd ? this.fdSamples : this.samples;
            int lBRP = fd ? this.fdBRP : this.brp;
            int lTseg1 = fd ? this.fdTseg1 : this.tseg1;
            int lTseg2 = fd ? this.fdTseg2 : this.tseg2;
            int lSJW = fd ? this.fdSJW : this.sjw;
            ComboBox lBaudrateComboBox = fd ? this.fdBaudrateComboBox : this.baudrateComboBox;
            AutomationGrid lBaudrateDataGridView = fd ? this.fdBaudrateDataGridView : this.baudrateDataGridView;
            CheckBox lBaudrateAdvancedcheckBox = fd ? this.fdBaudrateAdvancedCheckBox : this.baudrateAdvancedCheckBox;
            Label lBaudrateAdvancedPrescalerLabel = fd ? this.fdBaudrateAdvancedPrescalerLabel : this.baudrateAdvancedPrescalerLabel;
            Label lBaudrateAdvancedTseg1Label = fd ? this.fdBaudrateAdvancedTseg1Label : this.baudrateAdvancedTseg1Label;
            Label lBaudrateAdvancedTseg2Label = fd ? this.fdBaudrateAdvancedTseg2Label : this.baudrateAdvancedTseg2Label;
            Label lBaudrateAdvancedSjwLabel = fd ? this.fdBaudrateAdvancedSjwLabel : this.baudrateAdvancedSjwLabel;
            TextBox lBaudrateAdvancedPrescalerTextBox = fd ? this.fdBaudrateAdvancedPrescalerTextBox : this.baudrateAdvancedPrescalerTextBox;
            TextBox lBaudrateAdvancedTseg1TextBox = fd ? this.fdBaudrateAdvancedTseg1TextBox : this.baudrateAdvancedTseg1TextBox;
            TextBox lBaudrateAdvancedTseg2TextBox = fd ? this.fdBaudrateAdvancedTseg2TextBox : this.baudrateAdvancedTseg2TextBox;
            TextBox lBaudrateAdvancedSjwTextBox = fd ? this.fdBaudrateAdvancedSjwTextBox : this.baudrateAdvancedSjwTextBox;

            // set controls for advanced
            if (lBaudrateAdvancedcheckBox.Checked)
            {
                // Advanced branch: the combo box is locked, the four boxes show the fields, and
                // the table is greyed. It returns without touching the selection, so the fields
                // keep their typed values.
                lBaudrateComboBox.Enabled = false;

                lBaudrateAdvancedPrescalerLabel.Enabled = true;
                lBaudrateAdvancedTseg1Label.Enabled = true;
                lBaudrateAdvancedTseg2Label.Enabled = true;
                lBaudrateAdvancedSjwLabel.Enabled = true;

                lBaudrateAdvancedPrescalerTextBox.Enabled = true;
                lBaudrateAdvancedTseg1TextBox.Enabled = true;
                lBaudrateAdvancedTseg2TextBox.Enabled = true;
                lBaudrateAdvancedSjwTextBox.Enabled = true;

                lBaudrateAdvancedPrescalerTextBox.Text = lBRP.ToString();
                lBaudrateAdvancedTseg1TextBox.Text = lTseg1.ToString();
                lBaudrateAdvancedTseg2TextBox.Text = lTseg2.ToString();
                lBaudrateAdvancedSjwTextBox.Text = lSJW.ToString();

                UpdateBitTimingParametersTableVeiw(lBaudrateDataGridView, false);
                return;
            }

            // Leaving advanced mode: the values typed in the boxes are used to look for a matching
            // row. Text that does not parse keeps that set's field value. These locals only steer
            // the search; the fields change only through the row taken below.
            if(takeDataFromControls)
            {
                int parsedIntegerValue = 0;
                if (int.TryParse(lBaudrateAdvancedPrescalerTextBox.Text, out parsedIntegerValue))
                {
                    lBRP = parsedIntegerValue;
                }
                if (int.TryParse(lBaudrateAdvancedTseg1TextBox.Text, out parsedIntegerValue))
                {
                    lTseg1 = parsedIntegerValue;
                }
                if (int.TryParse(lBaudrateAdvancedTseg2TextBox.Text, out parsedIntegerValue))
                {
                    lTseg2 = parsedIntegerValue;
                }
                if (int.TryParse(lBaudrateAdvancedSjwTextBox.Text, out parsedIntegerValue))
                {
                    lSJW = parsedIntegerValue;
                }
            }

            // The boxes are blanked outside advanced mode. Switching back to advanced refills them
            // from the fields, not from this text.
            lBaudrateAdvancedPrescalerTextBox.Text = string.Empty;
            lBaudrateAdvancedTseg1TextBox.Text = string.Empty;
            lBaudrateAdvancedTseg2TextBox.Text = string.Empty;
            lBaudrateAdvancedSjwTextBox.Text = string.Empty;

            lBaudrateComboBox.Enabled = true;

            lBaudrateAdvancedPrescalerLabel.Enabled = false;
            lBaudrateAdvancedTseg1Label.Enabled = false;
            lBaudrateAdvancedTseg2Label.Enabled = false;
            lBaudrateAdvancedSjwLabel.Enabled = false;

            lBaudrateAdvancedPrescalerTextBox.Enabled = false;
            lBaudrateAdvancedTseg1TextBox.Enabled = false;
            lBaudrateAdvancedTseg2TextBox.Enabled = false;
            lBaudrateAdvancedSjwTextBox.Enabled = false;

            // Restores the normal table colours before a row is selected, so the selection shows
            // in the Highlight colour.
            UpdateBitTimingParametersTableVeiw(lBaudrateDataGridView, true);

            lBaudrateDataGridView.ClearSelection();

            // Row choice falls back in order: exact match of the four values, then the delegate's
            // best timing for this rate, then row 0. If the table has no rows, nothing is selected
            // and the fields stay unchanged.
            int indexToSelect = SearchBitTimingParametersInTable(lBaudrateDataGridView, lBRP, lTseg1, lTseg2, lSJW);
            if (0 > indexToSelect)
            {
                BitTimingParameters bestBitTimingParameters = new BitTimingParameters();
                if (this.functionGetBestBitTimingParameters(this.clockFrequency, lBaudrate, lSamples, ref bestBitTimingParameters))
                {
                    indexToSelect = SearchBitTimingParametersInTable(lBaudrateDataGridView, bestBitTimingParameters);
                }
            }

            if (0 > indexToSelect && 0 < lBaudrateDataGridView.Rows.Count)
            {
                indexToSelect = 0;
            }

            if (-1 < indexToSelect)
            {
                // Selecting the row raises SelectionChanged when the handler is attached. The
                // explicit take that follows also covers InitData, where the handler is detached,
                // and writes the row's values into the fields.
                SelectRowInBitTimingParametersTable(lBaudrateDataGridView, indexToSelect);
                TakeBitTimingParametersSelectionFromTable(lBaudrateDataGridView);
            }
        }

        /// <summary>
        /// Takes bit timing parameters from bit timing parameters selected row in the bit timing parameters table.
        /// </summary>
        /// <param name="table">Bit timing parameters table.</param>
        private void TakeBitTimingParametersSelectionFromTable(DataGridView table)
        {
            // Acts only for the two known grids and only when a row with a Tag is selected. With
            // MultiSelect off, SelectedRows holds at most one row. The baud rate field is not
            // touched here; only the prescaler and segments change.
            if (this.baudrateDataGridView == table || this.fdBaudrateDataGridView == table)
            {
                bool fd = this.fdBaudrateDataGridView == table;
                if (0 < table.SelectedRows.Count && null != table.SelectedRows[0].Tag)
                {
                    var bitTimingParameters = (BitTimingParameters)table.SelectedRows[0].Tag;
                    if(fd)
                    {
                        this.fdBRP = bitTimingParameters.BRP;
                        this.fdTseg1 = bitTimingParameters.TSEG1;
                        this.fdTseg2 = bitTimingParameters.TSEG2;
                        this.fdSJW = bitTimingParameters.SJW;
                    }
                    else
                    {
                        this.brp = bitTimingParameters.BRP;
                        this.tseg1 = bitTimingParameters.TSEG1;
                        this.tseg2 = bitTimingParameters.TSEG2;
                        this.sjw = bitTimingParameters.SJW;
                    }
                }
            }
        }

        /// <summary>
        /// Update view of the FD baudrate controls.
        /// </summary>
        private void UpdateFdBaudrateControlsView()
        {
            // With FD on, the combo box and advanced boxes take opposite enabled states, decided
            // by the FD Advanced checkbox, and the table colours follow. Labels are left as
            // UpdateBaudrateControls set them.
            if (this.fdEnabled)
            {
                this.fdBaudrateComboBox.Enabled = !this.fdBaudrateAdvancedCheckBox.Checked;
                this.fdBaudrateDataGridView.Enabled = true;
                this.fdBaudrateAdvancedCheckBox.Enabled = true;
                this.fdBaudrateAdvancedPrescalerTextBox.Enabled = this.fdBaudrateAdvancedCheckBox.Checked;
                this.fdBaudrateAdvancedTseg1TextBox.Enabled = this.fdBaudrateAdvancedCheckBox.Checked;
                this.fdBaudrateAdvancedTseg2TextBox.Enabled = this.fdBaudrateAdvancedCheckBox.Checked;
                this.fdBaudrateAdvancedSjwTextBox.Enabled = this.fdBaudrateAdvancedCheckBox.Checked;
                UpdateBitTimingParametersTableVeiw(this.fdBaudrateDataGridView, !this.fdBaudrateAdvancedCheckBox.Checked);
            }
            else
            {
                // With FD off, every FD editing control is disabled, including its Advanced
                // checkbox. fdBaudrateCheckBox itself stays usable, and the FD field values are
                // kept for GetUserSelection.
                this.fdBaudrateComboBox.Enabled = false;
                this.fdBaudrateDataGridView.Enabled = false;
                this.fdBaudrateAdvancedCheckBox.Enabled = false;
                this.fdBaudrateAdvancedPrescalerTextBox.Enabled = false;
                this.fdBaudrateAdvancedTseg1TextBox.Enabled = false;
                this.fdBaudrateAdvancedTseg2TextBox.Enabled = false;
                this.fdBaudrateAdvancedSjwTextBox.Enabled = false;
                UpdateBitTimingParametersTableVeiw(this.fdBaudrateDataGridView, false);
            }
        }
        #endregion

        #region event handler
        /// <summary>
        /// Sender should be DataGridView.
        /// The event is called after selection change.
        /// </summary>
        /// <param name="sender">Should be DataGridView.</param>
        /// <param name="e">Not used.</param>
        private void BaudrateDataGridView_SelectionChanged(object? sender, EventArgs e)
        {
            // The ClearSelection calls elsewhere also raise this event. With no row selected,
            // TakeBitTimingParametersSelectionFromTable then does nothing.
            var table = sender as DataGridView;
            if (this.baudrateDataGridView == table || this.fdBaudrateDataGridView == table)
            {
                bool fd = this.fdBaudrateDataGridView == table;
                var lBaudrateAdvancedCheckBox = fd ? this.fdBaudrateAdvancedCheckBox : this.baudrateAdvancedCheckBox;
                // In advanced mode a row selected by code only marks a match. It must not
                // overwrite the values the user typed into the boxes.
                if (!lBaudrateAdvancedCheckBox.Checked)
                {
                    TakeBitTimingParametersSelectionFromTable(table);
                }
            }
        }

        /// <summary>
        /// Sender should be CheckBox.
        /// The event is called after advanced checkbox change.
        /// </summary>
        /// <param name="sender">Should be CheckBox.</param>
        /// <param name="e">Not used.</param>
        private void BaudrateAdvancedCheckBox_CheckedChanged(object? sender, EventArgs e)
        {
            var control = sender as CheckBox;
            if (this.baudrateAdvancedCheckBox == control || this.fdBaudrateAdvancedCheckBox == control)
            {
                // Runs UpdateBaudrateControls with takeDataFromControls true. Turning Advanced off
                // therefore reads the typed values before the boxes are cleared and looks for the
                // matching row.
                bool fd = this.fdBaudrateAdvancedCheckBox == control;

                // update controls
                UpdateBaudrateControls(fd);
            }
        }

        /// <summary>
        /// Sender should be ComboBox.
        /// The event is called after got focus combo box.
        /// </summary>
        /// <param name="sender">Should be ComboBox.</param>
        /// <param name="e">Not used.</param>
        private void BaudrateComboBox_Enter(object? sender, EventArgs e)
        {
            var control = sender as ComboBox;
            if (this.baudrateComboBox == control || this.fdBaudrateComboBox == control)
            {
                // On focus the unit suffix is removed for editing. "500 kBit/s" has length 10, and
                // cutting the suffix with its space (7 characters) leaves "500".
                if (control.Text.EndsWith(" kBit/s"))
                {
                    control.Text = control.Text.Substring(0, control.Text.Length - ("kBit/s".Length + 1));
                }
            }
        }

        /// <summary>
        /// Sender should be ComboBox.
        /// The event is called after lost focus combo box.
        /// </summary>
        /// <param name="sender">Should be ComboBox.</param>
        /// <param name="e">Not used.</param>
        private void BaudrateComboBox_Leave(object? sender, EventArgs e)
        {
            var control = sender as ComboBox;
            if (this.baudrateComboBox == control || this.fdBaudrateComboBox == control)
            {
                // An emptied box is restored to the current rate of its set, and a bare number
                // gets the unit back. The value is then applied through the selection handler,
                // just as on Enter.
                if (string.IsNullOrEmpty(control.Text))
                {
                    control.Text = PmCANSettings.BaudRateToString(this.baudrateComboBox == control ? this.baudrate : this.fdBaudrate, true);
                }

                if (!control.Text.EndsWith(" kBit/s"))
                {
                    control.Text = control.Text + " kBit/s";
                }

                BaudrateComboBox_SelectedIndexChanged(sender, e);
            }
        }

        /// <summary>
        /// Sender should be ComboBox.
        /// The event is called after selection change in combo box.
        /// </summary>
        /// <param name="sender">Should be ComboBox.</param>
        /// <param name="e">Not used.</param>
        private void BaudrateComboBox_SelectedIndexChanged(object? sender, EventArgs e)
        {
            var control = sender as ComboBox;
            if (this.baudrateComboBox == control || this.fdBaudrateComboBox == control)
            {
                bool fd = this.fdBaudrateComboBox == control;
                int lBaudrate = fd ? this.fdBaudrate : this.baudrate;
                CANSampleCount lSamples = fd ? this.fdSamples : this.samples;
                AutomationGrid lBaudrateDataGridView = fd ? this.fdBaudrateDataGridView : this.baudrateDataGridView;
                // Text that is empty or only the unit does not count as input. The box is simply
                // reset to the current rate below.
                string currentText = control.Text.Trim();
                if(!string.IsNullOrEmpty(currentText) && "kBit/s" != currentText && " kBit/s" != currentText)
                {
                    // set new baudrate
                    var baudrate = PmCANSettings.BaudRateFromString(currentText);

                    // check for change
                    if(baudrate != lBaudrate)
                    {
                        // A typed or selected rate is accepted only if the delegate finds a timing
                        // for it. Otherwise lBaudrate keeps the old value, and the reset below
                        // puts the old rate back in the box.
                        BitTimingParameters bestBitTimingParameters = new BitTimingParameters();
                        if (this.functionGetBestBitTimingParameters(this.clockFrequency, baudrate, lSamples, ref bestBitTimingParameters))
                        {
                            lBaudrate = baudrate;

                            // update control
                            if (fd)
                            {
                                this.fdBaudrate = lBaudrate;
                            }
                            else
                            {
                                this.baudrate = lBaudrate;
                            }

                            // fill bit times table
                            List<BitTimingParameters> bitTimings = new List<BitTimingParameters>();
                            // An accepted rate rebuilds the table and selects the delegate's best
                            // timing, or row 0 if that row was filtered out, then copies it into
                            // the fields.
                            PmCANSettings.CalculatePossibleBitTimingParameters(this.clockFrequency, lBaudrate, lSamples, ref bitTimings);
                            FillBitTimingParametersTable(lBaudrateDataGridView, bitTimings);

                            lBaudrateDataGridView.ClearSelection();

                            var indexToSelect = SearchBitTimingParametersInTable(lBaudrateDataGridView, bestBitTimingParameters);
                            if (0 > indexToSelect && 0 < lBaudrateDataGridView.Rows.Count)
                            {
                                indexToSelect = 0;
                            }

                            if (-1 < indexToSelect)
                            {
                                SelectRowInBitTimingParametersTable(lBaudrateDataGridView, indexToSelect);
                                TakeBitTimingParametersSelectionFromTable(lBaudrateDataGridView);
                            }
                        }
                    }
                }

                // make sure combobox shows baudrate
                control.SelectedIndexChanged -= new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);
                // The handler is detached while its own combo box is rewritten, so setting
                // SelectedIndex does not call back into this method. The box ends showing the
                // formatted current rate.
                var strBaudrate = PmCANSettings.BaudRateToString(lBaudrate, true);
                control.SelectedIndex = control.Items.IndexOf(strBaudrate);
                control.Text = strBaudrate;
                control.SelectedIndexChanged += new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);

                // Ends by giving focus to the table of the same set. It runs on Enter, on a list
                // choice and from the Leave handler.
                lBaudrateDataGridView.Select();
            }
        }

        /// <summary>
        /// Sender should be ComboBox.
        /// The event is called after user entered key in the combo box.
        /// </summary>
        /// <param name="sender">Should be TextBox.</param>
        /// <param name="e">Key press event arguments.</param>
        private void BaudrateComboBox_KeyPress(object? sender, KeyPressEventArgs e)
        {
            var control = sender as ComboBox;
            if (this.baudrateComboBox == control || this.fdBaudrateComboBox == control)
            {
                // Enter applies the text at once. A single '.' is allowed, so "12.5" can be typed
                // but a second dot is refused. Other characters that are neither digits nor
                // control keys are dropped.
                if ((char)Keys.Enter == e.KeyChar)
                {
                    BaudrateComboBox_SelectedIndexChanged(sender, e);
                }
                else if ('.' == e.KeyChar)
                {
                    if (-1 < control.Text.IndexOf('.'))
                    {
                        e.Handled = true;
                    }
                }
                else if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Sender should be TextBox.
        /// The event is called after user entered key in the text box.
        /// </summary>
        /// <param name="sender">Should be TextBox.</param>
        /// <param name="e">Key press event arguments.</param>
        private void AdvancedPrpTsegSjwTextBox_KeyPress(object? sender, KeyPressEventArgs e)
        {
            var textbox = sender as TextBox;
            if (this.baudrateAdvancedPrescalerTextBox == textbox  ||
                this.baudrateAdvancedTseg1TextBox == textbox ||
                this.baudrateAdvancedTseg2TextBox == textbox ||
                this.baudrateAdvancedSjwTextBox == textbox ||
                this.fdBaudrateAdvancedPrescalerTextBox == textbox ||
                this.fdBaudrateAdvancedTseg1TextBox == textbox ||
                this.fdBaudrateAdvancedTseg2TextBox == textbox ||
                this.fdBaudrateAdvancedSjwTextBox == textbox)
            {
                // Control characters such as Backspace pass unchanged. Only Enter and Tab commit
                // the value; Leave also arrives here as a Tab.
                if (char.IsControl(e.KeyChar))
                {
                    if ((char)Keys.Enter == e.KeyChar || (char)Keys.Tab == e.KeyChar)
                    {
                        bool fd = this.fdBaudrateAdvancedPrescalerTextBox == textbox ||
                            this.fdBaudrateAdvancedTseg1TextBox == textbox ||
                            this.fdBaudrateAdvancedTseg2TextBox == textbox ||
                            this.fdBaudrateAdvancedSjwTextBox == textbox;

                        var lBaudrateDataGridView = fd ? this.fdBaudrateDataGridView : this.baudrateDataGridView;
                        // A blank box changes nothing, and the field value is written back into it
                        // further down.
                        if (!string.IsNullOrEmpty(textbox.Text.Trim()))
                        {
                            int value = 0;
                            // Values below 1 are raised to 1, so "0" stores 1. Text that fails to
                            // parse, such as a number beyond int range, leaves isConverted false,
                            // and the field is kept.
                            var isConverted = int.TryParse(textbox.Text, out value);
                            var valueChanged = false;

                            // check minimum
                            if (1 > value)
                            {
                                value = 1;
                            }  

                            // set indicated parameter
                            if (this.baudrateAdvancedPrescalerTextBox == textbox)
                            {
                                // Each box writes only its own field, and only when the value
                                // differs. valueChanged records whether any recomputation is
                                // needed.
                                if (isConverted && this.brp != value)
                                {
                                    this.brp = value;
                                    valueChanged = true;
                                }
                            }
                            else if (this.baudrateAdvancedTseg1TextBox == textbox)
                            {
                                if (isConverted && this.tseg1 != value)
                                {
                                    this.tseg1 = value;
                                    valueChanged = true;
                                }
                            }
                            else if (this.baudrateAdvancedTseg2TextBox == textbox)
                            {
                                if (isConverted && this.tseg2 != value)
                                {
                                    this.tseg2 = value;
                                    valueChanged = true;
                                }
                            }
                            else if (this.baudrateAdvancedSjwTextBox == textbox)
                            {
                                if (isConverted && this.sjw != value)
                                {
                                    this.sjw = value;
                                    valueChanged = true;
                                }
                            }
                            else if (this.fdBaudrateAdvancedPrescalerTextBox == textbox)
                            {
                                if (isConverted && this.fdBRP != value)
                                {
                                    this.fdBRP = value;
                                    valueChanged = true;
                                }
                            }
                            else if (this.fdBaudrateAdvancedTseg1TextBox == textbox)
                            {
                                if (isConverted && this.fdTseg1 != value)
                                {
                                    this.fdTseg1 = value;
                                    valueChanged = true;
                                }
                            }
                            else if (this.fdBaudrateAdvancedTseg2TextBox == textbox)
                            {
                                if (isConverted && this.fdTseg2 != value)
                                {
                                    this.fdTseg2 = value;
                                    valueChanged = true;
                                }
                            }
                            else if (this.fdBaudrateAdvancedSjwTextBox == textbox)
                            {
                                if (isConverted && this.fdSJW != value)
                                {
                                    this.fdSJW = value;
                                    valueChanged = true;
                                }
                            }

                            // update calculated baudrate parameters
                            if (valueChanged)
                            {
                                // After a change the set's baud rate is recomputed from the clock,
                                // the new prescaler and the nominal bit time. For example, a
                                // changed prescaler gives a new rate, which updates the combo text
                                // and rebuilds the table for that rate.
                                int lBaudrate = fd ? this.fdBaudrate : this.baudrate;
                                CANSampleCount lSamples = fd ? this.fdSamples : this.samples;
                                int lBRP = fd ? this.fdBRP : this.brp;
                                int lTseg1 = fd ? this.fdTseg1 : this.tseg1;
                                int lTseg2 = fd ? this.fdTseg2 : this.tseg2;
                                int lSJW = fd ? this.fdSJW : this.sjw;
                                ComboBox lBaudrateComboBox = fd ? this.fdBaudrateComboBox : this.baudrateComboBox;

                                // calculate new baudrate
                                int newBaudrate = PmCANSettings.CalculateBaudrate(this.clockFrequency, lBRP, PmCANSettings.CalculateNominalBitTime(lTseg1, lTseg2));
                                if (lBaudrate != newBaudrate)
                                {
                                    lBaudrate = newBaudrate;

                                    // update control
                                    if (fd)
                                    {
                                        this.fdBaudrate = lBaudrate;
                                    }
                                    else
                                    {
                                        this.baudrate = lBaudrate;
                                    }

                                    // update baudrate combo box
                                    lBaudrateComboBox.SelectedIndexChanged -= new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);
                                    // The SelectedIndexChanged handler is detached so this text
                                    // update does not run the combo logic, which would pick a
                                    // table row and overwrite the typed values.
                                    var strBaudrate = PmCANSettings.BaudRateToString(lBaudrate, true);
                                    lBaudrateComboBox.SelectedIndex = lBaudrateComboBox.Items.IndexOf(strBaudrate);
                                    lBaudrateComboBox.Text = strBaudrate;
                                    lBaudrateComboBox.SelectedIndexChanged += new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);

                                    // fill bit timings table
                                    List<BitTimingParameters> bitTimings = new List<BitTimingParameters>();
                                    PmCANSettings.CalculatePossibleBitTimingParameters(this.clockFrequency, lBaudrate, lSamples, ref bitTimings);
                                    FillBitTimingParametersTable(lBaudrateDataGridView, bitTimings);
                                }

                                lBaudrateDataGridView.ClearSelection();

                                // Only a row that matches the typed values is selected. With no
                                // match the table stays unselected, and in advanced mode the
                                // selection never feeds back into the fields.
                                var indexToSelect = SearchBitTimingParametersInTable(lBaudrateDataGridView, lBRP, lTseg1, lTseg2, lSJW);
                                if (-1 < indexToSelect)
                                {
                                    SelectRowInBitTimingParametersTable(lBaudrateDataGridView, indexToSelect);
                                }
                            }
                        }

                        // update advanced controls
                        if (this.baudrateAdvancedPrescalerTextBox == textbox)
                        {
                            // The box always shows the stored field after a commit. This shows
                            // clamping and rejection to the user, for example "0" becomes "1" and
                            // "007" becomes "7".
                            textbox.Text = this.brp.ToString();
                        }
                        else if (this.baudrateAdvancedTseg1TextBox == textbox)
                        {
                            textbox.Text = this.tseg1.ToString();
                        }
                        else if (this.baudrateAdvancedTseg2TextBox == textbox)
                        {
                            textbox.Text = this.tseg2.ToString();
                        }
                        else if (this.baudrateAdvancedSjwTextBox == textbox)
                        {
                            textbox.Text = this.sjw.ToString();
                        }
                        else if (this.fdBaudrateAdvancedPrescalerTextBox == textbox)
                        {
                            textbox.Text = this.fdBRP.ToString();
                        }
                        else if (this.fdBaudrateAdvancedTseg1TextBox == textbox)
                        {
                            textbox.Text = this.fdTseg1.ToString();
                        }
                        else if (this.fdBaudrateAdvancedTseg2TextBox == textbox)
                        {
                            textbox.Text = this.fdTseg2.ToString();
                        }
                        else if (this.fdBaudrateAdvancedSjwTextBox == textbox)
                        {
                            textbox.Text = this.fdSJW.ToString();
                        }

                        // move to grid
                        if ((char)Keys.Tab != e.KeyChar)
                        {
                            // Enter moves focus to the set's table. Tab, including the Leave call,
                            // leaves focus to normal tab order.
                            lBaudrateDataGridView.Select();
                        }
                    }
                }
                else if (!char.IsDigit(e.KeyChar))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Sender should be TextBox.
        /// The event is called after user lost focus in the text box.
        /// </summary>
        /// <param name="sender">Should be TextBox.</param>
        /// <param name="e">Event arguments.</param>
        private void AdvancedPrpTsegSjwTextBox_Leave(object? sender, EventArgs e)
        {
            // Losing focus commits the box like a Tab press, so a value is not lost when the user
            // clicks elsewhere.
            AdvancedPrpTsegSjwTextBox_KeyPress(sender, new KeyPressEventArgs((char)Keys.Tab));
        }

        /// <summary>
        /// Sender should be CheckBox.
        /// The event is called after FD baudrate checkbox change.
        /// </summary>
        /// <param name="sender">Should be CheckBox.</param>
        /// <param name="e">Not used.</param>
        private void FdBaudrateCheckBox_CheckedChanged(object? sender, EventArgs e)
        {
            if (this.fdBaudrateCheckBox == sender as CheckBox)
            {
                // Only the flag and the enabled state change. The FD timing values stay as they
                // were while FD is off.
                this.fdEnabled = this.fdBaudrateCheckBox.Checked;
                this.UpdateFdBaudrateControlsView();
            }
        }

        /// <summary>
        /// Sender should be ComboBox.
        /// The event is called after clock frequency combo box got focus.
        /// </summary>
        /// <param name="sender">Should be ComboBox.</param>
        /// <param name="e">Not used.</param>
        private void ClockFrequencyComboBox_Enter(object? sender, EventArgs e)
        {
            if (this.clockFrequencyComboBox == sender as ComboBox)
            {
                if (this.clockFrequencyComboBox.Text.EndsWith(" MHz"))
                {
                    // On focus " MHz" is removed, so "16 MHz" (length 6, minus 4) becomes "16" for
                    // editing.
                    this.clockFrequencyComboBox.Text = this.clockFrequencyComboBox.Text.Substring(0, this.clockFrequencyComboBox.Text.Length - ("MHz".Length + 1));
                }
            }
        }

        /// <summary>
        /// Sender should be ComboBox.
        /// The event is called after clock frequency combo box lost focus.
        /// </summary>
        /// <param name="sender">Should be ComboBox.</param>
        /// <param name="e">Not used.</param>
        private void ClockFrequencyComboBox_Leave(object? sender, EventArgs e)
        {
            if (this.clockFrequencyComboBox == sender as ComboBox)
            {
                // Same pattern as the baud rate boxes: restore an emptied box, re-add the unit,
                // then apply through the selection handler.
                if (string.IsNullOrEmpty(this.clockFrequencyComboBox.Text))
                {
                    this.clockFrequencyComboBox.Text = PmCANSettings.ClockFrequincyToString(this.clockFrequency, true);
                }

                if (!this.clockFrequencyComboBox.Text.EndsWith(" MHz"))
                {
                    this.clockFrequencyComboBox.Text = this.clockFrequencyComboBox.Text + " MHz";
                }

                ClockFrequencyComboBox_SelectedIndexChanged(sender, e);
            }
        }

        /// <summary>
        /// Sender should be ComboBox.
        /// The event is called after clock frequency combo box selection change.
        /// </summary>
        /// <param name="sender">Should be ComboBox.</param>
        /// <param name="e">Not used.</param>
        private void ClockFrequencyComboBox_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (this.clockFrequencyComboBox == sender as ComboBox)
            {
                // get clock frequency string
                var currentText = this.clockFrequencyComboBox.Text.Trim();
                if (!string.IsNullOrEmpty(currentText) && "MHz" != currentText && " MHz" != currentText)
                {
                    // get clock frequency
                    var clockFrequency = PmCANSettings.ClockFrequincyFromString(currentText);

                    // Parsed frequencies outside 1,000,000 to 1,000,000,000 are ignored. The box
                    // is then reset to the current clock below.
                    if (1000000 <= clockFrequency && 1000000000 >= clockFrequency)
                    {
                        // check for change
                        if (this.clockFrequency != clockFrequency)
                        {
                            // set new clock frequency
                            this.clockFrequency = clockFrequency;

                            // One instance is reused by every delegate call in both passes. Only
                            // its last result is read, after the second call.
                            var bestBitTimingParameters = new BitTimingParameters();

                            // Nominal set first, then FD. Both are refreshed for the new clock
                            // even when FD is off.
                            var baudrateControlConfigurationList = new List<bool>() { false, true };
                            foreach (var baudrateControlConfiguration in baudrateControlConfigurationList)
                            {
                                // determine control reference
                                bool fd = baudrateControlConfiguration;
                                int lBaudrate = fd ? this.fdBaudrate : this.baudrate;
                                CANSampleCount lSamples = fd ? this.fdSamples : this.samples;
                                int lBRP = fd ? this.fdBRP : this.brp;
                                int lTseg1 = fd ? this.fdTseg1 : this.tseg1;
                                int lTseg2 = fd ? this.fdTseg2 : this.tseg2;
                                int lSJW = fd ? this.fdSJW : this.sjw;
                                ComboBox lBaudrateComboBox = fd ? this.fdBaudrateComboBox : this.baudrateComboBox;
                                AutomationGrid lBaudrateDataGridView = fd ? this.fdBaudrateDataGridView : this.baudrateDataGridView;

                                // refill baudrate combo box
                                lBaudrateComboBox.Items.Clear();
                                // The rate list is rebuilt because which predefined rates have a
                                // usable timing depends on the clock.
                                foreach (int baudrate in PmCANSettings.GetPredefinedBaudRates(true, fd))
                                {
                                    if (this.functionGetBestBitTimingParameters(this.clockFrequency, baudrate, lSamples, ref bestBitTimingParameters))
                                    {
                                        lBaudrateComboBox.Items.Add(PmCANSettings.BaudRateToString(baudrate, true));
                                    }
                                }

                                // calculate new baudrate
                                int newBaudrate = PmCANSettings.CalculateBaudrate(this.clockFrequency, lBRP, PmCANSettings.CalculateNominalBitTime(lTseg1, lTseg2));
                                // The set keeps its prescaler and segments, and only its baud rate
                                // is recomputed at the new clock. If that rate is unchanged, this
                                // set's list is refreshed and nothing else.
                                if (lBaudrate != newBaudrate)
                                {
                                    // The new rate is clamped to the listed range. The last item
                                    // is taken as the lower bound and the first as the upper. With
                                    // an empty list the bounds are 5000 and 15000000, so
                                    // 20,000,000 becomes 15,000,000.
                                    int minBaudrate = 5000;
                                    int maxBaudrate = 15000000;
                                    if (0 < lBaudrateComboBox.Items.Count)
                                    {
                                        minBaudrate = PmCANSettings.BaudRateFromString(lBaudrateComboBox.Items[lBaudrateComboBox.Items.Count - 1].ToString());
                                        maxBaudrate = PmCANSettings.BaudRateFromString(lBaudrateComboBox.Items[0].ToString());
                                    }
                                    lBaudrate = newBaudrate;
                                    if (minBaudrate > lBaudrate)
                                    {
                                        lBaudrate = minBaudrate;
                                    }
                                    else if (maxBaudrate < lBaudrate)
                                    {
                                        lBaudrate = maxBaudrate;
                                    }

                                    // update control
                                    if (fd)
                                    {
                                        this.fdBaudrate = lBaudrate;
                                    }
                                    else
                                    {
                                        this.baudrate = lBaudrate;
                                    }

                                    // update baudrate combo box
                                    lBaudrateComboBox.SelectedIndexChanged -= new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);
                                    // Writes the rate to the combo box with its handler detached,
                                    // as in the other handlers, so no second recomputation starts.
                                    var strBaudrate = PmCANSettings.BaudRateToString(lBaudrate, true);
                                    lBaudrateComboBox.SelectedIndex = lBaudrateComboBox.Items.IndexOf(strBaudrate);
                                    lBaudrateComboBox.Text = strBaudrate;
                                    lBaudrateComboBox.SelectedIndexChanged += new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);

                                    // fill bit timings table
                                    List<BitTimingParameters> bitTimings = new List<BitTimingParameters>();
                                    PmCANSettings.CalculatePossibleBitTimingParameters(this.clockFrequency, lBaudrate, lSamples, ref bitTimings);
                                    FillBitTimingParametersTable(lBaudrateDataGridView, bitTimings);

                                    lBaudrateDataGridView.ClearSelection();
                                    // Selection falls back from the old four values to the
                                    // delegate's best timing. There is no row-0 fallback here. The
                                    // selected row reaches the fields only through the attached
                                    // SelectionChanged handler, which ignores it in advanced mode.
                                    var indexToSelect = SearchBitTimingParametersInTable(lBaudrateDataGridView, lBRP, lTseg1, lTseg2, lSJW);
                                    if(0 > indexToSelect)
                                    {
                                        if (this.functionGetBestBitTimingParameters(this.clockFrequency, lBaudrate, lSamples, ref bestBitTimingParameters))
                                        {
                                            indexToSelect = SearchBitTimingParametersInTable(lBaudrateDataGridView, bestBitTimingParameters);
                                        }
                                    }

                                    if (-1 < indexToSelect)
                                    {
                                        SelectRowInBitTimingParametersTable(lBaudrateDataGridView, indexToSelect);
                                    }
                                }
                            }
                        }
                    }
                }

                // make sure combobox shows current clock frequency
                this.clockFrequencyComboBox.SelectedIndexChanged -= new System.EventHandler(this.ClockFrequencyComboBox_SelectedIndexChanged);
                // The box is always rewritten with the current clock, so invalid or rejected input
                // disappears. The handler is detached during the rewrite.
                var currentFrequency = PmCANSettings.ClockFrequincyToString(this.clockFrequency, true);
                this.clockFrequencyComboBox.SelectedIndex = this.clockFrequencyComboBox.Items.IndexOf(currentFrequency);
                this.clockFrequencyComboBox.Text = currentFrequency;
                this.clockFrequencyComboBox.SelectedIndexChanged += new System.EventHandler(this.ClockFrequencyComboBox_SelectedIndexChanged);

                // ungrey baudrate grid
                this.baudrateDataGridView.Select();
            }
        }

        /// <summary>
        /// Sender should be ComboBox.
        /// The event is called after user entered key in the combo box.
        /// </summary>
        /// <param name="sender">Should be TextBox.</param>
        /// <param name="e">Key press event arguments.</param>
        private void ClockFrequencyComboBox_KeyPress(object? sender, KeyPressEventArgs e)
        {
            if (this.clockFrequencyComboBox == sender as ComboBox)
            {
                if (char.IsControl(e.KeyChar))
                {
                    // Enter applies the typed frequency at once. Any other non-digit is dropped,
                    // so no '.' can be typed here, unlike the baud rate boxes.
                    if ((char)Keys.Enter == e.KeyChar)
                    {
                        ClockFrequencyComboBox_SelectedIndexChanged(sender, e);
                    }
                }
                else if (!char.IsDigit(e.KeyChar))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Sender should be ComboBox.
        /// The event is called after selection change in samples combo box.
        /// </summary>
        /// <param name="sender">Should be ComboBox.</param>
        /// <param name="e">Not used.</param>
        private void SamplesComboBox_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (this.samplesComboBox == sender as ComboBox)
            {
                // Item 1 maps to CANSampleCount_1, and any other item to CANSampleCount_3. Only
                // the nominal sample count is set. Tables and lists are not rebuilt here.
                this.samples = 1 == (int)this.samplesComboBox.SelectedItem ? CANSampleCount.CANSampleCount_1 : CANSampleCount.CANSampleCount_3;
            }
        }

        /// <summary>
        /// Sender should be TextBox or ComboBox.
        /// The event is called after key down event.
        /// Prevents invalid key pressings.
        /// </summary>
        /// <param name="sender">Should be TextBox or ComboBox.</param>
        /// <param name="e">Key event arguments.</param>
        private void ClockFrequencyComboBoxAdvancedPrpTsegSjwTextBox_KeyDown(object? sender, KeyEventArgs e)
        {
            // Every key is suppressed unless listed below. SuppressKeyPress also stops the
            // KeyPress event, so the KeyPress filters see only keys allowed here.
            bool cancelEvent = true;
            if (!e.Control && !e.Alt && !e.Shift)
            {
                switch (e.KeyCode)
                {
                    // Without modifiers, only digits (top row and numpad), Enter, Backspace,
                    // Delete, Home, End, Left and Right pass. Shift and Alt combinations fall
                    // through and are suppressed.
                    case Keys.NumPad0: case Keys.D0:
                    case Keys.NumPad1: case Keys.D1:
                    case Keys.NumPad2: case Keys.D2:
                    case Keys.NumPad3: case Keys.D3:
                    case Keys.NumPad4: case Keys.D4:
                    case Keys.NumPad5: case Keys.D5:
                    case Keys.NumPad6: case Keys.D6:
                    case Keys.NumPad7: case Keys.D7:
                    case Keys.NumPad8: case Keys.D8:
                    case Keys.NumPad9: case Keys.D9:
                    case Keys.Enter: case Keys.Back:
                    case Keys.Delete: case Keys.Home: case Keys.End:
                    case Keys.Left: case Keys.Right:
                        cancelEvent = false;
                        break;
                }
            }
            else if (e.Control)
            {
                // With Ctrl held, select-all, copy and cut pass. Paste passes only if the
                // clipboard text is a whole number.
                switch (e.KeyCode)
                {
                    case Keys.A:
                    case Keys.C:
                    case Keys.X:
                        cancelEvent = false;
                        break;
                    case Keys.V:
                        if (Clipboard.ContainsText())
                        {
                            string clipboardText = Clipboard.GetText().Trim();
                            if (this.clockFrequencyComboBox == sender as ComboBox)
                            {
                                // For the clock box a trailing unit is removed before the check,
                                // so "16 MHz" on the clipboard checks as "16" and the paste is
                                // allowed. "abc" is refused.
                                if (clipboardText.EndsWith("MHz"))
                                {
                                    clipboardText = clipboardText.Substring(0, clipboardText.Length - ("MHz".Length + 1)).Trim();
                                }
                            }

                            int dummy = 0;
                            if (int.TryParse(clipboardText, out dummy))
                            {
                                cancelEvent = false;
                            }
                        }
                        break;
                }
            }
            e.SuppressKeyPress = cancelEvent;
        }

        /// <summary>
        /// Sender should be ComboBox.
        /// The event is called after key down event.
        /// Prevents invalid key pressings.
        /// </summary>
        /// <param name="sender">Should be ComboBox.</param>
        /// <param name="e">Key event arguments.</param>
        private void ClockBaudrateFdBaudrateComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // On the baud rate combos plain keys are not filtered here and go on to
            // BaudrateComboBox_KeyPress. Only Ctrl combinations other than A, C, X and a valid V
            // are suppressed.
            bool cancelEvent = false;
            if (e.Control)
            {
                cancelEvent = true;
                switch (e.KeyCode)
                {
                    case Keys.A:
                    case Keys.C:
                    case Keys.X:
                        cancelEvent = false;
                        break;
                    case Keys.V:
                        if (Clipboard.ContainsText())
                        {
                            string clipboardText = Clipboard.GetText().Trim();
                            if (this.baudrateComboBox == sender as ComboBox || this.fdBaudrateComboBox == sender as ComboBox)
                            {
                                // A trailing "kBit/s" plus the character before it is removed, so
                                // "12.5 kBit/s" checks as "12.5". double.TryParse then accepts
                                // decimal rates for paste.
                                if (clipboardText.EndsWith("kBit/s"))
                                {
                                    clipboardText = clipboardText.Substring(0, clipboardText.Length - ("kBit/s".Length + 1)).Trim();
                                }
                            }

                            double dummy = 0;
                            if (double.TryParse(clipboardText, out dummy))
                            {
                                cancelEvent = false;
                            }
                        }
                        break;
                }
            }
            e.SuppressKeyPress = cancelEvent;
        }
        #endregion
    }
}
