using System.Windows.Forms;
using System.Security.Permissions;

using torneTec.Common.Wizard;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.Common.ManagedResources;
using torneTec.Common.HelpAccess;

using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.Ethernet.Resources;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;

namespace torneTec.PlatformObjects.Ethernet
{
    /// <summary>
    /// Wizard pave to select the network adapter used to communicate with the ECU.
    /// </summary>
    public class NetworkAdapterSelectionWizardPage : NetworkAdapterSelectionControl, IWizardInhibitNextPage, IWizardPane, IHelpIDSupporter
    {
        NetworkAdapters m_AvailableAdapters;

        /// <summary>
        /// Create an instance of NetworkAdapterSelectionWizardPage.
        /// </summary>
        /// <param name="availableAdapters">list of available network adapters</param>
        public NetworkAdapterSelectionWizardPage(NetworkAdapters availableAdapters)
        {
            m_AvailableAdapters = availableAdapters;
        }
        /// <summary>
        /// Returns wherether to allow switching the wizard to the next page.
        /// </summary>
        public bool IsSwitchToNextPageAllowed
        {
            get
            {
                // Reading this property has a side effect: the adapter highlighted in the control
                // becomes the selected adapter.
                NetworkAdapter selectedAdapter = GetSelectedAdapter();
                // With nothing highlighted the previous selection is left unchanged.
                if (selectedAdapter != null)
                {
                    selectedAdapter.Select();
                }
                // return always true
                return true;
            }
        }

        /// <summary>
        /// Called when the page gets active.
        /// </summary>
        public void PaneEntered()
        {
            // The control is refilled every time the page is entered, so a return to this page
            // shows the adapter list again.
            InitData(m_AvailableAdapters);
        }

        /// <summary>
        /// Called when the page gets inactive.
        /// </summary>
        public void PaneLeft()
        {
        }

        /// <summary>
        /// Called when the wizard gets cancelled.
        /// </summary>
        public void WizardCanceled()
        {
        }

        /// <summary>
        /// Called when the wizard was finished.
        /// </summary>
        public void WizardFinished()
        {
        }

        public override string ToString()
        {
            // The wizard shows the page under this caption.
            return EthernetResources.IDS_CATEGORY_NetworkAdapterSelection;
        }

        public int HelpID
        {
            get 
            {
                // Fixed help topic number for this page.
                return 11176;
            }
        }
    }
} // end of namespace
