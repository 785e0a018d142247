using System.Runtime.InteropServices;
using Autom = torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// Container class for CAN Bit Timing settings.
    /// </summary>
    public struct BitTimingParameters
    {
        /// <summary>
        /// SJW - Synchronization Jump Width. Fixed value, for all Bit timings.
        /// </summary>
        public int SJW;

        /// <summary>
        /// BRP - Baud Rate Prescaler. Integer value for granularity or fine adjustment of Baud rate.
        /// </summary>
        public int BRP;

        /// <summary>
        /// SAM - Sample phase. Pick either 1 or 3. Select 3, if additional 2 cycles latency can be afforded. In this way, more SAM 1 phase.
        /// </summary>
        public int SAM;

        /// <summary>
        /// TSEG1.
        /// </summary>
        public int TSEG1;

        /// <summary>
        /// TSEG2.
        /// </summary>
        public int TSEG2;

        /// <summary>
        /// Nominal bit time.
        /// </summary>
        public int NominalBitTime;

        /// <summary>
        /// Obtained information Baud rate.
        /// </summary>
        public int BaudRate;

        /// <summary>
        /// Sample count adjusted due to controller capabilities and bit timing tables model (restrictions applied).
        /// </summary>
        public Autom.CANSampleCount SampleCount;

        /// <summary>
        /// User setting sample point in percent.
        /// </summary>
        public int SamplePoint;
    };
}
