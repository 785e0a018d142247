// Stand-in for the host tool's automation enums (torneTec.PlatformManagement.Automation): declarations only.
namespace torneTec.PlatformManagement.Automation
{
    /// <summary>Connection state of a platform; the platform reports only Disconnected or Connected.</summary>
    public enum ConnectionState
    {
        Disconnected = 0,
        csDisconnected = Disconnected,
        disconnected = Disconnected,
        CONNECTION_STATE_CLOSED = Disconnected,
        ConnDisconnected = Disconnected,
        ConnectionStateDisconnected = Disconnected,
        ConnectionState_Disconnected = Disconnected,
        pi_ConnectionState_Disconnected = Disconnected,
        NotConnected = Disconnected,
        Initialized = Disconnected,
        Hardware = Disconnected,
        Offline = Disconnected,
        OnlineMode = Disconnected,
        Connected = 1,
        CONNECTION_STATE_OPEN = Connected,
    }

    /// <summary>Type of a platform, used to pick the resource switch of a board.</summary>
    public enum PlatformType
    {
        DS1005,
        DS1006,
        DS1103,
        DS1104,
        DS1105,
        DS1202,
        DS1403,
        DS4002,
        DS4302,
        SCALEXIO,
        SCALEXIOAE,
        DAUGHTERCARD,
        LABCAR,
        ETAS_LABCAR,
        VEOS,
        MAPORT,
        CCOBOXUP,
        DS1007,
        MCLABCARDEVICE,
        MGM,
        CONTROLDESK,
        LABCAR_PROTO,
        DS4203,
    }

    /// <summary>Page concept of a calibration device.</summary>
    public enum PageConcept
    {
        PC_None,
        PC_WP,
        PC_RP,
        PC_RP_WP,
        Variants = PC_RP_WP,
    }
}
