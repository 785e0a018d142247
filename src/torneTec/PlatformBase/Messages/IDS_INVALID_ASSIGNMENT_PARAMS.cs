/*
 * Declares the error messages for invalid assignment parameters and for wrong MAC or IP addresses.
 * Each class is a BaseMessage of Error severity. Every constructor sets the same module name, main
 * module number 6, submodule number 2001 and Yes/No dialog format, so the MessageCode alone tells
 * the classes apart. Codes run from 2 to 12 in the order of the classes, and no two classes share
 * one.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.PlatformBase.Messages
{
    public class IDS_INVALID_ASSIGNMENT_PARAMS_ANYEQUAL : BaseMessage
    {
        /// <summary>
        /// Severity goes to the base constructor; the other fields are assigned after it has run.
        /// </summary>
        public IDS_INVALID_ASSIGNMENT_PARAMS_ANYEQUAL() :
            base(Severity.Error)
        {
            this.ModuleName = "PlatformBase";
            // 6 and 2001 are the same in every class here, so a message added alongside these uses
            // them unchanged.
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 2001;
            // Code 2. A new message in this group needs a code not already taken; 13 is the next
            // after the highest here.
            this.MessageCode = 2;
            this.DialogFormat = DialogFormat.YesNo;
        }
    }

    public class IDS_INVALID_ASSIGNMENT_PARAMS_IDENTICAL : BaseMessage
    {
        public IDS_INVALID_ASSIGNMENT_PARAMS_IDENTICAL() :
            base(Severity.Error)
        {
            this.ModuleName = "PlatformBase";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 2001;
            // Code 3, one above the previous class; each following class adds one.
            this.MessageCode = 3;
            this.DialogFormat = DialogFormat.YesNo;
        }
    }

    public class IDS_INVALID_ASSIGNMENT_PARAMS_BOARD_NAME : BaseMessage
    {
        public IDS_INVALID_ASSIGNMENT_PARAMS_BOARD_NAME() :
            base(Severity.Error)
        {
            this.ModuleName = "PlatformBase";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 2001;
            this.MessageCode = 4;
            this.DialogFormat = DialogFormat.YesNo;
        }
    }

    public class IDS_INVALID_ASSIGNMENT_PARAMS_SERIAL_NUMBER : BaseMessage
    {
        public IDS_INVALID_ASSIGNMENT_PARAMS_SERIAL_NUMBER() :
            base(Severity.Error)
        {
            this.ModuleName = "PlatformBase";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 2001;
            this.MessageCode = 5;
            this.DialogFormat = DialogFormat.YesNo;
        }
    }

    public class IDS_INVALID_ASSIGNMENT_PARAMS_NET_CLIENT : BaseMessage
    {
        public IDS_INVALID_ASSIGNMENT_PARAMS_NET_CLIENT() :
            base(Severity.Error)
        {
            this.ModuleName = "PlatformBase";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 2001;
            this.MessageCode = 6;
            this.DialogFormat = DialogFormat.YesNo;
        }
    }

    public class IDS_INVALID_ASSIGNMENT_PARAMS_NET_CLIENT_NAME : BaseMessage
    {
        public IDS_INVALID_ASSIGNMENT_PARAMS_NET_CLIENT_NAME() :
            base(Severity.Error)
        {
            this.ModuleName = "PlatformBase";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 2001;
            this.MessageCode = 7;
            this.DialogFormat = DialogFormat.YesNo;
        }
    }

    public class IDS_INVALID_ASSIGNMENT_PARAMS_NET_CLIENT_SERIAL_NUMBER : BaseMessage
    {
        public IDS_INVALID_ASSIGNMENT_PARAMS_NET_CLIENT_SERIAL_NUMBER() :
            base(Severity.Error)
        {
            this.ModuleName = "PlatformBase";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 2001;
            this.MessageCode = 8;
            this.DialogFormat = DialogFormat.YesNo;
        }
    }

    /// <summary>
    /// Unlike the names around it, this one has no PARAMS, yet it uses the same settings with code
    /// 9.
    /// </summary>
    public class IDS_INVALID_ASSIGNMENT_MP_CONFIGURATION : BaseMessage
    {
        public IDS_INVALID_ASSIGNMENT_MP_CONFIGURATION() :
            base(Severity.Error)
        {
            this.ModuleName = "PlatformBase";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 2001;
            this.MessageCode = 9;
            this.DialogFormat = DialogFormat.YesNo;
        }
    }

    public class IDS_INVALID_ASSIGNMENT_PARAMS_MACADDRESS : BaseMessage
    {
        public IDS_INVALID_ASSIGNMENT_PARAMS_MACADDRESS() :
            base(Severity.Error)
        {
            this.ModuleName = "PlatformBase";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 2001;
            this.MessageCode = 10;
            this.DialogFormat = DialogFormat.YesNo;
        }
    }

    /// <summary>
    /// Code 11. This class and the next use the same module and submodule numbers as the parameter
    /// messages.
    /// </summary>
    public class IDS_WRONG_MACADDRESS : BaseMessage
    {
        public IDS_WRONG_MACADDRESS() :
            base(Severity.Error)
        {
            this.ModuleName = "PlatformBase";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 2001;
            this.MessageCode = 11;
            this.DialogFormat = DialogFormat.YesNo;
        }
    }

    public class IDS_WRONG_IPADDRESS : BaseMessage
    {
        public IDS_WRONG_IPADDRESS() :
            base(Severity.Error)
        {
            // Code 12, the highest in this file.
            this.ModuleName = "PlatformBase";
            this.MainModuleNumber = 6;
            this.SubModuleNumber = 2001;
            this.MessageCode = 12;
            this.DialogFormat = DialogFormat.YesNo;
        }
    }
}
