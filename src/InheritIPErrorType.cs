/*
 * Turns each ErrorTypes value into a user-facing message taken from InheritanceResources, through
 * an extension method that callers can invoke directly on the enum value.
 */
using torneTec.PlatformObjects.Common.Inheritance.Resources;

namespace torneTec.PlatformObjects
{
    using torneTec.PlatformObjects.Common.Inheritance.Helpers;

    internal static class InheritIPErrorType
    {
        /// <summary>
        /// The resource texts are read once, when the class is first used, so a later change of UI
        /// culture does not alter these cached messages.
        /// </summary>
        private static readonly string NoApplicationLoaded = InheritanceResources.INHERIT_ERROR_NO_APPLOADED;
        private static readonly string NoApplicationName = InheritanceResources.INHERIT_ERROR_NO_APPNAME;
        private static readonly string NoError = InheritanceResources.INHERIT_ERROR_NO_ERROR;
        private static readonly string NoMatchingApplicationNameFound = InheritanceResources.INHERIT_ERROR_NO_MATCHING_APP_FOUND;
        private static readonly string NoParentID = InheritanceResources.INHERIT_ERROR_NO_ID_OR_APP;
        private static readonly string NoPlatformObjectFound = InheritanceResources.INHERIT_ERROR_NO_PLATFORM_FOUND;

        internal static string GetMessageForError(this ErrorTypes type)
        {
            // Any enum value that has no case below keeps this empty string, so callers get an
            // empty message rather than an exception.
            var message = string.Empty;

            switch (type)
            {
                case ErrorTypes.NoError:
                    message = NoError;
                    break;
                case ErrorTypes.NoApplicationLoaded:
                    message = NoApplicationLoaded;
                    break;
                case ErrorTypes.NoApplicationName:
                    message = NoApplicationName;
                    break;
                case ErrorTypes.NoMatchingApplicationNameFound:
                    message = NoMatchingApplicationNameFound;
                    break;
                case ErrorTypes.NoParentID:
                    message = NoParentID;
                    break;
                case ErrorTypes.NoPlatformObjectFound:
                    message = NoPlatformObjectFound;
                    break;
            }
            // Every listed case only assigns and breaks, so there is a single exit point.
            return message;
        }
    }
}
