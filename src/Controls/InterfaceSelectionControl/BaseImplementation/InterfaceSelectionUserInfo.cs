/*
 * Immutable base for user-facing messages with a severity, with value equality on message text and
 * severity, and a hash built from the same two fields.
 */
namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.BaseImplementation
{
    using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public abstract class InterfaceSelectionUserInfo : IInterfaceSelectionUserInfo, IEquatable<IInterfaceSelectionUserInfo>
    {
        #region Constructors

        protected InterfaceSelectionUserInfo(string message, UserInfoSeverity severity)
        {
            this.Message = message; 
            this.Severity = severity; 
        }

        #endregion


        #region Equals

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, so instances of two derived classes never
            // compare equal here even with the same message and severity.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((InterfaceSelectionUserInfo)obj);
        }

        public bool Equals(IInterfaceSelectionUserInfo other)
        {
            // This overload has no exact-type check: any InterfaceSelectionUserInfo subclass with
            // the same message and severity is equal, and other implementations give false.
            return Equals(other as InterfaceSelectionUserInfo);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked lets the multiply wrap. A null message hashes as 0, so a null message
                // with a severity whose integer value is 2 gives 2.
                return ((Message != null ? Message.GetHashCode() : 0) * 397) ^ (int)Severity;
            }
        }

        protected bool Equals(InterfaceSelectionUserInfo other)
        {
            return other != null && string.Equals(Message, other.Message) && Severity == other.Severity;
        }

        #endregion


        #region Properties

        public string Message { get; }
        public UserInfoSeverity Severity { get; }

        #endregion
    }
}
