/*
 * Builds an Error-severity PlatformBase message with code 15 for a failed property write, shaped
 * like the read message with code 14.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformBase.Messages
{
  public class IDS_ERROR_WRITING_FOLLOWING_PROPERTY : BaseMessage
  {
    public IDS_ERROR_WRITING_FOLLOWING_PROPERTY(string property, string error)
      : base(Severity.Error)
    {
      ModuleName = "PlatformBase";
      MainModuleNumber = 6;
      SubModuleNumber = 2001;
      MessageCode = 15U;
      DialogFormat = DialogFormat.Icons;
      // The property goes first and the error second, matching the read message.
      AddParameter((object) property);
      AddParameter((object) error);
    }
  }
}
