/*
 * Exposes one device memory segment, held as an IDeviceMemorySegment interface, as an object that
 * a property grid and COM automation clients can read and edit. Every public property reads or
 * writes straight through that interface, and the class keeps no copy of the values. Each editable
 * setter checks that calibration is stopped and acts only when the value differs. It then marks
 * the segment as user-defined, raises PropertyChanged and calls OnMemorySettingChanged, which
 * sends remote commands through the owning device to refresh the segment lists. Size and
 * StartAddress keep the segment inside a 32-bit address space: they clamp the value, or throw when
 * AutomationFlag.IsAutomated is set. The explicit IPmMemorySegment members may route each call
 * through m_STAInvoker, run the public property inside an AutomationFlag(true) scope, and let an
 * AppDomain data entry block setters.
 */
using System;
using torneTec.PlatformManagement.Automation;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;

using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization;
using torneTec.PlatformObjects.Common.Resources;
using System.ComponentModel;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;

namespace torneTec.PlatformObjects.Common
{
    /// ----------------------------------------------------------------------------
    /// <summary>
    /// Represents a Memory Segment.
    /// </summary>
    /// ----------------------------------------------------------------------------
    [ClassInterface(ClassInterfaceType.AutoDispatch), 
      ComDefaultInterface(typeof(IPmMemorySegment)), 
      ComVisible(true)] 
    public class PmMemorySegment : IPmMemorySegment, INotifyPropertyChanged
    {
        #region Definitions and Initialization
        // Member Variables
        private DeviceExtensionBase m_ExtensionBase;
        private PmMemorySegments m_MemorySegmentsCollection;
        /// <summary>
        /// Device-side segment that every property delegates to. UpdateSegmentInterfacePointer can
        /// replace it, after which all reads and writes go to the new object.
        /// </summary>
        private torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceMemorySegment m_IDeviceMemorySegment;
        /// <summary>
        /// Created per instance. The explicit interface members ask it whether a call must be
        /// re-dispatched and, if so, hand the call to it.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        // Resource String Constants
        private const string IDS_RESOURCES_ASSEMBLY = "torneTec.PlatformBase";
        /// <summary>
        /// Base name and assembly passed to the Localizable attributes below, so display names and
        /// descriptions are looked up as resource strings.
        /// </summary>
        private const string IDS_RESOURCES_NAMESPACE_COMMON = "torneTec.PlatformObjects.Common.Resources.CommonResources";

        /// <summary>Constructor of a memory segment</summary>
        /// <param name="extensionBase">The Device that has the memory to configure</param>
        /// <param name="memorySegmentsColection">The memory segments collection where the memory is embedded</param>
        /// <param name="iDeviceMemorySegment">The C++ memory segment</param>
        public PmMemorySegment(DeviceExtensionBase extensionBase, PmMemorySegments memorySegmentsColection, torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceMemorySegment iDeviceMemorySegment)
        {
            // No argument is checked for null here. A null extensionBase or segment shows up
            // later, when a property or setter first dereferences it.
            m_ExtensionBase = extensionBase;
            m_MemorySegmentsCollection = memorySegmentsColection;
            m_IDeviceMemorySegment = iDeviceMemorySegment;
        }

        /// <summary>update memory segments internal pointer</summary>
        public void UpdateSegmentInterfacePointer(torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceMemorySegment iDeviceMemorySegment)
        {
            // Only the reference is swapped. No PropertyChanged event is raised and no refresh
            // command is sent, so listeners see the new values only on their next read.
            m_IDeviceMemorySegment = iDeviceMemorySegment;
        }

        /// <summary >
        /// ToString always returns a blank.
        /// </summary>
        /// <returns> A String with a blank </returns>
        public override string ToString()
        {
            return " ";
        }
        /// <summary>
        /// Hidden from the property grid. Gives other code the underlying segment interface, the
        /// same object set by the constructor or UpdateSegmentInterfacePointer.
        /// </summary>
        [Browsable(false)]
        public torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceMemorySegment DeviceMemorySegment
        {
            get
            {
                return m_IDeviceMemorySegment;
            }
        }
        #endregion // Definitions and Initialization

