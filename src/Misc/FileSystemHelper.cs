using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.Common.OsUtilities.FileSystem;

namespace torneTec.PlatformObjects.Misc
{
    /// <summary>
    /// Helper class for file system.
    /// </summary>
    public static class FileSystemHelper
    {
        /// <summary>
        /// The EnvironmentVariableBracket char.
        /// </summary>
        private const string EnvironmentVariableBracket = "%";

        /// <summary>
        /// True, if the path contains illegal chars otherwise false.
        ///     Use Case: Allow underline char
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>True, if the path contains illegal chars otherwise false.</returns>
        public static bool FileHasInvalidChars(string path)
        {
            // Null or empty paths count as valid.
            bool hasInvalidChars = false;

            if (!string.IsNullOrEmpty(path))
            {
                bool invalidPathCharsFound = true;
                // Split on the directory separator, so on Windows every segment between
                // backslashes is checked on its own.
                string[] pathParts = path.Split(Path.DirectorySeparatorChar);
                System.Collections.Generic.List<char> invalidPathChars = PathUtility.GetInvalidPathChars().ToList();
                System.Collections.Generic.List<char> invalidFileNameChars = PathUtility.GetInvalidFileNameChars().ToList();
                foreach (string pathPart in pathParts)
                {
                    bool isDrive = false;
                    // Leading or trailing spaces in any segment make the path invalid.
                    bool hasInvalidChar = pathPart.StartsWith(" ") || pathPart.EndsWith(" ");
                    if (pathPart.Contains(":"))
                    {
                        // A colon is only accepted in the segment the whole path starts with, such
                        // as "C:" in "C:\\dir"; "dir\\a:b" fails.
                        if (path.StartsWith(pathPart))
                        {
                            isDrive = true;
                        }
                        else
                        {
                            hasInvalidChar = true;
                        }
                    }

                    // The drive segment skips the character check because ':' is itself an invalid
                    // file name character.
                    if (!isDrive)
                    {
                        foreach (char c in pathPart)
                        {
                            if (invalidPathChars.Contains(c) || invalidFileNameChars.Contains(c))
                            {
                                hasInvalidChar = true;
                                break;
                            }
                        }
                    }

                    if (hasInvalidChar)
                    {
                        invalidPathCharsFound = false;
                        hasInvalidChars = true;
                        break;
                    }
                }

                // Only reached when every segment passed, so the whole string is checked again
                // below.
                if (invalidPathCharsFound)
                {
                    // Char ':' is allowed in a drive name where a char 'a' must replace it.
                    // In this way, the char just behind the drive char will be checked whether it is a directory separator char.
                    string pathForCheck = path.Replace(':', 'a');

                    // Char '\\' is allowed to separate sub directories and file names where a char 'a' must replace it.
                    // In this way, the char just behind the separating char will be checked.
                    pathForCheck = pathForCheck.Replace('\\', 'a');

                    foreach (char invalidChar in PathUtility.GetInvalidPathChars())
                    {
                        bool invalidCharFound = pathForCheck.Contains(invalidChar);
                        if (invalidCharFound)
                        {
                            hasInvalidChars = true;
                            break;
                        }
                    }

                    if (!hasInvalidChars)
                    {
                        try
                        {
                            // Resolves the environment variable
                            string path2;
                            // An environment variable reference that resolves is checked as its
                            // expanded value.
                            path = ResolveEnvironmentVariable(out path2, path) ? path2 : path;
                            // Used only for the ArgumentException it throws on malformed paths;
                            // the result is discarded.
                            Path.GetDirectoryName(path);
                        }
                        catch (ArgumentException)
                        {
                            hasInvalidChars = true;
                        }
                    }
                }
            }

            return hasInvalidChars;
        }

        /// <summary>
        /// Resolves the environment variable by path
        /// </summary>
        /// <param name="resolvedPath">The resolved path.</param>
        /// <param name="path">The path.</param>
        /// <returns>True, if environment variable was resolved, otherwise false.</returns>
        public static bool ResolveEnvironmentVariable(out string resolvedPath, string path)
        {
            resolvedPath = string.Empty;

            // Is path environment variable?
            bool pathIsEnvironmentVariable = string.IsNullOrEmpty(path) == false &&
                         path.Contains(EnvironmentVariableBracket) &&
                         path.StartsWith(EnvironmentVariableBracket) &&
                         path.EndsWith(EnvironmentVariableBracket) &&
                         path.Length > 3;

            if (pathIsEnvironmentVariable)
            {
                // Resolves environment variable
                string envVarName = path.Replace(EnvironmentVariableBracket, string.Empty);
                resolvedPath = System.Environment.GetEnvironmentVariable(envVarName);
                // Returns false for an undefined or empty variable, and resolvedPath may then be
                // null or empty.
                pathIsEnvironmentVariable = (string.IsNullOrEmpty(resolvedPath) == false);
            }

            return pathIsEnvironmentVariable;
        }
    }
}
