/*
 * Wraps the FlexRay interface selection control as a wizard page. The PmFlexRayInterfaceSelection
 * given to the constructor is kept and handed to BuildTree each time the page is entered, so the
 * tree is rebuilt from that object on every visit. Moving on to the next page depends on
 * WriteSelection, and the leave, cancel and finish notifications do nothing.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using torneTec.Common.HelpAccess;
using torneTec.Common.Wizard;

using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformObjects.FlexRay
{
    /// <summary>
    /// This class implements the wizard page for interface selection
    /// </summary>
    public class FlexRayInterfaceSelectionWizardPage : FlexRayInterfaceSelectionControl, IWizardInhibitNextPage, IWizardPane, IHelpIDSupporter
    {
        #region Member
        /// <summary>
        /// Set once in the constructor and read on each PaneEntered; a null passed in reaches
        /// BuildTree as it is.
        /// </summary>
        PmFlexRayInterfaceSelection m_FlexRayInterfaceSelection;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="FlexRayInterfaceSelection">FlexRayInterfaceSelection object</param>
        public FlexRayInterfaceSelectionWizardPage(PmFlexRayInterfaceSelection FlexRayInterfaceSelection)
        {
            m_FlexRayInterfaceSelection = FlexRayInterfaceSelection;
        }

        public override string ToString()
        {
            return Resources.FlexRayResource.FlexRayInterfaceSelectionDialog_Caption;
        }
        #endregion

        #region IWizardInhibitNextPage Members

        public bool IsSwitchToNextPageAllowed
        {
            get
            {
                // WriteSelection runs each time the wizard reads this property, and its result
                // alone decides whether the next page may be shown.
                return WriteSelection();
            }
        }

        #endregion

        #region IWizardPane Members

        public void PaneEntered()
        {
            BuildTree(m_FlexRayInterfaceSelection);
        }

        public void PaneLeft()
        {
            //nothing to do
        }

        public void WizardCanceled()
        {
            //nothing to do
        }

        public void WizardFinished()
        {
            //nothing to do
        }

        #endregion

        #region IHelpIDSupporter Members

        public int HelpID
        {
            get { return 11177; }
        }

        #endregion
    }
}
