using System.Drawing;
using System.Windows.Forms;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Controls.Resources;

namespace torneTec.PlatformObjects.Controls
{
    /// <summary>
    /// Dialog that edits the memory segments of a platform in a <see cref="MemorySegmentsControl"/>.
    /// OK and Apply write the changes to the segments; Cancel drops them.
    /// </summary>
    public class MemorySegmentsDialog : Form
    {
        /// <summary>
        /// Help topic of the memory segments.
        /// </summary>
        private const int HELP_ID = 50344058;

        private readonly MemorySegmentsControl m_MemorySegmentsControl = new MemorySegmentsControl();

        public MemorySegmentsDialog(PmMemorySegments memorySegments)
        {
            Text = ControlResources.MEMORY_SEGMENTS_DialogCaption;
            // The segment control has already scaled itself by its font; the client is sized around it.
            ClientSize = new Size(m_MemorySegmentsControl.Width + 16, m_MemorySegmentsControl.Height + 48);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            m_MemorySegmentsControl.Location = new Point(8, 8);
            m_MemorySegmentsControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(m_MemorySegmentsControl);
            m_MemorySegmentsControl.InitData(memorySegments);

            Button helpButton = AddButton(ControlResources.MEMORY_SEGMENTS_HelpButton, 1);
            Button applyButton = AddButton(ControlResources.MEMORY_SEGMENTS_ApplyButton, 2);
            Button cancelButton = AddButton(ControlResources.MEMORY_SEGMENTS_CancelButton, 3);
            Button okButton = AddButton(ControlResources.MEMORY_SEGMENTS_OKButton, 4);
            CancelButton = cancelButton;
            okButton.Click += delegate
            {
                m_MemorySegmentsControl.ApplyChanges();
                DialogResult = DialogResult.OK;
                Close();
            };
            cancelButton.Click += delegate
            {
                DialogResult = DialogResult.Cancel;
                Close();
            };
            applyButton.Click += delegate { m_MemorySegmentsControl.ApplyChanges(); };
            helpButton.Click += delegate { OnHelpRequested(new HelpIdEventArgs(MousePosition, HELP_ID)); };
        }

        /// <summary>
        /// Closing without OK drops the segments reserved for added rows.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                m_MemorySegmentsControl.WizardCanceled();
            }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Plain help requests (F1) are raised with the help id of the memory segments.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            HelpEventArgs helpEventArgs = hevent as HelpIdEventArgs ?? new HelpIdEventArgs(hevent.MousePos, HELP_ID);
            base.OnHelpRequested(helpEventArgs);
            hevent.Handled = helpEventArgs.Handled;
        }

        /// <summary>
        /// Adds a button at the given place from the right in the row below the segments.
        /// </summary>
        private Button AddButton(string text, int placeFromRight)
        {
            Button button = new Button { Text = text, Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            button.Location = new Point(ClientSize.Width - 8 - placeFromRight * 81 + 6, ClientSize.Height - 31);
            Controls.Add(button);
            return button;
        }
    }
}
