/*
 * Defines a parameterless PlatformBase message of Exception severity with code 18, under module 6
 * and submodule 2001.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformBase.Messages
{
  public class IDS_CALL_DURING_CHECK_ERROR : BaseMessage
  {
    public IDS_CALL_DURING_CHECK_ERROR()
      : base(Severity.Exception)
    {
      ModuleName = "PlatformBase";
      MainModuleNumber = 6;
      SubModuleNumber = 2001;
      // 18 is the only value that sets this message apart from the code 17 message beside it.
      MessageCode = 18U;
      DialogFormat = DialogFormat.Icons;
    }
  }
}
