using System.ComponentModel;

namespace torneTec.PlatformObjects.ControlDeskPlatform
{
    /// <summary>
    /// License dependent features
    /// </summary>
    public interface ILicenseCheck
    {
        /// <summary>
        /// if the license is Ok for the related platform object the <c>true</c>, otherwise <c>false</c>.
        /// </summary>
        bool IsLicenseValidForOnlineTransition { get; }

        /// <summary>
        /// if the license is Ok for the related platform object the <c>true</c>, otherwise <c>false</c>.
        /// </summary>
        bool IsLicenseValidForMeasurement { get; }
    }
}
