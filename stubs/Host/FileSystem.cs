// Stand-in for the host's file-system utilities (torneTec.Common.OsUtilities.FileSystem): the characters the
// running system refuses in paths and file names.
using System.IO;

namespace torneTec.Common.OsUtilities.FileSystem
{
    public static class PathUtility
    {
        public static char[] GetInvalidPathChars() { return Path.GetInvalidPathChars(); }

        public static char[] GetInvalidFileNameChars() { return Path.GetInvalidFileNameChars(); }
    }
}
