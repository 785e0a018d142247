/*
 * Maps the "EnableVerificationMsg" device property to the bool DisplayStatusInformation used by
 * BusPlatformGeneralSettings, converting to and from 1/0 integers. Failures are rethrown only when
 * the device extension reports IsAutomated; otherwise the getter falls back to true and the setter
 * leaves the value unchanged. After an automated write it calls the supplied callback with the
 * property name so that the owner can raise PropertyChanged.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.PlatformManagement.Automation;
namespace torneTec.PlatformObjects.Common
{
    /// <summary>
    ///  Class <c>GeneralSettings</c> models general settings control class from bus platforms.
    /// </summary>
    internal class GeneralSettings
    {
        private readonly torneTec.PlatformObjects.DeviceExtensionBase deviceExtensionBase;
        /// <summary>
        /// The owner's UpdateGridProperty, invoked with a property name after a successful
        /// automated write.
        /// </summary>
        private readonly Action<string> updateProperty;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralSettings"/> class.
        /// </summary>
        /// <param name="deviceExtensionBase">Device Extension.</param>
        /// <param name="updateProperty">Method to Update GridProperty.</param>
        public GeneralSettings(torneTec.PlatformObjects.DeviceExtensionBase deviceExtensionBase, Action<string> updateProperty)
        {
            this.deviceExtensionBase = deviceExtensionBase;
            this.updateProperty = updateProperty;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display build status information.
        /// </summary>
        public virtual bool DisplayStatusInformation
        {
            get
            {
                // This default of true is what callers get when the read fails outside automation.
                bool displayStatusInformationValue = true;

                try
                {
                    if (this.deviceExtensionBase.GetDevicePropertyValue("EnableVerificationMsg", out object value))
                    {
                        // Only exactly 1 counts as true, so a stored 2 reads as false; a non-int
                        // value throws InvalidCastException and falls into the catch.
                        displayStatusInformationValue = (int)value == 1;
                    }
                    else
                    {
                        // A missing property is raised as an exception so that the catch treats it
                        // like any other read failure.
                        throw new COMException(torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_PROPERTY_NOT_AVAILABLE);
                    }
                }
                catch (Exception ex)
                {
                    if (this.deviceExtensionBase.IsAutomated)
                    {
                        // Rethrows with the original stack trace preserved; outside automation the
                        // error is dropped.
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }
                }

                return displayStatusInformationValue;
            }

            set
            {
                try
                {
                    // Inside the try block, so outside automation a failed state check or write is
                    // swallowed and nothing is stored.
                    deviceExtensionBase.CheckDeviceStateDisconnected();

                    int actVal = value ? 1 : 0;

                    if (!this.deviceExtensionBase.SetDevicePropertyValue("EnableVerificationMsg", actVal))
                    {
                        throw new COMException(torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_PROPERTY_NOT_AVAILABLE);
                    }

                    if (AutomationFlag.IsAutomated)
                    {
                        // nameof yields "DisplayStatusInformation", which matches the owner's
                        // property name so the grid refreshes that row.
                        this.updateProperty(nameof(this.DisplayStatusInformation));
                    }
                }
                catch (Exception ex)
                {
                    if (this.deviceExtensionBase.IsAutomated)
                    {
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }
                }
            }
        }
    }
}
