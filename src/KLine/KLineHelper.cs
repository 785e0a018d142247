namespace torneTec.PlatformObjects.KLine
{
    /// <summary>
    /// Abstract with a protected constructor, so it is never instantiated and only scopes the
    /// nested enum.
    /// </summary>
    internal abstract class KLineHelper
    {
        protected KLineHelper()
        {
        }

        /// <summary>RPC errors that can occur in the PM for K-Line API</summary>
        public enum NativeRPCHResults
        {
            /// <summary>
            /// RPC_E_DISCONNECTED
            /// </summary>
            RPC_E_DISCONNECTED = -2147417848
        }
    }
}
