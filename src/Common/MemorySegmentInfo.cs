namespace torneTec.PlatformObjects.Common
{
    using torneTec.PlatformManagement.Automation;

    /// <summary>
    /// This class provides a PmMemorySegment object.
    /// </summary>
    public class MemorySegmentInfo : IPmMemorySegment
    {
        private string m_Description;
        private string m_Name;
        private int m_Size;
        private int m_StartAddress;
        private MemorySegmentType m_Type;
        private int m_MemorySegmentNameId;
        /// <summary>
        /// This callback runs from the finalizer, so it runs on the finalizer thread, at a time the
        /// garbage collector chooses.
        /// </summary>
        private ReleaseMemorySegmentInfo m_ReleaseMemorySegmentInfoFunction;

        /// <summary>
        /// Initializes a new instance of the MemorySegmentInfo class.
        /// </summary>
        /// <param name="MemorySegmentNameId">Segment name id</param>
        /// <param name="ReleaseMemorySegmentInfoFunction">Function to be executed</param>
        public MemorySegmentInfo(int MemorySegmentNameId, ReleaseMemorySegmentInfo ReleaseMemorySegmentInfoFunction)
        {
            m_Description = "";
            m_Name = "";
            m_Size = 0;
            m_StartAddress = 0;
            m_Type = 0;
            m_MemorySegmentNameId = MemorySegmentNameId;
            m_ReleaseMemorySegmentInfoFunction = ReleaseMemorySegmentInfoFunction;
        }

        /// <summary>
        /// Finalizes an instance of the MemorySegmentInfo class.
        /// </summary>
        ~MemorySegmentInfo()
        {
            // A null release callback passed to the constructor makes this throw during
            // finalization.
            m_ReleaseMemorySegmentInfoFunction(this);
        }

        /// <summary>
        /// Gets the memory segment name id.
        /// </summary>
        public int MemorySegmentNameId
        {
            get
            {
                return m_MemorySegmentNameId;
            }
        }

        /// <summary>
        /// Gets or sets the memory segment description.
        /// </summary>
        public string Description
        {
            get
            {
                return m_Description;
            }

            set
            {
                m_Description = value;
            }
        }

        /// <summary>
        /// Gets the memory segment end address.
        /// </summary>
        public int EndAddress
        {
            get
            {
                // A zero size gives the start address as the end address, the same as a size of 1.
                int endAddress = 0;

                if (0 == m_Size)
                {
                    endAddress = m_StartAddress;
                }
                else
                {
                    // The end address is inclusive: start 0x1000 with size 0x100 gives 0x10FF.
                    // Nothing guards against int overflow, so a large start plus size wraps to a
                    // negative value.
                    endAddress = m_StartAddress + m_Size - 1;
                }

                return endAddress;
            }
        }

        /// <summary>
        /// Gets or sets the memory segment name.
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }

            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the memory segment size.
        /// </summary>
        public int Size
        {
            get
            {
                return m_Size;
            }

            set
            {
                m_Size = value;
            }
        }

        /// <summary>
        /// Gets or sets the memory segment start address.
        /// </summary>
        public int StartAddress
        {
            get
            {
                return m_StartAddress;
            }

            set
            {
                m_StartAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets the memmory segment type.
        /// </summary>
        public MemorySegmentType Type
        {
            get
            {
                return m_Type;
            }

            set
            {
                m_Type = value;
            }
        }
    }
}
