using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.PlatformManagement.Foundation.Utils
{
    /// <summary>
    /// Finds the seeker that assigns a platform to hardware.
    /// </summary>
    public static class AssignmentHelper
    {
        /// <summary>
        /// Gets the seeker of the platform, or null when the platform object manager does not know the platform.
        /// </summary>
        public static IPlatformSeeker GetSeeker(IPlatformObject platform, IFeatureManager featureManager)
        {
            IPlatformObjectManager2 manager = featureManager?.GetPlatformObjectAccess() as IPlatformObjectManager2;
            return manager?.GetSeeker(platform);
        }

        /// <summary>
        /// Gets whether the platform can be assigned, i.e. whether it has a seeker.
        /// </summary>
        public static bool IsAssignablePlatform(IPlatformObject platform, IFeatureManager featureManager)
        {
            return GetSeeker(platform, featureManager) != null;
        }
    }
}