        #region Internal Properties
        /// <summary>Memory segment internal name</summary>
        [Browsable(false)]
        public string InternalName
        {
            get
            {
                // Reads the segment's Name, which is distinct from the DisplayName that the public
                // Name property shows and edits.
                return m_IDeviceMemorySegment.Name;
            }
        }


        /// <summary>Memory segment type</summary>
        [Browsable(false)]
        public torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.MemorySegmentTypes InternalSegmentType
        {
            get
            {
                // The raw integer SegmentType is cast to the enum without a range check. Every
                // editable setter in this class writes UserDefined into it. It is a separate value
                // from MemoryType, which the Type property uses.
                return (torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.MemorySegmentTypes)m_IDeviceMemorySegment.SegmentType;
            }
        }

        #endregion Internal Properties

        #region INotifyPropertyChanged Members

        /// <summary>
        /// INotofyPropertyChanged event that is raised when a property has been changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        #region Events

        /// <summary>
        /// This procedure calls the internal command to refresh memory segments after a 
        /// change of memory settings.
        /// </summary>
        /// <returns>Error code from C++</returns>
        [Browsable(false)]
        public int OnMemorySettingChanged()
        {
            //check if automated
            object remoteCommandInfo = null;
            object parameter = null;
            object internalParameter = null;
            object reserved = null;

            // Holds the result of the optional reset command and stays 0 when the automation flag
            // is clear.
            int error = 0;
            // When the flag is clear, only the refresh command below is sent.
            if (AutomationFlag.IsAutomated)
            {
                // reset the conflict flag; like every memory-segment command, a remote command
                remoteCommandInfo = DMRemoteCommands.ResetMemoryAndMappingConflictFlags;
                error = m_ExtensionBase.Device.ExecuteCommand((int)DeviceRequests.DRQ_REMOTE_COMMAND, ref remoteCommandInfo, ref parameter, ref internalParameter, ref reserved);
                if (error != 0)
                {
                    // A failing reset is reported through HandleStack but does not stop the
                    // refresh below.
                    m_ExtensionBase.HandleStack(error);
                }
            }

            // refresh memory segments
            remoteCommandInfo = DMRemoteCommands.RefreshListsStartingPoint;
            // All four ref arguments are assigned afresh, so nothing the reset command wrote back
            // leaks into the refresh request. internalParameter carries this segment's interface.
            parameter = DMRemoteCommandParameters.RefreshListsOfMemorySegments;
            internalParameter = m_IDeviceMemorySegment;
            reserved = null;

            // Sent on every call, automated or not.
            int ret = m_ExtensionBase.Device.ExecuteCommand((int)DeviceRequests.DRQ_REMOTE_COMMAND, ref remoteCommandInfo, ref parameter, ref internalParameter, ref reserved);
            if (ret != 0)
            {
                m_ExtensionBase.HandleStack(ret);
            }

            // A refresh error takes precedence; otherwise the reset error is returned, which is 0
            // when not automated. Example: the reset fails with 5 and the refresh succeeds, so 5
            // is returned; if both fail, the refresh code is returned.
            if (ret != 0)
            {
                return ret;
            }
            else
            {
                return error;
            }
        }

        #endregion // Events

        #region Public/Internal Properties

