using System.Linq;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.Common.DSERRORMODULEWRAPPERLib3;
using torneTec.Common.MessageHandler.ComAdapter;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.ControlDeskSequenceController.Interfaces.DoNotUseExceptions;

namespace torneTec.PlatformObjects.MessageStack
{
    /// <summary>
    /// Provides service to handle received stack with messages from COM module.
    /// </summary>
    public static class MessageStackHandler
    {
        /// <summary>
        /// Handles the received stack.
        /// </summary>
        /// <param name="messageStack">The message stack.</param>
        /// <param name="errorStackModule">The error stack module.</param>
        /// <param name="messageHandler">The message handler.</param>
        public static void HandleStack(int messageStack, _IDSMessageModule2 errorStackModule, MessageWrapper messageHandler)
        {
            // A zero handle means there is nothing to handle or free.
            if (messageStack != 0)
            {
                // When automated, only errors raise; the messages are not submitted to the message
                // handler.
                if (AutomationFlag.IsAutomated)
                {
                    ThrowExceptionIfError(messageStack, errorStackModule);
                }
                else
                {
                    SubmitMessagesAndFreeStack(messageStack, errorStackModule, messageHandler);
                }
            }
        }

        /// <summary>
        /// Submits the messages of the message stack and frees the message stack.
        /// </summary>
        /// <param name="messageStack">The message stack.</param>
        /// <param name="errorStackModule">The error stack module.</param>
        /// <param name="messageHandler">The message handler.</param>
        public static void SubmitMessages(int messageStack, _IDSMessageModule2 errorStackModule, MessageWrapper messageHandler)
        {
            if (messageStack != 0)
            {
                SubmitMessagesAndFreeStack(messageStack, errorStackModule, messageHandler);
            }
        }

        /// <summary>
        /// Throws the exception if there is an error.
        /// </summary>
        /// <param name="messageStack">The message stack.</param>
        /// <param name="errorStackModule">The error stack module.</param>
        /// <exception cref="LegacyErrorStackException">Uses the error stack to create an exception.</exception>
        private static void ThrowExceptionIfError(int messageStack, _IDSMessageModule2 errorStackModule)
        {
            if (IsError(messageStack))
            {
#pragma warning disable 0618
                COMException error;
                // The stack is read before FreeStack, since its messages are no longer available
                // after freeing.
                object[] allMessages = errorStackModule.GetAllMessageObjects(messageStack);
                if (allMessages != null)
                {
                    error = new LegacyErrorStackException(string.Join("\n", allMessages.Select(s => ((IComMessage)s).GetMessageText())));
                }
                else
                {
                    error = new COMException($"The following error code does not contain a message: {messageStack}.");
                }

                // Freed before throwing so the stack is released on the error path too.
                errorStackModule.FreeStack(messageStack);

                throw error;
#pragma warning restore 0618
            }
            else
            {
                // Non-error stacks are freed unread in automated mode.
                errorStackModule.FreeStack(messageStack);
            }
        }

        /// <summary>
        /// Determines whether the stack indicates an error.
        /// </summary>
        /// <param name="messageStack">The message stack with the results.</param>
        /// <returns>
        ///   <c>true</c> if the stack indicates an error; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsError(int messageStack)
        {
            // Negative handles mark errors; positive handles hold messages only.
            return messageStack < 0;
        }

        /// <summary>
        /// Submits the messages of the stack and frees it.
        /// </summary>
        /// <param name="messageStack">The message stack to submit.</param>
        /// <param name="errorStackModule">The error stack module.</param>
        /// <param name="messageHandler">The message handler.</param>
        private static void SubmitMessagesAndFreeStack(int messageStack, _IDSMessageModule2 errorStackModule, MessageWrapper messageHandler)
        {
            object[] allMessages = errorStackModule.GetAllMessageObjects(messageStack);
            // If the module returns no messages, the stack is left unfreed.
            if (allMessages != null)
            {
                foreach (IComMessage errorMessage in allMessages)
                {
                    // Messages are submitted in the order the module returns them.
                    messageHandler.Submit(errorMessage.RawMessage, true);
                }

                errorStackModule.FreeStack(messageStack);
            }
        }
    }
}
