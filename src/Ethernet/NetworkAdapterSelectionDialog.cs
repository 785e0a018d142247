/*
 * Wraps an adapter selection control in a sizable modal form with OK and Cancel buttons. The
 * DialogResult values of those buttons close the form, and Enter and Escape map to them. The
 * captions come from resources and are set after the designer layout is built.
 */
using System.Windows.Forms;
using torneTec.PlatformObjects.Ethernet.Resources;

namespace torneTec.PlatformObjects.Ethernet
{
    /// <summary>
    /// Modal dialog around a NetworkAdapterSelectionControl; the caller reads the checked adapter
    /// with GetSelectedAdapter after OK.
    /// </summary>
    public class NetworkAdapterSelectionDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private NetworkAdapterSelectionControl m_SelectionControl;

        #region Windows Form Designer generated code
        /// <summary>
        /// Anchors let the selection control grow with the form while both buttons stay at the
        /// bottom right.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_SelectionControl = new NetworkAdapterSelectionControl();
            this.SuspendLayout();
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.m_CancelButton.DialogResult = DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(458, 312);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 0;
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.m_OKButton.DialogResult = DialogResult.OK;
            this.m_OKButton.Location = new System.Drawing.Point(377, 312);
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
            this.m_SelectionControl.Size = new System.Drawing.Size(521, 294);
            this.m_SelectionControl.TabIndex = 2;
            // 
            // NetworkAdapterSelectionDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(545, 347);
            this.Controls.Add(this.m_SelectionControl);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "NetworkAdapterSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
        #endregion

        public NetworkAdapterSelectionDialog(NetworkAdapters availableAdapters)
        {
            InitializeComponent();

            this.Text = EthernetResources.IDS_NetworkAdapterSelectionDialog_Caption;
            m_OKButton.Text = EthernetResources.IDS_MEInterfaceSelectionDialog_OKButtonText;
            m_CancelButton.Text = EthernetResources.IDS_MEInterfaceSelectionDialog_CancelButtonText;

            // InitializeComponent must run first, because it creates the control that receives the
            // adapters here.
            m_SelectionControl.InitData(availableAdapters);
        }

        /// <summary>
        /// Returns the checked adapter of the control, or null.
        /// </summary>
        public NetworkAdapter GetSelectedAdapter()
        {
            return m_SelectionControl.GetSelectedAdapter();
        }

        /// <summary>
        /// Plain help requests get the help topic of the network adapter selection.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // A plain F1 request is replaced by one with help id 11176 at the same mouse position;
            // the request is marked handled before it is forwarded.
            hevent.Handled = true;
            base.OnHelpRequested(hevent is HelpIdEventArgs ? hevent : new HelpIdEventArgs(hevent.MousePos, 11176));
        }
    }
}
