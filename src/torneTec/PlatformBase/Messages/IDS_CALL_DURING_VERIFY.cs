/*
 * Defines a parameterless PlatformBase message of Exception severity with code 17, under module 6
 * and submodule 2001.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformBase.Messages
{
  public class IDS_CALL_DURING_VERIFY : BaseMessage
  {
    public IDS_CALL_DURING_VERIFY()
      : base(Severity.Exception)
    {
      ModuleName = "PlatformBase";
      MainModuleNumber = 6;
      SubModuleNumber = 2001;
      // Codes 17 and 18 are the two Exception-severity codes in this submodule.
      MessageCode = 17U;
      DialogFormat = DialogFormat.Icons;
    }
  }
}
