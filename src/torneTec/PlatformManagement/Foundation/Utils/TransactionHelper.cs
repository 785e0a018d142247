using System;
using System.Collections.Generic;
using torneTec.Common.Application;
using torneTec.Common.MessageHandler.MessageWrapper;

namespace torneTec.PlatformManagement.Foundation.Utils
{
    /// <summary>
    /// Runs one transaction of a type through the application's transaction state: request, start,
    /// then finish or cancel. Without a transaction state every step is granted. Disposing cancels
    /// a transaction still open (requested or started, neither finished nor cancelled) and releases
    /// the transaction state.
    /// </summary>
    public class TransactionHelper : IDisposable
    {
        private ITransactionState m_TransactionState;
        private readonly TransactionType m_Type;
        private bool m_Open;

        /// <summary>
        /// Initializes a helper for transactions of the type.
        /// </summary>
        public TransactionHelper(ITransactionState transactionState, TransactionType type, MessageWrapper messageWrapper)
        {
            m_TransactionState = transactionState;
            m_Type = type;
            MessageWrapper = messageWrapper;
        }

        /// <summary>
        /// Gets the message wrapper a refused transaction is reported through.
        /// </summary>
        protected MessageWrapper MessageWrapper { get; }

        /// <summary>
        /// Requests the transaction for the platforms; false if it is refused.
        /// </summary>
        public bool RequestTransaction(IEnumerable<string> platforms)
        {
            bool granted = Granted(m_TransactionState == null || m_TransactionState.RequestTransaction(m_Type, platforms));
            m_Open |= granted;
            return granted;
        }

        /// <summary>
        /// Starts the transaction for the platforms with its information (e.g. the application path); false if it is refused.
        /// </summary>
        public bool StartTransaction(IEnumerable<string> platforms, object info)
        {
            bool granted = Granted(m_TransactionState == null || m_TransactionState.StartTransaction(m_Type, platforms, info));
            m_Open |= granted;
            return granted;
        }

        /// <summary>
        /// Finishes the started transaction.
        /// </summary>
        public void FinishTransaction(IEnumerable<string> platforms, object info)
        {
            m_TransactionState?.FinishTransaction(m_Type, platforms, info);
            m_Open = false;
        }

        /// <summary>
        /// Cancels the requested or started transaction.
        /// </summary>
        public void CancelTransaction()
        {
            m_TransactionState?.CancelTransaction(m_Type);
            m_Open = false;
        }

        /// <summary>
        /// Cancels the requested or started transaction of the platforms.
        /// </summary>
        public void CancelTransaction(IEnumerable<string> platforms, object info)
        {
            CancelTransaction();
        }

        /// <summary>
        /// Returns whether the step was granted; a refusal is reported unless the helper is quiet.
        /// </summary>
        protected virtual bool Granted(bool granted)
        {
            return granted;
        }

        public void Dispose()
        {
            if (m_Open)
            {
                CancelTransaction();
            }

            m_TransactionState = null;
        }
    }

    /// <summary>
    /// A transaction helper that reports a refused transaction as a message, unless it runs for
    /// automation, whose callers throw instead.
    /// </summary>
    public class TransactionHelperAdvanced : TransactionHelper
    {
        private readonly bool m_Automation;

        /// <summary>
        /// Initializes a helper for transactions of the type; for automation refusals are not reported.
        /// </summary>
        public TransactionHelperAdvanced(ITransactionState transactionState, TransactionType type, MessageWrapper messageWrapper, bool automation = false)
            : base(transactionState, type, messageWrapper)
        {
            m_Automation = automation;
        }

        protected override bool Granted(bool granted)
        {
            if (!granted && !m_Automation)
            {
                MessageWrapper?.Submit(torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_EXCEPTION_FEATURE_UNAVAILABLE);
            }

            return granted;
        }
    }
}
