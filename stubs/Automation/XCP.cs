// Stand-in for the host tool's XCP automation interfaces (torneTec.PlatformManagement.Automation): declarations only.
using System.Collections;

namespace torneTec.PlatformManagement.Automation
{
    public interface IPmXCPSettings
    {
        IPmXCPSeedAndKeySettings SeedAndKeySettings { get; }
        IPmXCPChecksumCalculation ChecksumCalculation { get; }
        bool QuickStart { get; set; }
        IPmXCPSettingsAdvanced Advanced { get; }
    }

    public interface IPmXCPSettingsAdvanced
    {
        ByteOrder ServiceByteOrder { get; set; }
        string XCPDriverVersion { get; }
        bool ReadXCPSettingsFromECU { get; set; }
        bool CyclicStatusDetection { get; set; }
        IPmXCPTimeStampSettings TimeStampSettings { get; }
        bool PID_OFF { get; set; }
        bool SplitArrayIntoBaseTypes { get; set; }
        int MAX_DTO { get; set; }
        int MAX_CTO { get; set; }
        IPmCalibrationPlatformProtocolLogging ProtocolLayerLogging { get; }
        IPmXCPOptionalCommands OptionalCommands { get; }
        IPmXCPTimeoutSettings TimeoutSettings { get; }
        IPmXCPCommunicationModes CommunicationModes { get; }
    }

    public interface IPmXCPSeedAndKeySettings
    {
        string SeedAndKeyDLLFullPath { get; set; }
    }

    public interface IPmXCPChecksumCalculation
    {
        XCPChecksumCalculationType Algorithm { get; set; }
        string ChecksumDLLFullPath { get; set; }
        int MAX_BLOCK_SIZE { get; set; }
        bool UseChecksumCalculation { get; set; }
    }

    public interface IPmXCPTimeStampSettings
    {
        bool UseTimeStamps { get; set; }
        int Ticks { get; set; }
        XCPTimeStampSize Size { get; set; }
        XCPTimeStampResolution Resolution { get; set; }
    }

    public interface IPmXCPTimeoutSettings
    {
        int T1 { get; set; }
        int T2 { get; set; }
        int T7 { get; set; }
    }

    public interface IPmXCPCommunicationModes
    {
        bool SLAVE_BLOCK_MODE { get; set; }
        bool MASTER_BLOCK_MODE { get; set; }
        int MASTER_BLOCK_MODE_MAX_BS { get; set; }
        int MASTER_BLOCK_MODE_MIN_ST { get; set; }
    }

    public interface IPmXCPCanAckSettings
    {
        bool UseAcknowledgeCheck { get; set; }
        int Timeout { get; set; }
    }

    public interface IPmXCPOptionalCommands
    {
        IEnumerator GetEnumerator();
        bool Contains(string Command);
        IPmXCPOptionalCommand Item(object Index);
        int Count { get; }
    }

    public interface IPmXCPOptionalCommand
    {
        string Name { get; }
        bool Enabled { get; set; }
    }

    public interface IPmXCPResources
    {
        ECUStateFlag CAL_PAG { get; }
        ECUStateFlag DAQ { get; }
        ECUStateFlag STIM { get; }
        ECUStateFlag PGM { get; }
    }

    public interface IPmXCPResourceProtectionStates
    {
        ECUStateFlag CAL_PAG { get; }
        ECUStateFlag DAQ { get; }
        ECUStateFlag STIM { get; }
        ECUStateFlag PGM { get; }
    }

    public interface IPmXCPSessionStates
    {
        ECUStateFlag STORE_CAL_REQ { get; }
        ECUStateFlag STORE_DAQ_REQ { get; }
        ECUStateFlag CLEAR_DAQ_REQ { get; }
        ECUStateFlag DAQ_RUNNING { get; }
        ECUStateFlag RESUME { get; }
    }

    public interface IPmXCPSlaveIdentifications
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        IPmXCPSlaveIdentification Item(object Index);
    }

    public interface IPmXCPSlaveIdentification
    {
        int Type { get; }
        string Identifier { get; }
    }

    public interface IPmXCPInstanceSelection
    {
        IPmXCPInstances AvailableInstances { get; }
        IPmXCPInstance SelectedInstance { get; }
    }

    public interface IPmXCPInstances
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        bool Contains(string itemIdentifier);
        IPmXCPInstance Item(object itemIdentifier);
    }

    public interface IPmXCPInstance
    {
        string TransportLayerInstance { get; }
        void Select();
    }

    public interface IPmCalibrationPlatformTransportLayerLogging
    {
        string LogFilesDirectoryName { get; set; }
        int MaximumFileSize { get; set; }
        TransportLayerConfigurationLogging Configuration { get; set; }
        TransportLayerCommunicationLogging Communication { get; set; }
    }

    /// <summary>State of an ECU resource, protection or session flag as the device reports it.</summary>
    public enum ECUStateFlag
    {
        Not_Available = 0,
        ECURSRC_NOK = Not_Available,
        Available = 1,
        ECURSCR_AVAIL = Available,
        RequestFlag_NotSet = 2,
        RequestFlag_Set = 3,
    }

    public enum XCPChecksumCalculationType
    {
        XCP_CS_ECU,
        XCP_CS_USER,
        XCP_CS_ADD_11,
        XCP_CS_ADD_12,
        XCP_CS_ADD_14,
        XCP_CS_ADD_22,
        XCP_CS_ADD_24,
        XCP_CS_ADD_44,
        XCP_CS_CRC_16,
        XCP_CS_CRC_16_CITT,
        XCP_CS_CRC_32,
    }

    /// <summary>Time stamp size; None (0) is left out of the editor's choices.</summary>
    public enum XCPTimeStampSize
    {
        XCPTimeStampSizeNone = 0,
        XCPTimeStampSize1,
        XCPTimeStampSize2,
        XCPTimeStampSize4,
    }

    public enum XCPTimeStampResolution
    {
        XCPTimeStampResolutionNS,
        XCPTimeStampResolutionUS,
        XCPTimeStampResolutionMS,
        XCPTimeStampResolutionSEC0,
        XCPTimeStampResolutionSEC1,
        XCPTimeStampResolutionSEC2,
        XCPTimeStampResolutionSEC3,
        XCPTimeStampResolutionSEC4,
        XCPTimeStampResolutionSEC5,
        XCPTimeStampResolutionSEC6,
        XCPTimeStampResolutionSEC7,
        XCPTimeStampResolutionRESERVED,
        XCPTimeStampResolutionFS,
    }

    public enum TransportLayerConfigurationLogging
    {
        ConfigurationLogDisabled,
        ConfigurationLogEnabled,
    }

    public enum TransportLayerCommunicationLogging
    {
        CommunicationLogDisabled,
        CommunicationLogFrames,
    }

    public enum ByteOrder
    {
        bcmIntel,
        bcmMotorola,
    }
}
