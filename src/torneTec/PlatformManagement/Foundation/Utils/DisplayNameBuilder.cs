using System;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformObjects.Ethernet.Resources;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;


namespace torneTec.PlatformManagement.Foundation.Utils
{
    /// <summary>
    ///  This class supports the functionality to create a display name for a platform object.
    /// </summary>
    public static class DisplayNameBuilder
    {
        #region Public Static Methods

        /// <summary>
        ///  This method return a display name for the experiment object.
        /// </summary>
        /// <remarks>
        /// The method should be only called with experiment platform objects.
        /// </remarks>
        /// <param name="platform">The experiment platform object.</param>
        /// <param name="featureManager">The feature manager.</param>
        /// <returns> Returns the experiment display name. </returns>
        public static string GetExperimentDisplayName(IPlatformObject platform, IFeatureManager featureManager)
        {
            if ((platform == null) || (featureManager == null))
            {
                return String.Empty;
            }

            //// Fetch the seeker interface for the platform
            bool isPlatformObject = false;
            // Only the IPlatformObjectManager2 access can look up a seeker; with any other access
            // the object is treated as frozen and falls back to the default name.
            IPlatformObjectManager2 pfmAccess = featureManager.GetPlatformObjectAccess() as IPlatformObjectManager2;
            if (pfmAccess != null)
            {
                isPlatformObject = pfmAccess.GetSeeker(platform) != null;
            }

            string displayName = string.Empty;
            // Without a seeker the live state cannot be queried, so the stored default name is
            // used instead.
            if (!isPlatformObject) //// frozen platform
            {
                return GetDefaultDisplayName(platform); //// We can not calculate the display name any longer. We take what we have.
            }

            // Both names are cloned strings; a null source stays null and later counts as empty.
            string assignedPlatform = platform.PoName != null ? platform.PoName.Clone() as string : null;
            string projectName = platform.PoDisplayName != null ? platform.PoDisplayName.Clone() as string : null;
            string platformType = null;

            IPlatformInformation info = platform as IPlatformInformation;
            if (info != null)
            {
                platformType = info.GetPlatformInformation(PlatformInformation.PlatformType) as string;
            }

            bool isAssignedToHardware = false;
            IBasePlatform basePlatform = platform as IBasePlatform;
            if (basePlatform != null) //// Fetch state informations.
            {
                object poState = basePlatform.GetPlatformState(PlatformStates.ConnectionState);
                // The unboxing cast assumes the ConnectionState value is a PfmConnectionState; a
                // null or other boxed type throws here.
                isAssignedToHardware = PfmConnectionState.Connected.Equals((PfmConnectionState) poState);
            }

            // Project name and platform type are both format arguments below; if either is
            // missing, the default name is returned instead of a half-filled pattern.
            if (string.IsNullOrEmpty(projectName) || string.IsNullOrEmpty(platformType))
            {
                return GetDefaultDisplayName(platform);
            }

            // For ScalexIO the assigned name comes from the assignment's AssignedPlatform, not
            // from PoName, and the assigned pattern needs both an assignment and a connected
            // state.
            if (platform.ProvidedPlatformType == PfmPlatformType.ScalexIO) ////Build display name for ScaLExIO experiment
            {
                bool isScalexIOAssigned = false;
                IPlatformAssignment2 assignment = platform as IPlatformAssignment2;
                if (assignment != null)
                {
                    isScalexIOAssigned = (assignment.AssignedPlatform != null);
                    if (isScalexIOAssigned)
                    {
                        assignedPlatform = assignment.AssignedPlatform.PoName;
                    }
                }

                if (isScalexIOAssigned && isAssignedToHardware)
                {
                    displayName = string.Format(torneTec.PlatformObjects.Properties.Resources.DISPLAYNAME_SCALEXIO_EXPERIMENT_ASSIGNED, projectName, assignedPlatform);
                }
                else
                {
                    displayName = string.Format(torneTec.PlatformObjects.Properties.Resources.DISPLAYNAME_SCALEXIO_EXPERIMENT_UNASSIGNED, projectName, platformType);
                }
            }
            
            else if (string.IsNullOrEmpty(assignedPlatform) || !isAssignedToHardware)
            {
                displayName = string.Format(torneTec.PlatformObjects.Properties.Resources.DISPLAYNAME_EXPERIMENT_UNASSIGNED, projectName, platformType);
            }
            else
            {
                displayName = string.Format(torneTec.PlatformObjects.Properties.Resources.DISPLAYNAME_EXPERIMENT_ASSIGNED, projectName, platformType, assignedPlatform);
            }

            return displayName;
        }

        /// <summary>
        /// This method returns a display name for any kind of platform object.
        /// </summary>
        /// <param name="platform">The platform object.</param>
        /// <returns> Returns the platform object display name.</returns>
        public static string GetDefaultDisplayName(IPlatformObject platform)
        {
            // Returned unchanged when the object has no display name, so the result may be empty
            // but never null.
            string displayName = string.Empty;
             
            // Accessed before any null check, so a null platform throws here;
            // GetExperimentDisplayName filters null before calling.
            string platformName = platform.PoDisplayName != null ? platform.PoDisplayName.Clone() as string : null; //// Get the platform object name.
            string deviceName = null;

            //// Fetch the device name.
            IDeviceProperties2 properties = platform.PoInternalInterfaces as IDeviceProperties2;
            if (properties != null)
            {
                object so;
                properties.GetProperty("DeviceType", out so); //// DeviceProperties.DeviceType value
                deviceName = so as string;
            }

            if (!string.IsNullOrEmpty(platformName))
            {
                if (!string.IsNullOrEmpty(deviceName))
                {
                    IExtensionInformation eth = platform as IExtensionInformation;
                    // The hosting suffix is only added when the object carries task-reservation
                    // information and inheritance is enabled.
                    if ((eth != null) && eth.HasInformation(ExtensionInformation.TaskReservation))
                    {
                        // The direct cast throws if the task-reservation information is not an
                        // IPropertiesInheritanceInternal.
                        IPropertiesInheritanceInternal inheritHandler = (IPropertiesInheritanceInternal)eth.GetInformation(ExtensionInformation.TaskReservation);
                        if (inheritHandler.InheritanceEnabled)
                        {
                            deviceName += EthernetResources.IDS_DISPLAYNAMEBUILDER_HOSTED_BY + inheritHandler.GetParentDisplayNameFromID(inheritHandler.InheritFromPlatform);
                        }
                    }
                    // Example: platform "Board1" with device "DS1006" gives "Board1 [DS1006]";
                    // with hosting, the hosting text and parent name follow inside the brackets.
                    displayName = String.Format("{0} [{1}]", platformName, deviceName);
                }
                else
                {
                    displayName = platformName;
                }
            }

            return displayName;
        }

        #endregion
    }
}
