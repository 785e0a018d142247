using System.Runtime.InteropServices;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

namespace torneTec.PlatformObjects.CAN.UIAutomation
{
    /// <summary>
    /// Generic grid class for interoperation with UI Automation.
    /// </summary>
    [ComVisible(false)]
    public class AutomationGrid : DataGridView
    {
        /// <summary>
        /// Window message sent to obtain accessibility information.
        /// </summary>
        public const int WM_GETOBJECT = 0x003D;

        /// <summary>
        /// One provider per grid, created on first use and then reused. Every root request for this
        /// window therefore gets the same object. The field is typed object, and the UI Automation
        /// calls sit in their own method, so the grid itself loads and runs where UI Automation
        /// is missing (Mono).
        /// </summary>
        private object provider;
        private AutomationGridProvider Provider
        {
            get
            {
                if (provider == null)
                {
                    provider = new AutomationGridProvider(this);
                }
                return (AutomationGridProvider)provider;
            }
        }

        /// <summary>
        /// Overrides Method WndProc to get UI Automation to find and
        /// aggregate other grid elements
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_GETOBJECT && ReturnRootProvider(ref m))
            {
                // Returning skips the base handler, so it cannot answer the same message with
                // its own accessibility object.
                return;
            }
            base.WndProc(ref m);
        }

        private bool ReturnRootProvider(ref Message m)
        {
            // Only the UI Automation root object id is answered here. Other object ids fall
            // through to the default DataGridView handling.
            if (m.LParam.ToInt64() == AutomationInteropProvider.RootObjectId)
            {
                m.Result = AutomationInteropProvider.ReturnRawElementProvider(
                  this.Handle,
                  m.WParam,
                  m.LParam,
                  this.Provider);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public AutomationGrid()
        {

        }

    }
}