        /// <summary> Description string of the memory segment.</summary>
        [HelpIDAttribute(50344016)
        , LocalizableDescriptionAttribute("IDS_DESCRIPTION_MEMORY_SEGMENT_DESCRIPTION", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)
        , LocalizableDisplayNameAttribute("IDS_DISPLAY_NAME_MEMORY_SEGMENT_DESCRIPTION", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)
        , SortOrder(500)
        ]
        public string Description
        {
            get
            {
                return m_IDeviceMemorySegment.Description;
            }
            set
            {
                // check before changing a property if calibration is stopped
                m_ExtensionBase.CheckCalibrationStateStopped();

                // The calibration check runs before this comparison, so even assigning the same
                // text goes through it. An unchanged value causes no write, event or refresh.
                if (m_IDeviceMemorySegment.Description != value)
                {
                    m_IDeviceMemorySegment.Description = value;
                    // Set the type of our segment to user-defined
                    m_IDeviceMemorySegment.SegmentType = (int)torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.MemorySegmentTypes.UserDefined;
                    // The event is raised before OnMemorySettingChanged, whose return code is
                    // ignored here. Failures are reported only through HandleStack inside that
                    // method.
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Description"));
                    OnMemorySettingChanged();
                }

            }
        }

        /// <summary>The last address of the memory segment.</summary>
        [LocalizableDisplayNameAttribute("IDS_DISPLAY_NAME_MEMORY_SEGMENT_END_ADDRESS",IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)
        , HelpIDAttribute(50344017)
        , LocalizableDescriptionAttribute("IDS_DESCRIPTION_MEMORY_SEGMENT_END_ADDRESS",IDS_RESOURCES_NAMESPACE_COMMON,IDS_RESOURCES_ASSEMBLY)
        , SortOrder(700)
        , DisplayFormat(DisplayFormat.Hex)
        ]
        public int EndAddress
        {
            get
            {
                int nEndAddress = 0;
                // A zero-length segment reports its start address as its end, rather than
                // StartAddress - 1.
                if (m_IDeviceMemorySegment.ByteCount == 0)
                {
                    nEndAddress = m_IDeviceMemorySegment.StartAddress;
                }
                else
                {
                    // The end address is inclusive: a start of 0x1000 with 0x100 bytes gives
                    // 0x1000 + 0x100 - 1 = 0x10FF.
                    nEndAddress = m_IDeviceMemorySegment.StartAddress +
                                    m_IDeviceMemorySegment.ByteCount - 1;
                }
                return nEndAddress;
            }
        }


        /// <summary>Name of the memory segment.</summary>
        [LocalizableDescriptionAttribute("IDS_DESCRIPTION_MEMORY_SEGMENT_NAME", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)
        , SortOrder(1000)
        , HelpIDAttribute(50344018)
        , LocalizableDisplayNameAttribute("IDS_DISPLAY_NAME_MEMORY_SEGMENT_NAME",IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)
        ]
        public string Name
        {
            get
            {
                return m_IDeviceMemorySegment.DisplayName;
            }
            set
            {
                // check before changing a property if calibration is stopped
                m_ExtensionBase.CheckCalibrationStateStopped();

                // This edits the DisplayName, not the InternalName read above, and otherwise
                // follows the same pattern as Description.
                if (m_IDeviceMemorySegment.DisplayName != value)
                {
                    m_IDeviceMemorySegment.DisplayName = value;
                    m_IDeviceMemorySegment.SegmentType = (int)torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.MemorySegmentTypes.UserDefined;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Name"));
                    OnMemorySettingChanged();
                }

            }
        }

