/*
 * Builds an Error-severity PlatformBase message with code 16 that carries the function name and
 * the error text as parameters.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformBase.Messages
{
  public class IDS_ERROR_CALLING_FOLLOWING_FUNCTION : BaseMessage
  {
    public IDS_ERROR_CALLING_FOLLOWING_FUNCTION(string function, string error)
      : base(Severity.Error)
    {
      ModuleName = "PlatformBase";
      MainModuleNumber = 6;
      SubModuleNumber = 2001;
      MessageCode = 16U;
      DialogFormat = DialogFormat.Icons;
      // The function is added before the error, so keep this order if the parameter list changes.
      AddParameter((object) function);
      AddParameter((object) error);
    }
  }
}
