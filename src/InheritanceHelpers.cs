/*
 * Static helpers that resolve experiment platforms, their running real-time applications and the
 * IP addresses of those applications, for the parent-platform inheritance settings. Platform
 * access comes from a lazily cached IExperimentPlatformAccess service. Nearly all lookups run
 * through GetPlatformObjectFromID, which turns an experiment name (GUID string) into a platform
 * object. GetAllApplications and GetApplications read application data through the platform's
 * IExtensionInformation and report problems through a ref ErrorTypes value instead of throwing.
 * The list and name helpers on top of these feed drop-down lists, display names and the conversion
 * between a GUID and a display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using torneTec.CDNGPlatformManagementInterfaces;
using torneTec.Common.Types.Utilities;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.MessageHandlerWrapper;
using NLog;
using torneTec.PlatformObjects.Common.Inheritance;
using torneTec.PlatformObjects.Common.Inheritance.Resources;
using torneTec.PlatformObjects.Common.Inheritance.Helpers;
using torneTec.PlatformObjects.Common.Inheritance.Settings;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using Microsoft.CSharp.RuntimeBinder;
using System.Reflection;
using torneTec.ExceptionLogger;
using torneTec.Common;
using System.Runtime.CompilerServices;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// Effective quantities helpers
    /// </summary>
    public class InheritanceHelpers
    {
        /// <summary>
        /// IP address used if IP address is inherited from a parent platform
        /// The IP address is given there if no IP address is provided
        /// </summary>
        public static readonly string DefaultIP = "0.0.0.0";

        /// <summary>
        /// Text shown in place of a parent platform when none is assigned; ParentTypeConverter
        /// compares incoming values against it.
        /// </summary>
        public static readonly string NoPlatformAssigned = InheritanceResources.IDS_PROP_INHERITANCE_PLATFORM_NONE;
        /// <summary>
        /// Cache of the service lookup; it stays null, and the lookup is retried on each access,
        /// while the service is unavailable.
        /// </summary>
        private static IExperimentPlatformAccess staticExperimentPlatformAccess;

        /// <summary>
        /// Returns a fresh list on each call, and an empty list rather than null when no platform
        /// access service exists.
        /// </summary>
        internal static List<IPlatformObject> AllExperimentPlatforms
        {
            get
            {
                var experimentPlatformAccess = ExperimentPlatformAccess;

                var allOtherPlatformObjects = new List<IPlatformObject>();

                if (experimentPlatformAccess != null)
                {
                    allOtherPlatformObjects = ExperimentPlatformAccess.GetPlatforms(ExperimentPlatformAccessScope.Experiment).ToList();
                }

                return allOtherPlatformObjects;
            }
        }

        /// <summary>
        /// The service is resolved on first use and then reused for every later call.
        /// </summary>
        internal static IExperimentPlatformAccess ExperimentPlatformAccess => staticExperimentPlatformAccess ?? (staticExperimentPlatformAccess = ServiceAccess.GetService<IExperimentPlatformAccess>());

        /// <summary>
        /// The AddIPaddressesForBAM
        /// <remarks>
        /// The Configuration Agent (CA) does not support boards with the same IP (see |MANAGE-725|). Hence here the IP providing function is called for all BAM devices, but does nothing (and drops the result) if at least one inheritance target is set.
        /// <para/>- So for S32x0, DS11xx and RT200, calling the IP providing function does nothing
        /// <para/>- But for RT1505 or RT1006, the IP providing function is executed, and returns the fallback address (but nothing is done with the returned value)
        /// </remarks>
        /// </summary>
        /// <param name="device"></param>
        public static void AddIPaddressesForBAM(DeviceExtensionBase device)
        {
            var inheritanceDevice = device as InheritanceDeviceExtensionBase;
            InheritanceSettings inheritanceSettings = inheritanceDevice?.InheritanceSettings;

            // A target counts as set only when the device has inheritance settings and both the
            // general inheritance flag and the IP address flag are enabled.
            bool inheritanceTargetIsSet = inheritanceSettings != null && inheritanceSettings.InheritanceEnabled && inheritanceSettings.IPAddressEnabled;

            if (inheritanceTargetIsSet == false)
            {
                // The null-conditional call skips devices that are not
                // InheritanceDeviceExtensionBase, because for them inheritanceDevice is null.
                inheritanceDevice?.UpdateAvailableRemoteResources(null);
            }
        }

        /// <summary>
        /// A null platform object is allowed; otherwise the platform must provide some platform
        /// type other than PFM_PLATFORM_NONE.
        /// </summary>
        public static bool CheckForIPInheritanceAllowed(IPlatformObject platformObject)
        {
            return platformObject == null || platformObject.ProvidedPlatformType != PfmPlatformType.PFM_PLATFORM_NONE;
        }

        /// <summary>
        /// Only a platform providing PFM_PLATFORM_CORE may act as a parent for this kind of
        /// inheritance.
        /// </summary>
        public static bool CheckForSTGInheritanceAllowed(IPlatformObject platformObject)
        {
            return platformObject.ProvidedPlatformType == PfmPlatformType.PFM_PLATFORM_CORE;
        }

        /// <summary>
        /// Maps experiment name (GUID string) to display name for each platform whose type is in
        /// supportedPlatforms. It returns null when no platform access exists, and an empty
        /// dictionary when the platform enumeration is null or nothing matches.
        /// </summary>
        public static Dictionary<string, string> GenerateDictFromExperimentPlatforms(IReadOnlyCollection<PfmPlatformType> supportedPlatforms)
        {
            Dictionary<string, string> dict = null;

            if (ExperimentPlatformAccess != null)
            {
                dict = new Dictionary<string, string>();

                IEnumerable<IPlatformObject> ps = ExperimentPlatformAccess.GetPlatforms(ExperimentPlatformAccessScope.Experiment);

                if (ps != null)
                {
                    foreach (IPlatformObject actPlatformObject in ps)
                    {
                        if (!SupportsInheritance(supportedPlatforms, actPlatformObject.ProvidedPlatformType))
                        {
                            continue;
                        }

                        var guid = actPlatformObject.PoExperimentName;
                        var displayName = actPlatformObject.PoDisplayName; 

                        // When two platforms share an experiment name, the first one enumerated
                        // keeps its display name.
                        if (!dict.ContainsKey(guid))
                        {
                            dict.Add(guid, displayName);
                        }
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Builds the application choices for one platform: each distinct process name marked as
        /// running, or a single placeholder entry when no application is loaded. Any other error
        /// yields an empty list.
        /// </summary>
        public static List<ApplicationProcessName> GetAvailableApplicationsList(string platformGuid)
        {
            var availableAppList = new List<ApplicationProcessName>();

            var errortype = ErrorTypes.NoError;

            // errortype starts as NoError and is changed only by the callee, so the branches below
            // see just what GetAllApplications reported.
            var applications = GetAllApplications(platformGuid, ref errortype);
            if (errortype == ErrorTypes.NoError)
            {
                foreach (var application in applications)
                {
                    foreach (var activeApp in application)
                    {
                        var processName = new ApplicationProcessName(activeApp.Value.Name, ApplicationOrigin.found);
                        // Contains uses ApplicationProcessName.Equals, which compares only the
                        // name, so the same process found in two application dictionaries is
                        // listed once.
                        if (!availableAppList.Contains(processName))
                        {
                            availableAppList.Add(processName);
                        }
                    }
                }
            }
            else if (errortype == ErrorTypes.NoApplicationLoaded)
            {
                // The placeholder is created without an origin, so its ToString shows just the
                // bracketed text with no origin suffix.
                var noAppFoundEntry = new ApplicationProcessName("(" + InheritanceResources.INHERIT_ERROR_NO_APPLOADED + ")");
                availableAppList.Add(noAppFoundEntry);
            }

            return availableAppList;
        }


        public static List<string> GetIPAddressesFromAllExperimentPlatforms()
        {
            return GetIPAddressesFromExperimentPlatforms(null);
        }

        /// <summary>
        /// Collects distinct IP addresses of the applications on every experiment platform,
        /// skipping the platforms whose experiment name is in platformsToBeIgnored; a null list
        /// ignores none.
        /// </summary>
        public static List<string> GetIPAddressesFromExperimentPlatforms(List<string> platformsToBeIgnored)
        {
            var IPAddresses = new List<string>();
            // Errors reported by GetAllApplications are not evaluated here; a platform without
            // applications simply adds no addresses.
            var errortype = ErrorTypes.NoApplicationLoaded;

            var existingPlatforms = AllExperimentPlatforms;

            foreach (var platformObject in existingPlatforms)
            {
                // simply use all platforms of the experiment
                if (platformsToBeIgnored != null && platformsToBeIgnored.Contains(platformObject.PoExperimentName))
                {
                    continue;
                }

                var applications = GetAllApplications(platformObject.PoExperimentName, ref errortype);
                foreach (var application in applications)
                {
                    foreach (var activeApp in application)
                    {
                        var ip = activeApp.Value.IPAddress;
                        // Duplicates are dropped with an ordinal string comparison, so two
                        // applications on the same address give one entry.
                        if (!IPAddresses.Contains(ip))
                        {
                            IPAddresses.Add(ip);
                        }
                    }
                }
            }

            return IPAddresses;
        }
        
        /// <summary>
        /// A null collection means no platform type supports inheritance.
        /// </summary>
        public static bool SupportsInheritance(IReadOnlyCollection<PfmPlatformType> supportedPlatforms, PfmPlatformType platform)
        {
            return supportedPlatforms != null && supportedPlatforms.Contains(platform);
        }
        
        internal static bool ExperimentContainsPlatform(IPlatformObject currentPlatformObject)
        {
            return ExperimentContainsPlatformWithGuid(currentPlatformObject.PoExperimentName);
        }

        internal static bool ExperimentContainsPlatformWithGuid(string platformGuid)
        {
            bool found = false;
                    
            IEnumerable<IPlatformObject> ps = ExperimentPlatformAccess.GetPlatforms(ExperimentPlatformAccessScope.Experiment);
            
            if (ps != null)
            {
                // Plain Equals on the string is case-sensitive, so a GUID that differs only in
                // letter case is not found.
                found = ps.Any(x => x.PoExperimentName.Equals(platformGuid));
            }

            return found;
        }

        /// <summary>
        /// Returns every application dictionary of the platform, or an empty list when the platform
        /// is unknown (with errortype set to NoPlatformObjectFound), when the platform has no
        /// active application, or when reading the data fails.
        /// </summary>
        internal static List<Dictionary<string, IRealTimeApplicationPart>> GetAllApplications(string parentPlatformGUID, ref ErrorTypes errortype)
        {
            List<Dictionary<string, IRealTimeApplicationPart>> applications = new List<Dictionary<string, IRealTimeApplicationPart>>();

            IExtensionInformation pmInformation = null;
            
            IPlatformObject actPlatformObject = GetPlatformObjectFromID(parentPlatformGUID);
            if (actPlatformObject != null)
            {
                pmInformation = (IExtensionInformation) actPlatformObject;
            }

            if (pmInformation != null)
            {
                if (pmInformation.HasInformation(ExtensionInformation.ActiveApplication))
                {
                    try
                    {
                        // The direct cast throws if the returned object is of another type; the
                        // catch below logs that and keeps the empty list.
                        applications = (List<Dictionary<string, IRealTimeApplicationPart>>) pmInformation.GetInformation(ExtensionInformation.AllApplications);
                    }
                    catch (Exception ex)
                    {
                        // The logger is named after the declaring type, InheritanceHelpers, found
                        // by reflection on the current method.
                        var logger = UnexpectedExceptionLogFactory.CreateLogger(MethodInfo.GetCurrentMethod().DeclaringType?.Name);
                        logger.Error(ex);
                    }
                }
            }
            else
            {
                errortype = ErrorTypes.NoPlatformObjectFound;
            }

            return applications;
        }

        /// <summary>
        /// Like GetAllApplications, but returns only the active application dictionary through the
        /// out parameter, which is null when nothing could be read.
        /// </summary>
        internal static void GetApplications(string parentPlatformGUID, out Dictionary<string, IRealTimeApplicationPart> activeApplications, ref ErrorTypes errortype)
        {
            activeApplications = null;

            IExtensionInformation pmInformation = null;
            
            IPlatformObject paramPlatformObject = GetPlatformObjectFromID(parentPlatformGUID);
            if (paramPlatformObject != null)
            {
                pmInformation = (IExtensionInformation) paramPlatformObject;
            }

            if (pmInformation != null)
            {
                if (pmInformation.HasInformation(ExtensionInformation.ActiveApplication))
                {
                    try
                    {
                        activeApplications = (Dictionary<string, IRealTimeApplicationPart>) pmInformation.GetInformation(ExtensionInformation.ActiveApplication);
                    }
                    catch (NullReferenceException) { }
                }

                // A missing or empty dictionary is reported as NoApplicationLoaded, whether the
                // information was absent or the read threw a NullReferenceException.
                if (activeApplications == null || activeApplications.Count < 1)
                {
                    errortype = ErrorTypes.NoApplicationLoaded;
                }
            }
            else
            {
                errortype = ErrorTypes.NoPlatformObjectFound;
            }
        }

        /// <summary>
        /// Builds "name [deviceType]" or, for an inheriting device, "name [deviceType, suffix
        /// parentName]". For example name "Ctrl", type "T1" and parent "Main" give "Ctrl [T1,
        /// &lt;suffix&gt; Main]". Without a type only the name is returned, and without a name an
        /// empty string.
        /// </summary>
        internal static string GetDisplayName(IPlatformObject platform, bool inheritanceState)
        {
            string displayName = string.Empty;

            // A null display name stays null here, which leads to the empty result below.
            var name = platform.PoDisplayName?.Clone() as string;

            string deviceType = null;

            // might be RedZone requests this device's properties during shutdown
            IDeviceProperties2 deviceProperties = platform.PoInternalInterfaces as IDeviceProperties2;
            // Device properties are optional; without them deviceType stays null and only the
            // plain name is produced.
            if (deviceProperties != null)
            {
                deviceProperties.GetProperty("DeviceType", out object propereties);
                deviceType = propereties as string;
            }
            
            if (!string.IsNullOrEmpty(name))
            {
                if (!string.IsNullOrEmpty(deviceType))
                {
                    var deviceTypeAndProperty = deviceType;
                    if (platform is InheritanceDeviceExtensionBase)
                    {
                        // deviceProperties cannot be null here, because reaching this branch needs
                        // a non-empty deviceType, which is read only from deviceProperties.
                        if (inheritanceState && deviceProperties.IsProperty("InheritFromPlatform") == 1)
                        {
                            deviceProperties.GetProperty("InheritFromPlatform", out object val);
                            // The parent is looked up only when the stored value parses as a GUID;
                            // if it is not found in the experiment, the suffix is left out.
                            if (val != null && Guid.TryParse(val.ToString(), out Guid guid))
                            {
                                IExperimentPlatformAccess experimentPlatformAccess = ServiceAccess.GetService<IExperimentPlatformAccess>();
                                IPlatformObject pObject = experimentPlatformAccess?.GetPlatform(val.ToString());
                                if (pObject != null)
                                {
                                    deviceTypeAndProperty += ", " + InheritanceResources.IDS_PROP_INHERITANCE_DISPLAYNAMESUFFIX + " " + pObject.PoDisplayName;
                                }
                            }
                        }
                    }

                    displayName = $"{name} [{deviceTypeAndProperty}]";
                }
                else
                {
                    displayName = name;
                }
            }

            return displayName;
        }

        /// <summary>
        /// Turns a parent entry into a GUID string. Text that parses as a GUID comes back in
        /// Guid.ToString form, so different input spellings give one canonical text. Any other text
        /// is treated as a display name and mapped to the first platform carrying it, and an empty
        /// name throws.
        /// </summary>
        internal static string GetGuidFromPlatformName(IReadOnlyCollection<PfmPlatformType> supportedPlatforms, string name)
        {
            string guidString;
            bool noMatch = true;

            if (!name.Equals(string.Empty))
            {
                bool parsedSuccessfully = Guid.TryParse(name, out Guid parsedGuid); ;
                guidString = parsedGuid.ToString();

                if (!parsedSuccessfully)
                {
                    Dictionary<string, string> platformInfo = GenerateDictFromExperimentPlatforms(supportedPlatforms);

                    if (platformInfo != null) 
                    {
                        foreach (var platform in platformInfo)
                        {
                            // The display name comparison is exact and case-sensitive.
                            if (platform.Value.Equals(name))
                            {
                                guidString = platform.Key;
                                noMatch = false;
                                break;
                            }
                        }

                        if (noMatch)
                        {
                            // Throws only when the dictionary exists but holds no matching display
                            // name.
                            throw new ArgumentException(InheritanceResources.INHERIT_ERROR_CANNOT_MAP_PARENT);
                        }
                    }
                }
            }
            else
            {
                throw new ArgumentException(InheritanceResources.INHERIT_ERROR_CANNOT_MAP_PARENT);                    
            }

            return guidString;
        }

        /// <summary>
        /// Returns null for a null or empty id or when the service is unavailable, so callers can
        /// use null as their single failure signal.
        /// </summary>
        internal static IPlatformObject GetPlatformObjectFromID(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            if (ExperimentPlatformAccess == null)
            {
                return null;
            }

            return ExperimentPlatformAccess.GetPlatform(id);
        }

        internal static bool IsPlatformIDValid(string id)
        {
            // Check if the parent is linked to the actual experiment/platform
            return GetPlatformObjectFromID(id) != null;
        }
    }
}