        /// <summary>Size of the memory segment.</summary>
        [SortOrder(800)
        , LocalizableDescriptionAttribute("IDS_DESCRIPTION_MEMORY_SEGMENT_SIZE",IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)
        , LocalizableDisplayNameAttribute("IDS_DISPLAY_NAME_MEMORY_SEGMENT_SIZE",IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)
        , HelpIDAttribute(50344019)
        , DisplayFormat(DisplayFormat.Hex)
        ]
        public int Size
        {
            get
            {
                return m_IDeviceMemorySegment.ByteCount;
            }
            set
            {
                // Working copy that may be clamped. The comparison below still uses the caller's
                // original value.
                int paramValue = value;
                bool wasInvalid = false;

                // check before changing a property if calibration is stopped
                m_ExtensionBase.CheckCalibrationStateStopped();

                // Because the unclamped value is compared, a request equal to the current size
                // does nothing.
                if (m_IDeviceMemorySegment.ByteCount != paramValue)
                {
                    // The value has to be between 0x0000 0001 and 
                    // 0x1 0000 0000 - StartAddress

                    // Check the lower bound first
                    if (0x00000001 > paramValue)
                    {
                        // Zero and negative sizes are raised to one byte.
                        wasInvalid = true;
                        paramValue = 0x00000001;
                    }
                    else
                    {
                        // Check the upper bound
                        long endAddress = (uint)StartAddress + paramValue - 1;
                        // StartAddress is widened through uint into a long, so starts above
                        // 0x7FFFFFFF count as large unsigned addresses and the sum cannot wrap.
                        // Example: a start of 0xFFFFFF00 with a size of 0x200 gives an end of
                        // 0x1000000FF, past 0xFFFFFFFF.
                        if (0xFFFFFFFF < endAddress)
                        {
                            wasInvalid = true;
                            // Shrinks the size to the bytes left before the top of the 32-bit
                            // space. For a start of 0xFFFFFF00 that is 0x100000000 - 0xFFFFFF00 =
                            // 0x100, so the end becomes 0xFFFFFFFF.
                            paramValue = (int)(0x100000000 - (uint)StartAddress);
                        }
                    }
                    // If the value was invalid throw an exception, otherwise only adapt it
                    if (wasInvalid && AutomationFlag.IsAutomated)
                    {
                        // When automated, an out-of-range request throws and nothing is written.
                        // Otherwise the clamped value is stored.
                        throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }

                    // A size change leaves StartAddress and FlashStartAddress untouched.
                    m_IDeviceMemorySegment.ByteCount = paramValue;
                    m_IDeviceMemorySegment.SegmentType = (int)torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.MemorySegmentTypes.UserDefined;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Size"));
                    OnMemorySettingChanged();
                }

            }
        }


