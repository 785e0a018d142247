using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Automation.Internal;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PlatformObjects.Common
{
    /// <summary>
    /// ASM internal interface facilitating memory requesting mechanisms between ASMs
    /// </summary>
    interface IMemorySegmentsInternal : IPmMemorySegments
    {
        /// <summary>
        /// ASM internal method for requesting memory from the platform as a whole
        /// </summary>
        /// <returns>A memory segment info structure</returns>
        MemorySegmentInfo GetNextMemorySegmentInfo();

        /// <summary>
        /// ASM internal method for releasing memory requested from the platform as a whole
        /// </summary>
        /// <param name="memorySegmentInfo">The memory segment info structure to cancel the memory request from</param>
        void ReleaseUserMemorySegmentInfos(MemorySegmentInfo memorySegmentInfo);
    }

    /// <summary>
    /// Callback for releasing a memory segment info structure
    /// </summary>
    /// <param name="memorySegmentInfo">The memory segment info structure to release</param>
    public delegate void ReleaseMemorySegmentInfo(MemorySegmentInfo memorySegmentInfo);
}
