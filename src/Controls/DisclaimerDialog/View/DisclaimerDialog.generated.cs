/*
 * Shows a disclaimer passed in as RTF bytes in a flow document and records whether the user has
 * scrolled it to the end. The constructor hides the window's close button and loads the document.
 * OnApplyTemplate then finds the inner scroll viewer and, on each scroll change, sets ReadToEnd
 * once the offset reaches the bottom. ReadToEnd and ShowAtStart raise PropertyChanged so they can
 * be bound. The close command sets DialogResult to true.
 */
namespace torneTec.PlatformObjects.Controls.DisclaimerDialog.View {
    
    
    /// <summary>
    /// DisclaimerDialog
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    internal partial class DisclaimerDialog : torneTec.PlatformObjects.Controls.Base.DialogBase, global::System.ComponentModel.INotifyPropertyChanged, global::System.Windows.Markup.IComponentConnector {
        
        private bool readToEnd;
        
        private bool showAtStart = true;
        
        private global::System.Windows.Controls.ScrollViewer scrollviewer;
        

        public DisclaimerDialog(string titel, byte[] rtfDocumentText)
        {
            this.InitializeComponent();

            // Must be set before Show or ShowDialog with an owner handle, which then remove the
            // system menu and its close button.
            this.ShowCloseButton = false;
            // Prefixes the markup's title. For example, titel "Tool" and a markup title
            // "Disclaimer" give "Tool Disclaimer".
            this.Title = titel + " " + this.Title;

            using (global::System.IO.Stream stream = new global::System.IO.MemoryStream(rtfDocumentText))
            {
                // The range covers the whole document, so loading replaces all of its content.
                var textRange = new global::System.Windows.Documents.TextRange(this.fdDisclaimer.ContentStart, this.fdDisclaimer.ContentEnd);                        
                textRange.Load(stream, global::System.Windows.DataFormats.Rtf);
            }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Nothing shown here sets it back to false, so once true it stays true.
        /// </summary>
        public bool ReadToEnd
        {
            get { return this.readToEnd; }
            set
            {
                if (value != this.readToEnd)
                {
                    this.readToEnd = value;
                    this.OnPropertyChanged(nameof(this.ReadToEnd));
                }
            }
        }

        public bool ShowAtStart
        {
            get { return this.showAtStart; }
            set
            {
                if (value != this.showAtStart)
                {
                    this.showAtStart = value;
                    this.OnPropertyChanged(nameof(this.ShowAtStart));
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Forces the viewer's template to be applied so that PART_ContentHost can be found. If
            // it is not found, no handler is attached and ReadToEnd is never set by this code.
            this.fdsvDisclaimer.ApplyTemplate();
            this.scrollviewer = this.fdsvDisclaimer.Template.FindName("PART_ContentHost", this.fdsvDisclaimer) as global::System.Windows.Controls.ScrollViewer;
            if(this.scrollviewer != null) {
                this.scrollviewer.ScrollChanged += (object sender, global::System.Windows.Controls.ScrollChangedEventArgs args) =>{
                    this.EnableAcceptWhenTextIsRead();
                };
            }
        }

        private void CanExecuteClose(object sender, global::System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Closing is always allowed and does not depend on ReadToEnd.
            e.CanExecute = true;
        }

        private void EnableAcceptWhenTextIsRead()
        {
            var scrolliewer = this.scrollviewer;
            // If the content fits without scrolling, ScrollableHeight is 0, so the first
            // ScrollChanged from layout already sets ReadToEnd. With ScrollableHeight 500, an
            // offset of 480 does nothing, while 500 sets it.
            if (scrolliewer == null || scrolliewer.ContentVerticalOffset >= scrolliewer.ScrollableHeight)
            {
                this.ReadToEnd = true;
            }
        }

        private void ExecuteClose(object sender, global::System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Closes a modally shown window and makes ShowDialog return true.
            this.DialogResult = true;
        }

        private void OnPropertyChanged([global::System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
