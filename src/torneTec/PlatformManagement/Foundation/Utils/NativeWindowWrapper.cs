using System;
using System.Windows.Forms;

namespace torneTec.PlatformManagement.Foundation.Utils
{
    /// <summary>
    /// Wraps a native window handle, so a WinForms dialog can be shown modal to that window.
    /// </summary>
    public class NativeWindowWrapper : IWin32Window
    {
        /// <summary>
        /// Initializes the wrapper with the handle of the owner window.
        /// </summary>
        /// <param name="handle">The native window handle.</param>
        public NativeWindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        /// <summary>
        /// Gets the native window handle.
        /// </summary>
        public IntPtr Handle { get; }
    }
}
