using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// Bit timing of a CAN controller as held by the bit timing registers BTR0 and BTR1, with the
    /// values derived from them (see <see cref="PmCANSettings.GetBTRData"/>).
    /// </summary>
    public struct BTRData
    {
        /// <summary>Bit timing register 0.</summary>
        public int BTR0;

        /// <summary>Bit timing register 1.</summary>
        public int BTR1;

        /// <summary>Synchronization jump width in tq.</summary>
        public int SJW;

        /// <summary>Baud rate prescaler.</summary>
        public int BRP;

        /// <summary>Sampling bit: 0 for one sample, 1 for three samples.</summary>
        public int SAM;

        /// <summary>Time segment 1 in tq.</summary>
        public int TSEG1;

        /// <summary>Time segment 2 in tq.</summary>
        public int TSEG2;

        /// <summary>Nominal bit time in tq.</summary>
        public int NominalBitTime;

        /// <summary>Baud rate in bit/s.</summary>
        public int BaudRate;

        /// <summary>Samples per bit.</summary>
        public CANSampleCount SampleCount;

        /// <summary>Sample point in percent.</summary>
        public int SamplePoint;

        /// <summary>Whether the register combination is valid.</summary>
        public bool IsValid;

        /// <summary>
        /// Initializes the data: all values 0, one sample, not valid.
        /// </summary>
        /// <param name="Data">The data to initialize.</param>
        public static void InitData(out BTRData Data)
        {
            Data = new BTRData();
            Data.SampleCount = CANSampleCount.One;
        }
    }
}
