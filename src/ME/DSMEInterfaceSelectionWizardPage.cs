using torneTec.Common.Wizard;
using torneTec.Common.HelpAccess;
using torneTec.PlatformObjects.ME.Resources;
using torneTec.PlatformObjects.Common.Resources;
using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.ME
{
    /// <summary>
    /// Class which implements the wizard pane class.
    /// </summary>
    // <id>0A338FEA-21BE-47ef-B9B5-2784909E32B9</id>
    public class DSMEInterfaceSelectionWizardPage : DSCheckSelectionDataGridViewControl, IWizardInhibitNextPage, IWizardPane, IHelpIDSupporter
    {
        #region Internal Attributes

        /// <summary>
        /// Stores the current PmMeInterfaceSelection instance to 
        /// use it for reading PmMeInterface and EnumerateInterface.
        /// </summary>
        // <id>062EA9D1-5814-4230-AD3E-0971AB1E27A1</id>
        private PmMeInterfaceSelection m_MEInterfaceSelection;

        #endregion

        #region Constructors & Co

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="MEInterfaceSelection">Current PmMeInterfaceSelection instance to use
        /// for reading PmMeInterface and EnumerateInterface.</param>
        // <id>9AEA1FE4-0324-46fd-9657-94E90CC38D8D</id>
        public DSMEInterfaceSelectionWizardPage(PmMeInterfaceSelection MEInterfaceSelection)
        {
            m_MEInterfaceSelection = MEInterfaceSelection;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// If it has to be written to instance variable PmMeInterfaceSelection.PmMeInterface
        /// this method does it with a get-off-directive.
        /// </summary>
        /// <returns>It is always true.</returns>
        /// <id>73BD6FE0-180B-4a37-BA8F-A3B4BD82E8B1</id>
        private bool GetAndWriteSelectedInterface()
        {
            // The selection is written every time the wizard asks whether it may move on, not only
            // when the wizard finishes.
            PmMeInterface selectedInterface = GetSelectedInterface();
            // A failed write throws a COMException instead of returning false, so the method never
            // returns false.
            if (m_MEInterfaceSelection.WriteSelectedInterface(selectedInterface) == false)
                throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
            else
                return true;
        }

        /// <summary>
        /// Returns a text which should be displayed when no help is attached.
        /// </summary>
        /// <returns>The first free wizard pane text.</returns>
        // <id>F8E329FB-D08F-4754-8722-7BA8B26723B4</id>
        public override string ToString()
        {
            // The dialog caption is returned so the wizard has a title to show for this pane.
            return MeResources.IDS_MEInterfaceSelectionDialog_Caption;
        }

        #endregion

        #region IWizardInhibitNextPage Members

        /// <summary>
        /// Gets a value if it is allowed to switch to the next page.
        /// Note that this method does an internal write operation.
        /// So it saves the selected interface.
        /// </summary>
        // <id>393BCA51-0113-4cef-B53C-2C1DE20FE977</id>
        public bool IsSwitchToNextPageAllowed
        {
            // Reading this property has a side effect: it stores the currently selected interface
            // in the selection object.
            get {return GetAndWriteSelectedInterface() ;}
        }

        #endregion

        #region IWizardPane Members

        /// <summary>
        /// Method to enter to the wizard pane.
        /// </summary>
        // <id>5E042722-3F75-438c-B014-6E0864765469</id>
        public void PaneEntered() 
        {
            // The grid is filled again each time the pane is entered, so changes made to the
            // selection object since the last visit are picked up.
            InitData(m_MEInterfaceSelection);
        }

        /// <summary>
        /// Method to left from the wizard pane.
        /// </summary>
        // <id>DFD53549-9F68-4120-8BB1-D4C544DA95C4</id>
        public void PaneLeft() {}

        /// <summary>
        /// Method to perform necessary actions for the wizard pane 
        /// if the wizard has been canceled.
        /// </summary>
        // <id>EDD0725F-87A0-49be-9D05-61E49B2C2501</id>
        public void WizardCanceled() {}

        /// <summary>
        /// Method to perform necessary actions for the wizard pane 
        /// if the wizard has been finished successfully.
        /// </summary>
        // <id>DF866043-9A76-44a5-B041-CFFA44D39F05</id>
        public void WizardFinished() {}

        #endregion

        #region IHelpIDSupporter Members

        /// <summary>
        /// Gets the Help-ID for this wizard pane.
        /// </summary>
        // <id>29334A86-1D89-4472-B605-EA4C94A8B985</id>
        public int HelpID { get {return 11174;} }

        #endregion
    }
}
