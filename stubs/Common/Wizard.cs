// Stand-in for the host tool's wizard and help interfaces (torneTec.Common.Wizard,
// torneTec.Common.HelpAccess): declarations only; the host's wizard calls them.
namespace torneTec.Common.Wizard
{
    public interface IWizardPane
    {
        void PaneEntered();

        void PaneLeft();

        void WizardCanceled();

        void WizardFinished();
    }

    public interface IWizardInhibitNextPage
    {
        bool IsSwitchToNextPageAllowed { get; }
    }

    public interface IWizardCaptionStringProvider
    {
        string CaptionString { get; }
    }
}

namespace torneTec.Common.HelpAccess
{
    public interface IHelpIDSupporter
    {
        int HelpID { get; }
    }
}
