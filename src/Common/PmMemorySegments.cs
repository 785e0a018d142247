using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.Common.Automation;

namespace torneTec.PlatformObjects.Common
{
    /// <summary>
    /// The collection derives from ArrayList, so storage, Count, the indexer and Capacity come from
    /// the base class. Every foreach loop here casts each element to PmMemorySegment, so an element
    /// of any other type added through the base Add would make those loops throw
    /// InvalidCastException.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisibleAttribute(true)]
    [ComDefaultInterfaceAttribute(typeof(IPmMemorySegments))]
    [Browsable(false)]
    public class PmMemorySegments : ArrayList, IMemorySegmentsInternal, IPmMemorySegments
    {
        #region Creator
        /// <summary>
        /// The extension base is the only route to the device and is used by every device call
        /// below. It is not checked here, so a null argument fails with NullReferenceException on
        /// the first member that reads m_ExtensionBase.Device.
        /// </summary>
        public PmMemorySegments(DeviceExtensionBase extensionBase)
        {
            m_ExtensionBase = extensionBase;
            m_DeliveredMemorySegmentInfoIds = new List<int>();
            m_DeliveredMemorySegmentEndAddresses = new List<int>();
        }
        #endregion

        #region Constants
        /// <summary>
        /// GetNextMemorySegmentInfo chooses 256 as the proposed Size when its unchecked int
        /// difference between the maximum address and the start address is below 256.
        /// </summary>
        const int MEMORY_SEGMENTS_DEFAULT_SIZE = 256;
        /// <summary>
        /// With an empty collection the highest known end address starts at 0x0FFF, so the first
        /// proposed segment starts at 0x1000 unless a delivered end address lies higher.
        /// </summary>
        const int MEMORY_SEGMENTS_DEFAULT_ADDRESS = 0x1000;
        /// <summary>
        /// The highest 32-bit unsigned address is held as long because it does not fit in int; Add
        /// compares its computed end address against it.
        /// </summary>
        const long MEMORY_SEGMENT_MAX_ADDRESS = 0xFFFFFFFF;
        #endregion

        #region Forward declarations

        /// <summary>
        /// Assembly name under which all torneTec default language resource files are stored.
        /// </summary>
        private const string IDS_RESOURCES_ASSEMBLY = "torneTec.PlatformBase";

        /// <summary>
        /// Namespace name under which the torneTec language and interface ressource files 
        /// for common objects are stored.
        /// </summary>
        private const string IDS_RESOURCES_NAMESPACE_COMMON = "torneTec.PlatformObjects.Common.Resources.CommonResources";

        #endregion

        #region Member variables
        /// <summary>
        /// Supplies Device, HandleStack and CheckCalibrationStateStopped to every operation here.
        /// </summary>
        private DeviceExtensionBase m_ExtensionBase;
        /// <summary>
        /// Counter values i from GetNextMemorySegmentInfo for infos handed out but not yet
        /// released; a name whose counter is listed here is skipped when the next name is chosen.
        /// </summary>
        private List<int> m_DeliveredMemorySegmentInfoIds;
        /// <summary>
        /// End addresses of those same infos; the next proposed start address is placed after the
        /// highest of them as well as after every segment in the list.
        /// </summary>
        private List<int> m_DeliveredMemorySegmentEndAddresses;
        #endregion

        #region Helpers

