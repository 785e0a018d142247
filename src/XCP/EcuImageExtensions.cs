/*
 * Supplies ECU image file extensions, without dots, as a new array on every read.
 */
namespace torneTec.PlatformObjects.XCP
{
    public static class EcuImageExtensions
    {
        public static string[] Extensions { get { return new string[] { "hex", "s19", "mot", "mmf" }; } }
    }
}
