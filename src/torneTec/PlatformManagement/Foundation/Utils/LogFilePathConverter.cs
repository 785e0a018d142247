using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using System;

namespace torneTec.PlatformManagement.Foundation.Utils
{
    /// <summary>
    /// The class supports the functionality to convert variable paths to their current values.
    /// </summary>
    public static class LogFilePathConverter
    {
        #region Private Fields

        /// <summary>
        /// The variable for the DefaultPath.
        /// </summary>
        private const string DefaultPathVar = "%DEFAULT_PATH%";

        /// <summary>
        /// The local application data variable. The value is the user profile directory. In Windows:%USERPROFILE%\AppData\Local
        /// </summary>
        private const string LocalAppDataVar = "LOCALAPPDATA";

        /// <summary>
        /// The variable for the Product GUID used in relative paths.
        /// </summary>
        private const string ProductGuidVar = "PRODUCT_GUID";
        
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the Default Path variable.
        /// </summary>
        public static string DefaultPathVariable => DefaultPathVar;

        #endregion

        #region Public Methods

        /// <summary>
        /// This method converts the variables in a path to their current values.
        /// </summary>
        /// <param name="input">The input path containing variables.</param>
        /// <returns>Returns the path with resolved variable values.</returns>
        public static string ConvertVariablesToAbsolutePath(string input)
            {
                // The placeholder names match case-sensitively; if LOCALAPPDATA is unset the
                // placeholder is replaced by an empty string. A null input throws.
                input = input.Replace("%LOCALAPPDATA%", System.Environment.GetEnvironmentVariable(LocalAppDataVar));
                // Replacement order does not matter here, as the two placeholders are independent
                // tokens.
                return input.Replace("%PRODUCT_GUID%", ProductEnvironment.InstallationGuid.ToString());
            }

        /// <summary>
        /// This method converts an absolute path into a path containing variables.
        /// </summary>
        /// <param name="input">The absolute path</param>
        /// <returns>The path containing variables.</returns>
        public static string ConvertAbsolutePathToGenericPath(string input)
        {
            // The folder value is replaced before the GUID, so a GUID inside the folder path is
            // absorbed into %LOCALAPPDATA% and round-trips through ConvertVariablesToAbsolutePath.
            string localAppData = System.Environment.GetEnvironmentVariable(LocalAppDataVar);
             // If LOCALAPPDATA is unset or empty, string.Replace throws; matching is
             // case-sensitive, so a path spelled with different casing stays absolute.
             input = input.Replace(localAppData, "%LOCALAPPDATA%");
            return input.Replace(ProductEnvironment.InstallationGuid.ToString(), "%PRODUCT_GUID%");
        }

        #endregion
    }
}