        /// <summary>The start address in the memory segment.</summary>
        [HelpIDAttribute(50344020)
        , LocalizableDescriptionAttribute("IDS_DESCRIPTION_MEMORY_SEGMENT_START_ADDRESS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)
        , LocalizableDisplayNameAttribute("IDS_DISPLAY_NAME_MEMORY_SEGMENT_START_ADDRESS",IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)
        , SortOrder(900)
        , DisplayFormat(DisplayFormat.Hex)
        ]
        public int StartAddress
        {
            get
            {
                return m_IDeviceMemorySegment.StartAddress;
            }
            set
            {
                int paramValue = value;

                // check before changing a property if calibration is stopped
                m_ExtensionBase.CheckCalibrationStateStopped();

                // The comparison uses the requested value, before any adaptation below.
                if (m_IDeviceMemorySegment.StartAddress != paramValue)
                {
                    // Adapt the start address if necessary
                    long endAddress = (uint)paramValue + Size - 1;
                    // The end is computed with the current Size. Example: a size of 0x1000 with a
                    // new start of 0xFFFFF800 gives 0x1000007FF, which is too far.
                    if (0xFFFFFFFF < endAddress)
                    {
                        // Automated callers are refused before anything changes.
                        if (AutomationFlag.IsAutomated)
                        {
                            throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                        }
                        // Shrinks the size through the public Size setter; in the example,
                        // 0x100000000 - 0xFFFFF800 = 0x800. That setter runs its own calibration
                        // check, event and refresh. Its bound check still sees the old start
                        // address, because StartAddress is written only afterwards. The next line
                        // then raises "Size" a second time.
                        Size = (int)(0x100000000 - (uint)paramValue);
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("Size"));
                    }

                    m_IDeviceMemorySegment.StartAddress = paramValue;
                    // address for flash algorithm has to be updated manually
                    m_IDeviceMemorySegment.FlashStartAddress = paramValue;
                    // Set the type of our segment to user-defined
                    m_IDeviceMemorySegment.SegmentType = (int)torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.MemorySegmentTypes.UserDefined;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("StartAddress"));
                    // A start that forces a smaller size therefore causes two refresh rounds: one
                    // from the Size setter and this one.
                    OnMemorySettingChanged();
                }
            }
        }
        
      
        /// <summary>Type of the memory segment.</summary>
        [HelpIDAttribute(50344021)
        , LocalizableDescriptionAttribute("IDS_DESCRIPTION_MEMORY_SEGMENT_TYPE", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)
        , LocalizableDisplayNameAttribute("IDS_DISPLAY_NAME_MEMORY_SEGMENT_TYPE",IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)
        , SortOrder(600)
        ]
        public MemorySegmentType Type
        {
            get
            {
                return (MemorySegmentType)m_IDeviceMemorySegment.MemoryType;
            }
            set
            {
                // check before changing a property if calibration is stopped
                m_ExtensionBase.CheckCalibrationStateStopped();

                // The raw MemoryType integer is compared before validation, so a value equal to
                // the stored one returns without any check.
                if (m_IDeviceMemorySegment.MemoryType != (int)value)
                {
                    // Unlike Size and StartAddress, an undefined type is refused in every mode,
                    // not only when automated, and nothing is written.
                    if (Enum.IsDefined(typeof(MemorySegmentType), value))
                    {
                        m_IDeviceMemorySegment.MemoryType = (int)value;
                    }
                    else
                    {
                        throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                    // Set the type of our segment to user-defined
                    m_IDeviceMemorySegment.SegmentType = (int)torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.MemorySegmentTypes.UserDefined;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Type"));
                    OnMemorySettingChanged();
                }
            }
        }

        #endregion // Public/Internal Properties

        #region IPmMemorySegment Members
        /// <summary>
        /// Each explicit accessor first checks m_STAInvoker.InvokeRequired. If it is set, the
        /// accessor re-issues this same member through m_STAInvoker.Call and returns that result.
        /// </summary>
        string IPmMemorySegment.Name
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<string>(new STAInvoker.STACallWrapper<string>(() => ((IPmMemorySegment)this).Name));
                }
                // The public property runs inside a using block over a new AutomationFlag(true).
                // The block disposes it on exit, even if the property throws. The public setters
                // branch on AutomationFlag.IsAutomated.
                using (new AutomationFlag(true))
                {
                    return Name;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The void wrapper passes value through as newValue. The setter returns right
                    // after dispatch, so the configuration check below is not run on this path.
                    m_STAInvoker.Call<string>(new STAInvoker.STACallWrapperVoid<string>(newValue => ((IPmMemorySegment)this).Name = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    // Reads an AppDomain data slot. Configuration is refused only when the slot
                    // holds a two-element object array whose first element is boolean false and
                    // whose second is a string; that string becomes the InvalidOperationException
                    // message. A missing slot, any other shape or a null second element lets the
                    // assignment proceed.
                    object[] assemblyBound = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (assemblyBound != null && assemblyBound.Length == 2 && assemblyBound[0] is bool && (bool)assemblyBound[0] == false)
                    {
                        string assemblyName = assemblyBound[1] as string;
                        if (assemblyName != null)
                        {
                            throw new InvalidOperationException(assemblyName);
                        }
                    }
                    // Goes through the public Name setter, so the calibration check, change
                    // detection, UserDefined marking, event and refresh all apply.
                    Name = value;
                }
            }
        }

