/*
 * Presents the CAN interface selection control as a wizard step bound to one
 * PmCANInterfaceSelection object. Entering the pane fills the tree from that object. When the
 * wizard asks whether it may move on, the chosen channel is read from the control and written back
 * to the same object, and the step is held back if nothing is chosen.
 */
using torneTec.PlatformObjects;

namespace torneTec.PlatformObjects.CAN
{
  public class DSCANInterfaceSelectionWizardPage : DSCANInterfaceSelectionControl, torneTec.Common.Wizard.IWizardInhibitNextPage, torneTec.Common.Wizard.IWizardPane, torneTec.Common.HelpAccess.IHelpIDSupporter
  {
    #region Member Variables

    private PmCANInterfaceSelection m_InterfaceSelection;

    #endregion // Member Variables

    #region Constructor
    public DSCANInterfaceSelectionWizardPage(PmCANInterfaceSelection InterfaceSelection) 
    {
      m_InterfaceSelection = InterfaceSelection;
    }
    #endregion // Constructor

    #region Private Functions

    /// <summary>
    /// Returns false after showing an error when no channel is selected. Otherwise it returns true
    /// once the write succeeds; a failed write raises a COMException instead of returning.
    /// </summary>
    private bool GetAndWriteSelectedChannel() 
    {
      CANSelectedChannelIdentity selectedChannel;
      CANSelectedChannelIdentity.InitData(out selectedChannel);

      bool bSelectionPerformed = GetSelectedChannel(out selectedChannel);
      if (bSelectionPerformed)
      {
        bool bSuccess = m_InterfaceSelection.WriteSelectedChannel(selectedChannel);
        if (bSuccess == false)
        {
          throw new System.Runtime.InteropServices.COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
        }
      }
      else
      {
        ShowNoSelectionPerformedError();
      }

      return bSelectionPerformed;
    }
    #endregion // Private Functions

    #region overridden functions

    public override string ToString()
    {
      return torneTec.PlatformObjects.CAN.Resources.CanResources.CANInterfaceSelectionDialog_Caption;
    }
    #endregion // overridden functions

    #region IWizardInhibitNextPage implementation

    public bool IsSwitchToNextPageAllowed
    {
      // Every read of this property writes the current selection or shows the no-selection error.
      get { return GetAndWriteSelectedChannel(); }
    }

    #endregion // IWizardInhibitNextPage implementation

    #region IWizardPane implementation

    public void PaneEntered()
    {
      // The tree is rebuilt on every entry, including when the user comes back to this step.
      BuildTree(m_InterfaceSelection);
    }

    public void PaneLeft()
    {
    }

    public void WizardCanceled()
    {
    }

    public void WizardFinished()
    {
    }

    #endregion // IWizardPane implementation

    #region IHelpIDSupporter implementation

    public int HelpID
    {
      get { return 11171; }
    }

    #endregion // IHelpIDSupporter implementation
  }
}
