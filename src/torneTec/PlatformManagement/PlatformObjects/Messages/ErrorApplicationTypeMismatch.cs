using torneTec.Common.MessageHandler;

namespace torneTec.PlatformManagement.PlatformObjects.Messages
{
    /// <summary>
    /// Error message for an application built for another platform type; parameters go in order
    /// application path then platform type.
    /// </summary>
    public class ErrorApplicationTypeMismatch : BaseMessage
    {
        public ErrorApplicationTypeMismatch(string path, string platformType)
          : base(Severity.Error)
        {
            ModuleName = "PlatformBase";
            MainModuleNumber = 6;
            SubModuleNumber = 2001;
            MessageCode = 19U;
            DialogFormat = DialogFormat.Icons;
            AddParameter((object)path);
            AddParameter((object)platformType);
        }
    }
}
