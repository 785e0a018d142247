/*
 * Builds an Error-severity PlatformBase message with code 14 for a failed property read, carrying
 * the property name and the error text.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformBase.Messages
{
  public class IDS_ERROR_READING_FOLLOWING_PROPERTY : BaseMessage
  {
    public IDS_ERROR_READING_FOLLOWING_PROPERTY(string property, string error)
      : base(Severity.Error)
    {
      ModuleName = "PlatformBase";
      MainModuleNumber = 6;
      SubModuleNumber = 2001;
      MessageCode = 14U;
      DialogFormat = DialogFormat.Icons;
      // The property is added before the error, the same order the write message with code 15
      // uses.
      AddParameter((object) property);
      AddParameter((object) error);
    }
  }
}
