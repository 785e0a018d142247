/*
 * Builds an Error-severity PlatformBase message with code 13 that carries a single parameter.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformBase.Messages
{
  public class IDS_EXCEPTION_DISPOSE_INHERITANCE_DEVICE_BASE : BaseMessage
  {
    public IDS_EXCEPTION_DISPOSE_INHERITANCE_DEVICE_BASE(string param1)
      : base(Severity.Error)
    {
      ModuleName = "PlatformBase";
      MainModuleNumber = 6;
      SubModuleNumber = 2001;
      MessageCode = 13U;
      DialogFormat = DialogFormat.Icons;
      // param1 is the only parameter, and it is passed to AddParameter as an object without
      // conversion.
      AddParameter((object) param1);
    }
  }
}