        /// <summary>
        /// Does nothing if the device does not implement IDeviceMemorySegments. Otherwise it runs
        /// in three steps: find stale wrappers, remove them, then refresh or add wrappers from the
        /// device's current segment collection.
        /// </summary>
        public void UpdateMemorySegmentsCollection()
        {
            IDeviceMemorySegments deviceMemorySegmentContainer = m_ExtensionBase.Device as IDeviceMemorySegments;
            if (deviceMemorySegmentContainer != null)
            {
                // A nonzero status is passed to HandleStack and the loop carries on with the next
                // wrapper, which is then neither kept nor removed on the basis of that lookup.
                int flStatus = 0;
                //Remove memory segments that may not exist any longer
                List<PmMemorySegment> memSegementsToRemove = new List<PmMemorySegment>();
                // Stale wrappers are collected first and removed in a second loop, because
                // changing an ArrayList while a foreach enumerates it throws
                // InvalidOperationException.
                object segAssertIface;
                foreach (PmMemorySegment seg in this)
                {
                    // A status of 0 with a null interface means the device no longer knows this
                    // internal name, so the wrapper is marked for removal.
                    flStatus = deviceMemorySegmentContainer.GetMemorySegment(seg.InternalName, out segAssertIface);
                    if (flStatus == 0)
                    {
                        if (segAssertIface == null)
                            memSegementsToRemove.Add(seg);
                    }
                    else
                        m_ExtensionBase.HandleStack(flStatus);
                }
                //Should normally not happen, but if some memory is segments are not latest 
                //remove them from collection
                if (0 < memSegementsToRemove.Count)
                {
                    foreach (PmMemorySegment seg in memSegementsToRemove)
                    {
                        // this.Remove is the overridden Remove below: it runs the
                        // calibration-state check and then removes the segment from the device
                        // too, not only from this list.
                        this.Remove(seg);
                    }
                }

                //Now update segment interface pointers in case a memory segment configuration 
                //change was activated not triggered by the Softwareplatform
                {
                    int iIndex = 0;
                    // The call receives index 0 and must return an IUnknowns collection; any other
                    // result skips the refresh-and-add step entirely.
                    object internalObject = deviceMemorySegmentContainer.GetMemorySegments(iIndex);
                    {
                        torneTec.Common.DataTypes.IUnknowns cObjectCollection = internalObject as torneTec.Common.DataTypes.IUnknowns;
                        if (cObjectCollection != null)
                        {
                            bool bMemSegmentFound;
                            //Update Existing memory segment
                            foreach (IDeviceMemorySegment cInternalObject in cObjectCollection)
                            {
                                // Each device segment is matched against the wrappers by comparing
                                // InternalName with the device Name, with ordinal string equality,
                                // one linear scan per device segment.
                                bMemSegmentFound = false;
                                foreach (PmMemorySegment seg in this)
                                {
                                    if (seg.InternalName == cInternalObject.Name)
                                    {
                                        seg.UpdateSegmentInterfacePointer(cInternalObject);
                                        bMemSegmentFound = true;
                                        break;
                                    }
                                }
                                if (!bMemSegmentFound)
                                {
                                    // A device segment without a wrapper gets a new one appended
                                    // through the base ArrayList Add; no device call is made
                                    // because the segment already exists there.
                                    PmMemorySegment newMemSegment = new PmMemorySegment(m_ExtensionBase, this, cInternalObject);
                                    this.Add((object)newMemSegment);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Delegates
        /// <summary>
        /// Passed as the release callback into every MemorySegmentInfo created by
        /// GetNextMemorySegmentInfo. List.Remove drops only the first matching entry and does
        /// nothing if the value is absent, so two infos with the same end address each remove one
        /// copy.
        /// </summary>
        [Browsable(false)]
        public void ReleaseUserMemorySegmentInfos(MemorySegmentInfo memorySegmentInfo)
        {
            m_DeliveredMemorySegmentInfoIds.Remove(memorySegmentInfo.MemorySegmentNameId);
            m_DeliveredMemorySegmentEndAddresses.Remove(memorySegmentInfo.EndAddress);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns the PmMemorySegment with the given name.
        /// </summary>
        /// <param name="internalMemorySegmentName">The memory segment name to look for.</param>
        /// <returns>The found memory segment, otherwise null.</returns>
        private PmMemorySegment GetItemMemorySegmentName(string internalMemorySegmentName)
        {
            // Matches on InternalName, not the display Name, with ordinal comparison and returns
            // the first hit.
            foreach (PmMemorySegment seg in this)
            {
                if (seg.InternalName == internalMemorySegmentName)
                    return seg;
            }
            //Not found
            return null;
        }

        /// <summary>
        /// Removes the memory segment object with the given memory segment name.
        /// </summary>
        /// <param name="memorySegmentName">The internal memory segment name that has to be removed.</param>
        /// <returns>True in case of success, otherwise false.</returns>
        private bool RemoveMemorySegmentByMemorySegmentName(string memorySegmentName)
        {
            // Returns true only when the wrapper was found, the device offers
            // IDeviceMemorySegments and the final remote command returns status 0.
            bool bReturn = false;
            PmMemorySegment itemMemorySegment = null;
            itemMemorySegment = GetItemMemorySegmentName(memorySegmentName);
            if (itemMemorySegment != null)
            {

                // The device segment is read before the wrapper leaves the list because it is sent
                // as vInPtr1 in the remote command below. The following base.Remove is
                // ArrayList.Remove, which bypasses the overridden Remove and so cannot recurse
                // back here.
                IDeviceMemorySegment deviceMemorySegment = itemMemorySegment.DeviceMemorySegment;
                //Remove the memory segment from the collection
                base.Remove(itemMemorySegment);
                //Now remove the segment from the model
                //Get the device memory segment object, that will set to default
                IDeviceMemorySegments deviceMemorySegmentCollection = m_ExtensionBase.Device as IDeviceMemorySegments;
                if (deviceMemorySegmentCollection != null)
                {
                    // The device drops the segment by the same internal name that was used to find
                    // the wrapper.
                    int flStatus = deviceMemorySegmentCollection.RemoveMemorySegment(memorySegmentName);

                    Object vRequest = DMRemoteCommands.DMRC_PREPARE_NEW_SEGMENTS;
                    Object vParameter = DMRemoteCommandParameters.DMRCP_MEMORY_SEGMENTS;
                    Object vInPtr1 = deviceMemorySegment;
                    Object vInPtr2 = null;
                    // The removed segment is announced with DMRC_PREPARE_NEW_SEGMENTS and
                    // DMRCP_MEMORY_SEGMENTS; Add uses the same request with
                    // DMRCP_DELIVERED_MEMORY_SEGMENT instead.
                    flStatus = m_ExtensionBase.Device.ExecuteCommand(
                        (int)DeviceRequests.DRQ_REMOTE_COMMAND,
                        ref vRequest,
                        ref vParameter,
                        ref vInPtr1,
                        ref vInPtr2);
                    if (flStatus != 0)
                        m_ExtensionBase.HandleStack(flStatus);
                    else
                        bReturn = true;
                }
            }
            // When the device lacks IDeviceMemorySegments the wrapper has already left the list,
            // yet false is returned.
            return bReturn;
        }
        #endregion

        /// <summary>
        /// Gets a memory segment info for user created memory segments
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        public MemorySegmentInfo GetNextMemorySegmentInfo()
        {
            // Stays null when the device does not implement IDeviceMemorySegments; every other
            // path returns a new info whose id and end address have been recorded.
            MemorySegmentInfo msInfo;
            IDeviceMemorySegments deviceMemorySegments = m_ExtensionBase.Device as IDeviceMemorySegments;
            if (deviceMemorySegments != null)
            {
                int flStatus = 0;
                String sNewUniqueName = "";
                Object vInPtr = null;
                // The counter i becomes both the name suffix and the MemorySegmentNameId of the
                // returned info.
                Int32 i = 0;
                bool bFoundEndAddress;
                bool bFoundNameId;
                do
                {
                    //There is no memory segment with such name in the model,
                    //so create a unique name

                    i++;
                    // For example, i = 1 gives the plain resource name and i = 3 gives that name
                    // followed by "(#3)".
                    if (1 == i)
                    {
                        sNewUniqueName = CommonResources.IDS_DISPLAY_NAME_USER_MEMORY_SEGMENT;
                    }
                    else
                    {

                        sNewUniqueName = CommonResources.IDS_DISPLAY_NAME_USER_MEMORY_SEGMENT + "(#" + i + ")";
                    }
                    // A nonzero status goes to HandleStack, but the loop still decides on whatever
                    // vInPtr came back.
                    flStatus = deviceMemorySegments.GetMemorySegment(sNewUniqueName, out vInPtr);
                    if (flStatus != 0)
                        m_ExtensionBase.HandleStack(flStatus);
                    bFoundNameId = false;
                    if (vInPtr == null)
                    {
                        // A counter still listed as delivered is treated as taken even though the
                        // device has no segment with that name yet.
                        foreach (int index in m_DeliveredMemorySegmentInfoIds)
                        {
                            if (index == i)
                            {
                                //Name already gets out but has not been added yet.
                                bFoundNameId = true;
                                break;
                            }
                        }
                    }
                    bFoundEndAddress = false;
                    if (vInPtr == null && !bFoundNameId)
                    {
                        //Check against model
                        foreach (PmMemorySegment msKnownSegment in this)
                        {
                            if (sNewUniqueName == msKnownSegment.Name)
                            {
                                bFoundEndAddress = true;
                                break;
                            }
                        }
                    }
                }
                //Continue loop as long as some one uses the memory segment name 
                //or the next automatically end address is already known here (delivered but not added).
                while (vInPtr != null || (bFoundNameId || bFoundEndAddress));
                // The info carries ReleaseUserMemorySegmentInfos so that its owner can later free
                // the recorded id and end address.
                msInfo = new MemorySegmentInfo(i, ReleaseUserMemorySegmentInfos);

                msInfo.Name = sNewUniqueName;
                msInfo.Description = CommonResources.IDS_DISPLAY_NAME_INSERT_NEW_DEVICE_DESCRIPTION;
                msInfo.Type = MemorySegmentType.msRead;
                {
                    //Identify end address
                    {
                        // Without segments the start value is 0x0FFF. With segments it starts at
                        // 0, so start addresses are the highest EndAddress plus one, or 1 if no
                        // end address is positive.
                        int iMaxAddress = 0;
                        if (0 == this.Count)
                        {
                            iMaxAddress = MEMORY_SEGMENTS_DEFAULT_ADDRESS - 1;
                        }

                        foreach (PmMemorySegment ms in this)
                        {
                            if (ms.EndAddress > iMaxAddress)
                                iMaxAddress = ms.EndAddress;
                        }

                        //Consider already delivered infos also
                        foreach (int iEndAddress in m_DeliveredMemorySegmentEndAddresses)
                        {
                            if (iEndAddress > iMaxAddress)
                                iMaxAddress = iEndAddress;
                        }
                        // For example, segments ending at 0x1FFF and 0x2FFF and a delivered end
                        // address of 0x30FF give a start address of 0x3100.
                        msInfo.StartAddress = iMaxAddress + 1;
                        //Size should carefully chosen
                        if (MEMORY_SEGMENTS_DEFAULT_SIZE > (int)(MEMORY_SEGMENT_MAX_ADDRESS - msInfo.StartAddress))
                            msInfo.Size = MEMORY_SEGMENTS_DEFAULT_SIZE;
                        else
                        {
                            msInfo.Size = (int)(MEMORY_SEGMENT_MAX_ADDRESS - msInfo.StartAddress);
                        }
                    }
                    //Remember the delivered informations
                    m_DeliveredMemorySegmentEndAddresses.Add(msInfo.EndAddress);
                    // Together with the end address stored on the line above, this keeps a later
                    // call from reusing this name counter or overlapping this address range until
                    // the info is released.
                    m_DeliveredMemorySegmentInfoIds.Add(msInfo.MemorySegmentNameId);
                }
            }
            else
            {
                msInfo = null;
            }
            {
                return msInfo;
            }
        }

        /// <summary>
        /// Activates all memory changes.
        /// <para>
        /// The changes are not effective without calling this methode. 
        /// So you must call ActivateMemorySegmentChanges after adding or changing a memory segment.
        /// </para>
        /// </summary>
        [Browsable(false)]
        public void ActivateMemorySegmentChanges()
        {
            // Sends DRQ_NEW_MEMORY_SEGMENTS with all four arguments null; a nonzero status goes to
            // HandleStack and nothing is returned to the caller.
            Object vRequest = null;
            Object vData = null;
            Object vInPtr1 = null;
            Object vInPtr2 = null;
            int flStatus = ((DeviceExtensionBase)m_ExtensionBase).Device.ExecuteCommand(
                (int)DeviceRequests.DRQ_NEW_MEMORY_SEGMENTS,
                ref vRequest,
                ref vData,
                ref vInPtr1,
                ref vInPtr2);
            if (flStatus != 0)
                m_ExtensionBase.HandleStack(flStatus);
        }

        /// <summary>
        /// Create an empty memory segment.
        /// Afterwards the memory segment is already in the collection.
        /// </summary>
        /// <param name="StartAddress">Initial segment start address.</param>
        /// <param name="Size">Initial segment size in bytes.</param>
        /// <returns>The created memory segment.</returns>
        public PmMemorySegment Add(int StartAddress, int Size)
        {
            // The calibration-state check runs before the size is corrected and before any device
            // call.
            m_ExtensionBase.CheckCalibrationStateStopped();

            // A size below 1 becomes 1. Otherwise StartAddress is read as unsigned, and a segment
            // running past 0xFFFFFFFF is cut to end exactly there: StartAddress 0xFFFFFF00 with
            // Size 512 would end at 0x1000000FF, so Size becomes 0x100000000 - 0xFFFFFF00 = 256.
            bool bCorrectedToLimit = false;
            if (1 > Size)
            {
                bCorrectedToLimit = true;
                Size = 1;
            }
            else
            {
                long lEndAddress = (uint)StartAddress + Size - 1L;
                if (MEMORY_SEGMENT_MAX_ADDRESS < lEndAddress)
                {
                    bCorrectedToLimit = true;
                    Size = (int)(0x100000000UL - (uint)StartAddress);
                }
            }
            // Under automation a corrected size raises ArgumentException before anything is
            // created; other callers continue with the corrected Size.
            if (bCorrectedToLimit && AutomationFlag.IsAutomated)
            {
                throw new System.ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
            }
            PmMemorySegment newMemoryseg = null;
            IDeviceMemorySegments deviceMemorySegments = m_ExtensionBase.Device as IDeviceMemorySegments;
            if (deviceMemorySegments != null)
            {
                {
                    //Create a new empty segment
                    //Create a new segment info
                    int flStatus = 0;
                    IDeviceMemorySegment deviceMemorySegment = null;
                    Object vInPtr;
                    // Only the proposed Name and Description are used; the caller's StartAddress
                    // and Size take the place of the proposed address range.
                    MemorySegmentInfo msInfo = GetNextMemorySegmentInfo();
                    // The segment object is created under the proposed name and only becomes part
                    // of the device's collection through AddMemorySegment below, under the same
                    // name.
                    flStatus = deviceMemorySegments.NewMemorySegment(msInfo.Name, out vInPtr);
                    if (flStatus == 0)
                    {
                        deviceMemorySegment = vInPtr as IDeviceMemorySegment;
                        if (deviceMemorySegment != null)
                        {
                            deviceMemorySegment.DisplayName = msInfo.Name;
                            deviceMemorySegment.Description = msInfo.Description;
                            deviceMemorySegment.SegmentType = 2;
                            deviceMemorySegment.ByteCount = Size;
                            deviceMemorySegment.StartAddress = StartAddress;
                            // The flash start address is set equal to the RAM start address.
                            deviceMemorySegment.FlashStartAddress = StartAddress;

                            flStatus = deviceMemorySegments.AddMemorySegment(msInfo.Name, deviceMemorySegment);

                            if (flStatus == 0)
                            {
                                //Create public object
                                newMemoryseg = new PmMemorySegment(
                                    m_ExtensionBase,
                                    this,
                                    (IDeviceMemorySegment)vInPtr);
                                if (newMemoryseg != null)
                                {
                                    //Add object to collection
                                    base.Add(newMemoryseg);
                                    // The wrapper is already in the list when
                                    // OnMemorySettingChanged runs.
                                    newMemoryseg.OnMemorySettingChanged();
                                    //Update model
                                    Object vRequest = DMRemoteCommands.DMRC_PREPARE_NEW_SEGMENTS;
                                    // This notification passes the new device segment as vInPtr1;
                                    // its failure goes to HandleStack but the wrapper stays in the
                                    // list and is still returned.
                                    Object vParameter = DMRemoteCommandParameters.DMRCP_DELIVERED_MEMORY_SEGMENT;
                                    Object vInPtr1 = deviceMemorySegment;
                                    Object vInPtr2 = null;
                                    flStatus = m_ExtensionBase.Device.ExecuteCommand(
                                        (int)DeviceRequests.DRQ_REMOTE_COMMAND,
                                        ref vRequest,
                                        ref vParameter,
                                        ref vInPtr1,
                                        ref vInPtr2);
                                    if (flStatus != 0)
                                        m_ExtensionBase.HandleStack(flStatus);
                                }
                            }
                            else
                                m_ExtensionBase.HandleStack(flStatus);
                        }
                        // Runs once NewMemorySegment has succeeded, whether or not
                        // AddMemorySegment did, so the proposed id and end address stop blocking
                        // later proposals.
                        this.ReleaseUserMemorySegmentInfos(msInfo);
                    }
                    else
                        m_ExtensionBase.HandleStack(flStatus);
                }
            }
            // Null when the device lacks IDeviceMemorySegments or when creating or adding the
            // device segment failed.
            return newMemoryseg;

        }
        /// <summary>
        /// Checks if there is a memory segment with the passed name in the collection.
        /// </summary>
        /// <param name="MemorySegmentName">The name to look for.</param>
        /// <returns>True if there is a memory segment with the name, otherwise false.</returns>
        public Boolean Contains(string MemorySegmentName)
        {
            // Compares the display Name, unlike the internal lookups, which use InternalName.
            foreach (PmMemorySegment mem in this)
            {
                if (mem.Name == MemorySegmentName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an enumerator to use to iterate over all memory segments.
        /// </summary>
        /// <returns>An IEnumerator interface.</returns>
        public IEnumerator GetEnumerator()
        {
            // The base ArrayList enumerator throws InvalidOperationException if the list changes
            // during enumeration, for example when UpdateMemorySegmentsCollection adds a wrapper.
            return base.GetEnumerator();
        }

        /// <summary>
        /// Returns the memory segment with the given name or index.
        /// <para>
        /// In VB: Item("ds1005_MemoryDefaultSegment")
        /// </para>
        /// </summary>
        /// <param name="Index">Variant, a memory segment name (string) or a memory segment index (int).</param>
        /// <returns>The found memory segment or Null.</returns>
        /// <exception cref="System.ArgumentException">System.ArgumentException to indicate that a parameter value is invalid.</exception>
        /// <example>The following examples demonstrate how to use IPmMemorySegments.Item:</example>
        /// <code source="..\Common\CommonApp\CommonApp.java" region="PlatformManagement-Automation-Item-1" lang="java" />
        /// <code source="..\Common\CommonApp\CommonApp.cs" region="PlatformManagement-Automation-Item-1" lang="csharp" />
        /// <code source="..\Common\CommonApp\CommonApp.vb" region="PlatformManagement-Automation-Item-1" lang="vb" />
        public PmMemorySegment Item(object Index)
        {
            // Strings are matched against the display Name and an unknown name throws
            // ArgumentException. Any other value, including null (TypeCode.Empty), goes through
            // Convert.ChangeType.
            if (TypeCode.String == Convert.GetTypeCode(Index))
            {
                string sIndex = (string)Index;
                foreach (PmMemorySegment ms in this)
                {
                    if (ms.Name == sIndex)
                        return ms;
                }
                throw new System.ArgumentException();
            }
            else
            {
                int iIndex = 0;
                try
                {
                    // ChangeType rounds floating-point values, so 2.5 becomes index 2. Null or
                    // non-convertible values throw InvalidCastException, which becomes
                    // ArgumentException, while an out-of-range integral value throws
                    // OverflowException.
                    iIndex = (int)Convert.ChangeType(Index, typeof(Int32));
                }
                catch (System.InvalidCastException)
                {
                    throw new System.ArgumentException();
                }
                // Indices outside 0 to Count - 1 raise ArgumentException instead of the ArrayList
                // range exception.
                if (0 <= iIndex && this.Count > iIndex)
                {
                    return (PmMemorySegment)this[iIndex];
                }
                else
                {
                    throw new System.ArgumentException();
                }
            }
        }
        /// <summary>
        /// Removes the memory segment with the given name or index.
        /// </summary>
        /// <param name="Index">Variant, a memory segment name (string) or a memory segment index (int).</param>
        /// <exception cref="System.ArgumentException">System.ArgumentException to indicate that a parameter value is invalid.</exception>
        /// <example>The following examples demonstrate how to use IPmMemorySegments.Remove:</example>
        /// <code source="..\Common\CommonApp\CommonApp.java" region="PlatformManagement-Automation-Remove-1" lang="java" />
        /// <code source="..\Common\CommonApp\CommonApp.cs" region="PlatformManagement-Automation-Remove-1" lang="csharp" />
        /// <code source="..\Common\CommonApp\CommonApp.vb" region="PlatformManagement-Automation-Remove-1" lang="vb" />
        public override void Remove(object Index)
        {
            // Runs before the argument is inspected, so it applies to every form of Index.
            m_ExtensionBase.CheckCalibrationStateStopped();

            // Only an exact PmMemorySegment type takes this branch; a derived type falls through
            // to the int conversion and fails there with ArgumentException.
            if (typeof(PmMemorySegment) == Index.GetType())
            {
                //Remove by memmory object
                PmMemorySegment memorySegment = (PmMemorySegment)Index;
                string memorySegmentName = "";
                // The segment is identified by InternalName; if no wrapper in the list matches,
                // the method returns without any change.
                foreach (PmMemorySegment item in this)
                {
                    if (memorySegment.InternalName == item.InternalName)
                    {
                        memorySegmentName = item.InternalName;
                        break;
                    }
                }
                if (memorySegmentName != "")
                {
                    RemoveMemorySegmentByMemorySegmentName(memorySegmentName);
                }
            }
            else
            {
                //Remove by name or index
                int iIndex = 0;
                try
                {
                    // A name is looked up as Item does; any other value must convert to int, and
                    // a failed cast becomes ArgumentException.
                    if (Index is string)
                        Index = IndexOf(Item(Index));
                    iIndex = (int)Convert.ChangeType(Index, typeof(Int32));
                }
                catch (System.InvalidCastException)
                {
                    throw new System.ArgumentException();
                }
                // An index that converted but lies outside the list throws the ArrayList indexer's
                // ArgumentOutOfRangeException, which is not converted here.
                String memorySegmentName = ((PmMemorySegment)this[iIndex]).InternalName;
                // A wrapper whose InternalName is empty is not removed; the call throws
                // ArgumentException instead.
                if (memorySegmentName != "")
                {
                    RemoveMemorySegmentByMemorySegmentName(memorySegmentName);
                }
                else
                {
                    throw new System.ArgumentException();
                }
            }
        }
        #region IPmMemorySegments Members


        /// <summary>
        /// These overrides only forward to ArrayList; Browsable(false) hides them from property
        /// browsers.
        /// </summary>
        [Browsable(false)]
        public override bool IsFixedSize
        {
            get
            {
                return base.IsFixedSize;
            }
        }

        [Browsable(false)]
        public override bool IsReadOnly
        {
            get
            {
                return base.IsReadOnly;
            }
        }

        [Browsable(false)]
        public override bool IsSynchronized
        {
            get
            {
                return base.IsSynchronized;
            }
        }

        [Browsable(false)]
        public override object SyncRoot
        {
            get
            {
                return base.SyncRoot;
            }
        }

        /// <summary>
        /// Capacity reads and sets ArrayList capacity directly, with no device call.
        /// </summary>
        [Browsable(false)]
        public int Capacity
        {
            get
            {
                return base.Capacity;
            }
            set
            {
                base.Capacity = value;
            }
        }
        #endregion

        #region STAInvoker

        /// <summary>
        /// Each collection owns one invoker; its InvokeRequired decides whether an automation call
        /// is marshalled.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #endregion

        #region IPmMemorySegments Members

        /// <summary>
        /// Every explicit member follows this pattern: when InvokeRequired is true, a lambda that
        /// re-enters the same interface member is run through m_STAInvoker.Call. Otherwise the
        /// public member runs inside an AutomationFlag(true) that the using block disposes on exit.
        /// </summary>
        int IPmMemorySegments.Count
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> staCallWrapper = () => ((IPmMemorySegments)this).Count;
                    return m_STAInvoker.Call<int>(staCallWrapper);
                }
                using (new AutomationFlag(true))
                {
                    return this.Count;
                }
            }
        }

        /// <summary>
        /// The enumerator is created inside the automation scope but used by the caller after that
        /// scope has been disposed.
        /// </summary>
        System.Collections.IEnumerator IPmMemorySegments.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<System.Collections.IEnumerator> staCallWrapper = () => ((IPmMemorySegments)this).GetEnumerator();
                return m_STAInvoker.Call<System.Collections.IEnumerator>(staCallWrapper);
            }
            using (new AutomationFlag(true))
            {
                return this.GetEnumerator();
            }
        }

        /// <summary>
        /// Before adding, AppDomain data
        /// "torneTec.PlatformManagement.Automation.ConfigurationAllowed" is checked. Only an
        /// object[] of length 2 holding Boolean false and a string blocks the call: { false, "text"
        /// } throws InvalidOperationException("text"), while { false, null }, { true, "text" } or
        /// no data lets it proceed.
        /// </summary>
        IPmMemorySegment IPmMemorySegments.Add(int StartAddress, int Size)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IPmMemorySegment, int, int> staCallWrapper = (startAddress, size) => ((IPmMemorySegments)this).Add(startAddress, size);
                return m_STAInvoker.Call<IPmMemorySegment, int, int>(staCallWrapper, StartAddress, Size);
            }
            using (AutomationFlag automationFlag = new AutomationFlag(true))
            {
                object[] expectedConfigurationArrayNetAutomation = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                if (expectedConfigurationArrayNetAutomation != null && expectedConfigurationArrayNetAutomation.Length == 2 && (expectedConfigurationArrayNetAutomation[0] is Boolean && !(Boolean)(expectedConfigurationArrayNetAutomation[0])))
                {
                    string exceptionMessage = expectedConfigurationArrayNetAutomation[1] as string;
                    if (exceptionMessage != null)
                    {
                        throw new System.InvalidOperationException(exceptionMessage);
                    }
                }
                return this.Add(StartAddress, Size);
            }
        }

        /// <summary>
        /// Applies the same ConfigurationAllowed check as Add before delegating to the overridden
        /// Remove; the marshalled path returns straight after the invoker call.
        /// </summary>
        void IPmMemorySegments.Remove(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid<object> staCallWrapper = index => ((IPmMemorySegments)this).Remove(index);
                m_STAInvoker.Call<object>(staCallWrapper, Index);
                return;
            }
            using (AutomationFlag automationFlag = new AutomationFlag(true))
            {
                object[] expectedConfigurationArrayNetAutomation = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                if (expectedConfigurationArrayNetAutomation != null && expectedConfigurationArrayNetAutomation.Length == 2 && (expectedConfigurationArrayNetAutomation[0] is Boolean && !(Boolean)(expectedConfigurationArrayNetAutomation[0])))
                {
                    string exceptionMessage = expectedConfigurationArrayNetAutomation[1] as string;
                    if (exceptionMessage != null)
                    {
                        throw new System.InvalidOperationException(exceptionMessage);
                    }
                }
                this.Remove(Index);
            }
        }

        /// <summary>
        /// Returns the PmMemorySegment from Item through its IPmMemorySegment interface, with the
        /// same exceptions for unknown names and bad indices.
        /// </summary>
        IPmMemorySegment IPmMemorySegments.Item(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IPmMemorySegment, object> staCallWrapper = index => ((IPmMemorySegments)this).Item(index);
                return m_STAInvoker.Call<IPmMemorySegment, object>(staCallWrapper, Index);
            }
            using (new AutomationFlag(true))
            {
                return this.Item(Index);
            }
        }

        /// <summary>
        /// Delegates to Contains, which matches on the display Name.
        /// </summary>
        bool IPmMemorySegments.Contains(string MemorySegmentName)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool, string> staCallWrapper = name => ((IPmMemorySegments)this).Contains(name);
                return m_STAInvoker.Call<bool, string>(staCallWrapper, MemorySegmentName);
            }
            using (new AutomationFlag(true))
            {
                return this.Contains(MemorySegmentName);
            }
        }
        #endregion
    }
}