        /// <summary>
        /// Same dispatch, automation scope and configuration check as IPmMemorySegment.Name,
        /// forwarding to Description.
        /// </summary>
        string IPmMemorySegment.Description
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<string>(new STAInvoker.STACallWrapper<string>(() => ((IPmMemorySegment)this).Description));
                }
                using (new AutomationFlag(true))
                {
                    return Description;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call<string>(new STAInvoker.STACallWrapperVoid<string>(newValue => ((IPmMemorySegment)this).Description = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    object[] assemblyBound = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (assemblyBound != null && assemblyBound.Length == 2 && assemblyBound[0] is bool && (bool)assemblyBound[0] == false)
                    {
                        string assemblyName = assemblyBound[1] as string;
                        if (assemblyName != null)
                        {
                            throw new InvalidOperationException(assemblyName);
                        }
                    }
                    Description = value;
                }
            }
        }

        /// <summary>
        /// Same pattern, forwarding to StartAddress. When AutomationFlag.IsAutomated is set, a
        /// start that would push the end past 0xFFFFFFFF throws ArgumentException instead of
        /// shrinking Size.
        /// </summary>
        int IPmMemorySegment.StartAddress
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<int>(new STAInvoker.STACallWrapper<int>(() => ((IPmMemorySegment)this).StartAddress));
                }
                using (new AutomationFlag(true))
                {
                    return StartAddress;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call<int>(new STAInvoker.STACallWrapperVoid<int>(newValue => ((IPmMemorySegment)this).StartAddress = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    object[] assemblyBound = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (assemblyBound != null && assemblyBound.Length == 2 && assemblyBound[0] is bool && (bool)assemblyBound[0] == false)
                    {
                        string assemblyName = assemblyBound[1] as string;
                        if (assemblyName != null)
                        {
                            throw new InvalidOperationException(assemblyName);
                        }
                    }
                    StartAddress = value;
                }
            }
        }

        /// <summary>
        /// Same pattern, forwarding to Size. When AutomationFlag.IsAutomated is set, a size below
        /// one or one that would end past 0xFFFFFFFF throws instead of being clamped.
        /// </summary>
        int IPmMemorySegment.Size
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<int>(new STAInvoker.STACallWrapper<int>(() => ((IPmMemorySegment)this).Size));
                }
                using (new AutomationFlag(true))
                {
                    return Size;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call<int>(new STAInvoker.STACallWrapperVoid<int>(newValue => ((IPmMemorySegment)this).Size = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    object[] assemblyBound = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (assemblyBound != null && assemblyBound.Length == 2 && assemblyBound[0] is bool && (bool)assemblyBound[0] == false)
                    {
                        string assemblyName = assemblyBound[1] as string;
                        if (assemblyName != null)
                        {
                            throw new InvalidOperationException(assemblyName);
                        }
                    }
                    Size = value;
                }
            }
        }

        /// <summary>
        /// Read-only, with dispatch and automation scope but no configuration check. The value is
        /// derived from the start address and byte count.
        /// </summary>
        int IPmMemorySegment.EndAddress
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<int>(new STAInvoker.STACallWrapper<int>(() => ((IPmMemorySegment)this).EndAddress));
                }
                using (new AutomationFlag(true))
                {
                    return EndAddress;
                }
            }
        }

        /// <summary>
        /// Same pattern, forwarding to Type. Undefined enum values throw ArgumentException whether
        /// or not the automation flag is set.
        /// </summary>
        MemorySegmentType IPmMemorySegment.Type
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<MemorySegmentType>(new STAInvoker.STACallWrapper<MemorySegmentType>(() => ((IPmMemorySegment)this).Type));
                }
                using (new AutomationFlag(true))
                {
                    return Type;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call<MemorySegmentType>(new STAInvoker.STACallWrapperVoid<MemorySegmentType>(newValue => ((IPmMemorySegment)this).Type = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    object[] assemblyBound = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (assemblyBound != null && assemblyBound.Length == 2 && assemblyBound[0] is bool && (bool)assemblyBound[0] == false)
                    {
                        string assemblyName = assemblyBound[1] as string;
                        if (assemblyName != null)
                        {
                            throw new InvalidOperationException(assemblyName);
                        }
                    }
                    Type = value;
                }
            }
        }
        #endregion
    }
}
