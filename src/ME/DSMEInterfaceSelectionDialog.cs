/*
 * Puts a grid of ME interfaces with check boxes into a sizable modal form. The OK and Cancel
 * buttons end the form through their DialogResult values, and Enter and Escape map to them. The
 * captions are read from ME resources once the designer layout exists.
 */
using System.Windows.Forms;
using torneTec.PlatformObjects.ME.Resources;

namespace torneTec.PlatformObjects.ME
{
    /// <summary>
    /// Modal dialog around a DSCheckSelectionDataGridViewControl; the caller reads the checked
    /// interface with GetSelectedInterface after OK.
    /// </summary>
    public class DSMEInterfaceSelectionDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private DSCheckSelectionDataGridViewControl m_SelectionControl;

        #region Windows Form Designer generated code
        /// <summary>
        /// The grid is anchored on all sides, so it resizes with the form while the buttons keep
        /// their distance to the bottom right corner.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_SelectionControl = new DSCheckSelectionDataGridViewControl();
            this.SuspendLayout();
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.m_CancelButton.DialogResult = DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(398, 312);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 0;
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.m_OKButton.DialogResult = DialogResult.OK;
            this.m_OKButton.Location = new System.Drawing.Point(317, 312);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 23);
            this.m_OKButton.TabIndex = 1;
            // 
            // m_SelectionControl
            // 
            this.m_SelectionControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SelectionControl.Location = new System.Drawing.Point(12, 12);
            this.m_SelectionControl.Name = "m_SelectionControl";
            this.m_SelectionControl.Size = new System.Drawing.Size(461, 294);
            this.m_SelectionControl.TabIndex = 2;
            // 
            // DSMEInterfaceSelectionDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(485, 347);
            this.Controls.Add(this.m_SelectionControl);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "DSMEInterfaceSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
        #endregion

        public DSMEInterfaceSelectionDialog(PmMeInterfaceSelection interfaceSelection)
        {
            InitializeComponent();

            this.Text = MeResources.IDS_MEInterfaceSelectionDialog_Caption;
            m_OKButton.Text = MeResources.IDS_MEInterfaceSelectionDialog_OKButtonText;
            m_CancelButton.Text = MeResources.IDS_MEInterfaceSelectionDialog_CancelButtonText;

            // This call must follow InitializeComponent, which is where the grid is created.
            m_SelectionControl.InitData(interfaceSelection);
        }

        /// <summary>
        /// Returns the checked interface of the grid.
        /// </summary>
        public PmMeInterface GetSelectedInterface()
        {
            return m_SelectionControl.GetSelectedInterface();
        }

        /// <summary>
        /// Plain help requests get the help topic of the ME interface selection.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            hevent.Handled = true;
            // Requests that already carry a help id are passed through unchanged; any other
            // request gets help id 11174 at the same mouse position.
            base.OnHelpRequested(hevent is Controls.HelpIdEventArgs ? hevent : new Controls.HelpIdEventArgs(hevent.MousePos, 11174));
        }
    }
}
