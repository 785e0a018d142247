/*
 * Abstract base for ControlDesk platforms that adds license checks. Each of the two license
 * properties passes a fixed feature identifier to IsFeatureEnabled. IsFeatureEnabled looks up the
 * feature manager service on every call and answers false when none is found.
 * MeasurementOnlyModeEnabled is a plain stored flag.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using torneTec.Common;
using torneTec.Common.FeatureManager;
using torneTec.ControlDesk.Devices.Calibration;
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformObjects.ControlDeskPlatform
{
    public abstract class ControlDeskPlatform : BasePlatform, ILicenseCheck, ISupportMeasurementOnly
    {

        public ControlDeskPlatform() {
        }

        public ControlDeskPlatform(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [Browsable(false)]
        public virtual bool IsLicenseValidForOnlineTransition
        {
            get { return IsFeatureEnabled("PlatformManagement.NotBusDevicesStartOnline"); }
        }

        /// <summary>
        /// Returns false when the service lookup yields no feature manager, so a missing service
        /// reads as an unlicensed feature.
        /// </summary>
        protected static bool IsFeatureEnabled(string identifier)
        {
            bool isFeatureEnabled = false;

            IDSFeatureManager featureManager = null;
            {
                // A new service provider is built on each call and nothing is cached, so every
                // property read repeats the lookup.
                var serviceProvider = new torneTec.Common.ServiceProvider.ServiceProvider();
                featureManager = serviceProvider.GetService<IDSFeatureManager>();
            }

            if (featureManager != null)
            {
                isFeatureEnabled = featureManager.IsFeatureEnabled(identifier);
            }

            return isFeatureEnabled;
        }

        [Browsable(false)]
        public virtual bool IsLicenseValidForMeasurement
        {
            get { return IsFeatureEnabled("PlatformManagement.NotBusDevicesStartMeasurement"); }
        }

        /// <summary>
        /// See <see cref="ISupportMeasurementOnly"/>.
        /// </summary>
        [Browsable(false)]
        public bool MeasurementOnlyModeEnabled { get; set; }
    }
}
