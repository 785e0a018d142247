namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// The bit timing registers of CAN settings as shown in the property grid; the BTR editor
    /// changes them through <see cref="CANSettings"/>.
    /// </summary>
    public class BTRPropertiesData
    {
        private PmCANSettings canSettings;
        private BTRData btrValues;

        /// <summary>
        /// Initializes the data with the registers read from the CAN settings.
        /// </summary>
        /// <param name="CANSettings">The CAN settings the registers belong to.</param>
        /// <param name="BTR0">Bit timing register 0.</param>
        /// <param name="BTR1">Bit timing register 1.</param>
        public BTRPropertiesData(PmCANSettings CANSettings, byte BTR0, byte BTR1)
        {
            canSettings = CANSettings;
            btrValues = PmCANSettings.GetBTRData(BTR0, BTR1);
        }

        /// <summary>Gets the CAN settings.</summary>
        public PmCANSettings CANSettings
        {
            get { return canSettings; }
        }

        /// <summary>Gets the registers and the values derived from them.</summary>
        public BTRData BTRValues
        {
            get { return btrValues; }
        }

        /// <summary>Shows both registers, for example "0x41, 0x14".</summary>
        public override string ToString()
        {
            return string.Format("{0}, {1}", PmCANSettings.BTRToString(btrValues.BTR0), PmCANSettings.BTRToString(btrValues.BTR1));
        }
    }
}
