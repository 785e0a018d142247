using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.KLine
{
    /// <summary>
    /// Structure that specifies the identity of a K-Line Controller
    /// </summary>
    /// <remarks>
    /// With all indexes you always start with 0.
    /// </remarks>
    public struct KLineChannelIdentity
    {
        /// <summary>
        ///The string that specifies the name of the vendor.
        /// </summary>
        public string VendorName;
        /// <summary>
        ///The string that specifies the name of the interface.
        /// </summary>
        public string InterfaceName;
        /// <summary>
        ///The string that specifies the serial number of the interface.
        /// </summary>
        public string InterfaceSerialNumber;
        /// <summary>
        ///The index of the K-Line controller.
        /// </summary>
        public int ChannelIndex;

        /// <summary>
        /// A method for initializing variables of the type KLineChannelIdentity.
        ///</summary>
        ///<remarks>
        /// In script languages the structure cannot be created in memory, but have to have a instance. In Compare to managed code where you can create an instance, the COM Interop cuurently
        /// provides not way to get an instance of a structure. So we had to give the choice here of writing plenty more methods and give them another name, so we let the structure be filled
        /// with a method. Using builder.net the COM structure exposes a constructor as well. You need to ignore that constructor represented halso in the library browser as InitData.
        /// </remarks>
        /// <param name="channel">[out] the KLineChannelIdentity instance to initialize.</param>
        public static void InitData(out KLineChannelIdentity channel)
        {
            // An out parameter must have every field assigned before return. Strings are set to
            // empty rather than left null, so scripts can read them without null checks.
            channel.VendorName = "";
            channel.InterfaceName = "";
            // Indexes are 0-based, so 0 also denotes the first controller and does not mean
            // "unset".
            channel.ChannelIndex = 0;
            channel.InterfaceSerialNumber = "";
        }
    }

    /// <summary>
    /// Structure that specifies detailed configuration data for a controller.
    /// </summary>
    public struct KLineSelectedChannelIdentity
    {
        /// <summary>
        /// Determines if the controller is assigned automatically.
        /// </summary>
        public bool AutomaticAssignment;
        /// <summary>
        /// The K-Line controller identity <see cref="KLineChannelIdentity"/>
        /// </summary>
        public KLineChannelIdentity Channel;
        /// <summary>
        ///A method for initializing variables of the type KLineSelectedChannelIdentity.
        ///</summary>
        ///<remarks>
        /// In script languages the structure cannot be created in memory, but have to have a instance. In Compare to managed code where you can create an instance, the COM Interop cuurently
        /// provides not way to get an instance of a structure. So we had to give the choice here of writing plenty more methods and give them another name, so we let the structure be filled
        /// with a method. Using builder.net the COM structure exposes a constructor as well. You need to ignore that constructor represented halso in the library browser as InitData.
        /// </remarks>
        /// <param name="selection"><i>[out]</i> the KLineSelectedChannelIdentity instance to initialize.</param>
        public static void InitData(out KLineSelectedChannelIdentity selection)
        {
            // Manual selection is the default after initialisation.
            selection.AutomaticAssignment = false;
            // Reuses the channel initialiser so the nested identity gets the same empty-string and
            // 0 defaults. Passing the field as out satisfies definite assignment for the whole
            // struct.
            KLineChannelIdentity.InitData(out selection.Channel);
        }
    }
}
