namespace torneTec.PlatformObjects.Controls.Base
{
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;

	using torneTec.ExceptionLogger;

	using Interop = System.Windows.Interop;

	/// <summary>
	/// Base class for dialogs.
	/// </summary>    
	[ComVisible(false)]
	public abstract class DialogBase : System.Windows.Window
	{
		#region Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogBase"/> class.
		/// </summary>
		protected DialogBase()
		{
            this.ShowCloseButton = true;
		}

        /// <summary>
        /// Flag indicating if close button should be displayed.
        /// </summary>
        public bool ShowCloseButton
        {
            // Read only when Show(IntPtr) or ShowDialog(IntPtr) creates the handle, so later
            // changes have no effect on a window that is already shown.
            get;
            set;
        }

        /// <summary>
        /// Displays the dialog.
        /// </summary>
        /// <param name="ownerHandle">Window handle of the owner window.</param>
        public virtual void Show(IntPtr ownerHandle)
        {
            // The owner is set and the handle created before showing, so that the style change
            // below can be applied to an existing window.
            Interop.WindowInteropHelper windowInteropHelper = new Interop.WindowInteropHelper(this);
            windowInteropHelper.Owner = ownerHandle;
            windowInteropHelper.EnsureHandle();

            if (!this.ShowCloseButton)
            {
                this.HideCloseButton(windowInteropHelper.Handle);
            }

            this.Show();
        }

		/// <summary>
		/// Displays the dialog modal.
		/// </summary>
		/// <param name="ownerHandle">Window handle of the owner window.</param>        
		public virtual bool? ShowDialog(IntPtr ownerHandle)
		{
            Interop.WindowInteropHelper windowInteropHelper = new Interop.WindowInteropHelper(this);
			windowInteropHelper.Owner = ownerHandle;
            windowInteropHelper.EnsureHandle();

            if (!this.ShowCloseButton)
            {
                this.HideCloseButton(windowInteropHelper.Handle);
            }

		    // The hook is removed in finally, so an exception from ShowDialog does not leave
		    // WndProc attached to the window.
		    using (Interop.HwndSource hwndSource = Interop.HwndSource.FromHwnd(windowInteropHelper.Handle))
		    {
		        // FromHwnd can return null, so the dialog still opens, only without help-key
		        // handling.
		        hwndSource?.AddHook(this.WndProc);
		        bool? dialogResult = null;
		        try
		        {
		            dialogResult = this.ShowDialog();
		        }
		        finally
		        {
		            hwndSource?.RemoveHook(this.WndProc);
		        }

		        return dialogResult;
		    }
		}

		/// <summary>
		/// Invokes the Help command.
		/// </summary>
		/// <param name="hwnd">Handle of the window that has received the Help message.</param>
		/// <returns>True, if Help shall be processed, otherwise false.</returns>
		protected virtual bool OnHelp(IntPtr hwnd)
		{
			return false;
		}

		#endregion

		#region Implementation

        /// <summary>
        /// Removing WS_SYSMENU hides the caption close button and the system menu together.
        /// SWP_FRAMECHANGED makes the new style take effect without moving, resizing or changing
        /// the z-order.
        /// </summary>
        private void HideCloseButton(IntPtr hwnd)
        {
            const int GWL_STYLE = -16;
            const uint WS_SYSMENU = 0x00080000;
            const uint SWP_NOSIZE = 0x0001;
            const uint SWP_NOMOVE = 0x0002;
            const uint SWP_FRAMECHANGED = 0x0020;
            const uint SWP_NOOWNERZORDER = 0x0200;

            // The style is read as a 32-bit int. Clearing WS_SYSMENU keeps every other style bit,
            // for example 0x16CF0000 becomes 0x16C70000.
            int currentStyle = Win32Functions.GetWindowLong(hwnd, GWL_STYLE);
            Win32Functions.SetWindowLongPtr(hwnd, GWL_STYLE, new System.IntPtr(currentStyle & ~WS_SYSMENU));
            Win32Functions.SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOOWNERZORDER | SWP_NOMOVE | SWP_NOSIZE | SWP_FRAMECHANGED);
        }

		/// <summary>
		/// Window proc to be used in window subclassing scenarios.
		/// </summary>
		/// <param name="hwnd">Handle of the window that has received the message.</param>
		/// <param name="msg">The message.</param>
		/// <param name="wParam">Additional information about the message.</param>
		/// <param name="lParam">Additional information about the message.</param>
		/// <param name="handled">True, if the events was handled.</param>
		/// <returns>The result of processing the event.</returns>
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
	        // 0x0053 is WM_HELP, which is sent when the F1 key is pressed.
	        const int HELP_MESSAGE = 0x0053;

            if (HELP_MESSAGE == msg)
			{
                try
				{
				    // Only this message is marked handled, and only when OnHelp returns true.
				    // Every other message always goes on to the default processing.
				    handled = this.OnHelp(hwnd);
				}
                catch (Exception exception)
                {
                    // Exceptions are logged and not rethrown, so a failing help handler does not
                    // break the message loop.
                    var logger = UnexpectedExceptionLogFactory.CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name);
                    logger.Error(exception);
                }
            }

			return IntPtr.Zero;
		}

		#endregion
	}
}
