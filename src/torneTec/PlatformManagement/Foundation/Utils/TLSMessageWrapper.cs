using System.Threading;
using torneTec.Common.MessageHandler.MessageWrapper;

namespace torneTec.PlatformManagement.Foundation.Utils
{
    /// <summary>
    /// A message wrapper per thread, so messages raised on a thread are handled by a wrapper of that thread.
    /// </summary>
    public class TLSMessageWrapper
    {
        private readonly ThreadLocal<MessageWrapper> messageWrapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="TLSMessageWrapper"/> class.
        /// </summary>
        /// <param name="mainModuleNumber">The main module number of the messages.</param>
        /// <param name="subModuleNumber">The sub-module number of the messages.</param>
        /// <param name="componentName">The component that raises the messages.</param>
        public TLSMessageWrapper(int mainModuleNumber, int subModuleNumber, string componentName)
        {
            this.messageWrapper = new ThreadLocal<MessageWrapper>(() => new MessageWrapper(mainModuleNumber, subModuleNumber, componentName));
        }

        /// <summary>
        /// Submits a message and waits for the answer its dialog format asks for.
        /// </summary>
        /// <param name="message">The raw message.</param>
        public void SubmitConsideringDialogFormat(object message)
        {
            this.messageWrapper.Value.Submit(message, true);
        }
    }
}
