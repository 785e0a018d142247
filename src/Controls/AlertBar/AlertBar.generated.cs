/*
 * Shows the first entry of a bound list of user-info messages as one line of text with a severity
 * icon, and lets the host bind a command for closing the current message. Assigning Messages runs
 * the change callback, which clears the text block, icon and tooltip and then, if the list has any
 * entries, rebuilds them from the first entry only. That entry's message is split into fragments
 * by the hyperlink parser. Each fragment becomes a plain run or a clickable hyperlink. A clicked
 * hyperlink opens the help topic when the parser finds a help id in its address.
 */
namespace torneTec.PlatformObjects.Controls.AlertBar {
    
    
    /// <summary>
    /// AlertBar
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class AlertBar : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// MessagesProperty
        /// </summary>
        public static readonly System.Windows.DependencyProperty MessagesProperty = System.Windows.DependencyProperty.Register("Messages", typeof(System.Collections.Generic.IList<torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces.IInterfaceSelectionUserInfo>), typeof(AlertBar), new System.Windows.PropertyMetadata(default(System.Collections.Generic.IList<torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces.IInterfaceSelectionUserInfo>), new System.Windows.PropertyChangedCallback(MessagesPropertyChanged)));
        
        /// <summary>
        /// CloseCurrentMessageCmdProperty
        /// </summary>
        public static readonly System.Windows.DependencyProperty CloseCurrentMessageCmdProperty = System.Windows.DependencyProperty.Register("CloseCurrentMessageCmd", typeof(System.Windows.Input.ICommand), typeof(AlertBar), new System.Windows.PropertyMetadata((System.Windows.PropertyChangedCallback)null));
        
        /// <summary>
        /// Creates the named elements tbMessageText and imageSeverity, which the Messages callback
        /// writes to.
        /// </summary>
        public AlertBar() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Gets the command CloseCurrentMessage which can be bound to Commands.
        /// </summary>
        public System.Windows.Input.ICommand CloseCurrentMessageCmd
        {
            // Returns whatever command the host bound. This class never invokes it itself.
            get
            {
                return ((System.Windows.Input.ICommand)(this.GetValue(AlertBar.CloseCurrentMessageCmdProperty)));
            }
            set
            {
                this.SetValue(AlertBar.CloseCurrentMessageCmdProperty, value);
            }
        }
        
        /// <summary>
        /// The callback runs only when a different list is assigned, so adding items to a list that
        /// is already set does not refresh the bar.
        /// </summary>
        public System.Collections.Generic.IList<torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces.IInterfaceSelectionUserInfo> Messages
        {
            get
            {
                return ((System.Collections.Generic.IList<torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces.IInterfaceSelectionUserInfo>)(this.GetValue(AlertBar.MessagesProperty)));
            }
            set
            {
                this.SetValue(AlertBar.MessagesProperty, value);
            }
        }
        
        private static void MessagesPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Returns at once if the object is not an AlertBar.
            var alertBar = d as AlertBar;
            if (alertBar != null)
            {
                // Setting Text replaces the whole content of the TextBlock, so the inlines added
                // below start from an empty block and do not pile up.
                alertBar.tbMessageText.Text = string.Empty;

                alertBar.imageSeverity.Source = null;
                alertBar.tbMessageText.ToolTip = string.Empty;
                
                // A null or empty list leaves the bar blank with no icon and an empty tooltip.
                // Entries after index 0 are never shown.
                if (e.NewValue is System.Collections.Generic.IList<torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces.IInterfaceSelectionUserInfo> messages && messages.Count > 0)
                {
                    var tooltip = new System.Text.StringBuilder();
                    
                    foreach (var textFragment in torneTec.PlatformObjects.Controls.InterfaceSelectionControl.HyperlinkParser.HyperlinkParser.ParseTextFragments(messages[0].Message))
                    {
                        var inline = GetInlineFromTextFragment(textFragment);
                        alertBar.tbMessageText.Inlines.Add(inline);
                        // The tooltip joins only the fragments' display texts, with no link
                        // addresses. For example, a plain fragment "Open " followed by a link
                        // fragment with text "help" gives the tooltip "Open help".
                        tooltip.Append(textFragment.Text);
                    }
                    
                    alertBar.tbMessageText.ToolTip = tooltip.ToString();
                    // The icon is chosen only by the first message's severity. The bitmap is then
                    // converted into a WPF image source.
                    var bitmap = torneTec.PlatformObjects.Controls.InterfaceSelectionControl.ViewModel.InterfaceSelectionData.GetBitmapFromUserInfoSeverity(messages[0].Severity);
                    alertBar.imageSeverity.Source = torneTec.PlatformObjects.Controls.InterfaceSelectionControl.View.BitmapToImageSourceConverter.ConvertToImageSource(bitmap);
                }
            }
        }

        private static global::System.Windows.Documents.Inline GetInlineFromTextFragment(torneTec.PlatformObjects.Controls.InterfaceSelectionControl.HyperlinkParser.ITextFragment textFragment)
        {
            global::System.Windows.Documents.Inline inline = null;
            if (textFragment is torneTec.PlatformObjects.Controls.InterfaceSelectionControl.HyperlinkParser.IHyperlinkFragment hyperlinkFragment)
            {
                // The fragment's Hyperlink string must parse as an absolute URI, because new Uri
                // throws otherwise and the exception leaves the callback.
                var hyperlink = new global::System.Windows.Documents.Hyperlink {NavigateUri = new System.Uri(hyperlinkFragment.Hyperlink)};
                hyperlink.Inlines.Add(hyperlinkFragment.Text);
                hyperlink.RequestNavigate += (sender, e1) =>
                {
                    // Only addresses from which the parser extracts a help id do anything here.
                    // Other links are ignored by this handler.
                    if (torneTec.PlatformObjects.Controls.InterfaceSelectionControl.HyperlinkParser.HyperlinkParser.TryGetHelpId(e1.Uri.ToString(), out var helpId))
                    {
                        torneTec.PlatformObjects.Controls.Base.Help.DisplayHelp(helpId);
                    }
                };
                inline = hyperlink;
            }
            else
            {
                // Any fragment that is not a hyperlink fragment is shown as plain text.
                inline = new global::System.Windows.Documents.Run(textFragment.Text);
            }

            return inline;
        }
    }
}
