#region Using Directives

using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using torneTec.Common.Automation;
using torneTec.PlatformManagement.Foundation;

using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.RDV.Resources;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;

#endregion


namespace torneTec.PlatformObjects.RDV
{
    /// <summary>
    /// Exposed to COM with IPmRealTimeApplication as the default interface. The TypeConverter lets
    /// a property grid expand this object under its owning device. The same values are reachable
    /// through IRealTimeApplication and through the automation interface.
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(PlatformManagement.Automation.IPmRealTimeApplication))]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class RealTimeApplication : PlatformManagement.Automation.IPmRealTimeApplication, PlatformManagement.Automation.Internal.IPmRealTimeApplicationBase, INotifyPropertyChanged, IRealTimeApplication
    {
        #region Data Members

        /// <summary>
        /// Each automation getter checks InvokeRequired on this invoker and marshals the call
        /// through it before touching the device.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        // Assembly name of the location of the string resource table (assemby name is the product name!!!!)
        private const string IDS_RESOURCES_ASSEMBLY = "torneTec.PlatformBase";

        // Namespace of the string resource table
        private const string IDS_RESOURCES_NAMESPACE_RDV = "torneTec.PlatformObjects.RDV.Resources.RDVResources";
        /// <summary>
        /// Set once in the constructor and never reassigned in this class, so the null checks
        /// further down cannot fire after construction.
        /// </summary>
        private DeviceExtensionBase m_device = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public RealTimeApplication(DeviceExtensionBase device) : base()
        {
            // The device is required: every property reads through it, so construction fails
            // rather than producing an object that throws on each access.
            this.m_device = device;
            if (m_device == null)

            {
                throw new Exception(String.Format(RDVResources.IDS_CREATION_FAILED, "RealtimeApplication"));

            }

        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the device extension to be used by the platform object.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        protected DeviceExtensionBase DeviceExtension
        {
            get
            {
                // This guard repeats the constructor's rule for callers that reach the device
                // through the property.
                if (m_device == null)
                    throw new NullReferenceException(CommonResources.IDS_NO_PLATFORM_EXCEPTION);
                return m_device;
            }
        }




        /// <summary>
        /// Gets the build date of the real-time application as string.
        /// </summary>
        /// <remarks>
        /// Use this property if you want to get the build date time on demand. The automatic status update using
        /// the status update timer will not be performed. This property is suitable for usage in non-torneTec user interface environments.
        /// 
        /// If the build date time cannot determined for some reason, an exception is been thrown.
        /// </remarks>
        [Browsable(true)]
        [SortOrder(16700)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_BUILD_DATE_TIME", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_REALTIME_APPLICATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 16000)]
        [LocalizableDescription("IDS_DESCRIPTION_BUILD_DATE_TIME", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [HelpID(50344024)]
        public virtual string BuildDateTimeInternal
        {
            get
            {
                // The default text is what the property grid shows when the date cannot be read.
                string retVal = CommonResources.IDS_DEFAULT_VALUE;

                try
                {
                    // The device state is checked before the read, so a disconnected device ends
                    // up in the catch below and not in a device read.
                    m_device.CheckDeviceStateDisconnectedForReadAccess();
                    retVal = BuildDateTime.ToString();

                }
                catch (Exception ex)
                {

                    // Only automated callers see the exception. A grid read gets the default text
                    // instead, so one failing property does not break the whole grid.
                    if (DeviceExtension.IsAutomated)
                    {
                        // if automation call, then exception is thrown
                        throw ex;
                    }
                    else
                    {
                        // This resets retVal, because the exception may have been raised after
                        // retVal was assigned.
                        retVal = CommonResources.IDS_DEFAULT_VALUE;
                    }

                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets the build date of the real-time application.
        /// </summary>
        /// <remarks>
        /// Use this property if you want to get the build date time on demand. The automatic status update using
        /// the status update timer will not be performed. This property is suitable for usage in non-torneTec user interface environments.
        /// 
        /// If the build date time cannot determined for some reason, an exception is been thrown.
        /// </remarks>
        [Browsable(false)]
        public virtual System.DateTime BuildDateTime
        {
            get
            {

                // This is the throwing variant. Unlike BuildDateTimeInternal, it never substitutes
                // the default text, so every caller must handle the exceptions.
                m_device.CheckDeviceStateDisconnectedForReadAccess();
                string DateString = DeviceExtension.ReadStringDeviceProperty(IDS_PROPERTY_NAME_LOADED_APPLICATION_DATE);

                // The device reports the default text when no application is loaded. That case
                // becomes a COMException and is never handed to the parser.
                if (CommonResources.IDS_DEFAULT_VALUE == DateString)
                {
                    throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                }

                // The device supplies the date as a fixed-width string of digits with no
                // separators.
                return ParseDateString(DateString);

            }
        }


        /// <summary>
        /// Gets the entire path to the application file.
        /// </summary>
        /// <remarks>
        /// Use this property if you want to get the full path of the loaded real-time application on demand. The automatic status update using
        /// the status update timer will not be performed. This property is suitable for usage in non-torneTec user interface environments.
        /// 
        /// If the real-time application full path cannot determined for some reason, an exception is been thrown.
        /// </remarks>
        [Browsable(true)]
        [SortOrder(16800)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_RT_APPLICATION_FULL_PATH", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_REALTIME_APPLICATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 16000)]
        [LocalizableDescription("IDS_DESCRIPTION_RT_APPLICATION_FULL_PATH", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [HelpID(50344025)]
        public virtual string FullPath
        {
            get
            {
                // The same pattern as BuildDateTimeInternal: default text for the grid, a rethrown
                // exception for automation.
                string retVal = CommonResources.IDS_DEFAULT_VALUE;

                try
                {
                    m_device.CheckDeviceStateDisconnectedForReadAccess();

                    retVal = DeviceExtension.ReadStringDeviceProperty(IDS_PROPERTY_NAME_LOADED_APPLICATION);

                    // The default text is turned into an exception, so automation clients never
                    // receive it as if it were a path.
                    if (CommonResources.IDS_DEFAULT_VALUE == retVal)
                    {
                        throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                    }


                }
                catch (Exception ex)
                {

                    if (DeviceExtension.IsAutomated)
                    {
                        // if automation call, then exception is thrown
                        throw ex;
                    }
                    else
                    {
                        // The default text is restored here, because retVal can still hold the
                        // default string read from the device.
                        retVal = CommonResources.IDS_DEFAULT_VALUE;
                    }

                }

                return retVal;
            }
        }


        
        /// <summary>
        /// Gets the application name.
        /// </summary>
        /// <remarks>
        /// Use this property if you want to get the application name of the loaded real-time application on demand. The automatic status update using
        /// the status update timer will not be performed. This property is suitable for usage in non-torneTec user interface environments.
        /// 
        /// If the real-time application name cannot determined for some reason, an exception is been thrown.
        /// </remarks>   
        [Browsable(true)]
        [SortOrder(16900)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_RT_APPLICATION_NAME", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_REALTIME_APPLICATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 16000)]
        [LocalizableDescription("IDS_DESCRIPTION_RT_APPLICATION_NAME", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [HelpID(50344026)]
        public virtual string Name
        {
            get
            {
                string retVal = CommonResources.IDS_DEFAULT_VALUE;

                try
                {
                    // This reads through FullPath, so a non-automated caller gets the default text
                    // back and not an exception. The check below then leaves retVal at the
                    // default.
                    string LoadedApplication = this.FullPath;

                    if (CommonResources.IDS_DEFAULT_VALUE != LoadedApplication)
                    {
                        // Only a backslash is treated as the separator. With no backslash,
                        // LastIndexOf returns -1 and Substring(0) returns the whole string. For
                        // example, "C:\\apps\\demo.x" gives "demo.x".
                        int LastIndexSlash = LoadedApplication.LastIndexOf('\\');
                        retVal = LoadedApplication.Substring(LastIndexSlash + 1);
                    }
                }
                catch (Exception ex)
                {

                    // A non-automated failure falls through with retVal still at its initial
                    // default.
                    if (DeviceExtension.IsAutomated)
                    {
                        // if automation call, then exception is thrown
                        throw ex;
                    }


                }
                return retVal;
            }
        }


        


        #endregion
        #region Private

     

        /// <summary>
        /// Parses a given date string from the RDV Server and returns a .NET DateTime object.
        /// </summary>
        /// <param name="dateString">The Date string to be parsed.</param>
        /// <returns>A DateTime object created form the date string.</returns>
        /// <exception cref="COMException">The dateString has the wrong length.</exception>
        private DateTime ParseDateString(string dateString)
        {
            // The length must be exactly 4+2+2+2+2+2 = 14 characters. For example,
            // "20240131235959" gives year 2024, month 01, day 31, 23:59:59.
            if (dateString.Length == (YEAR_STRING_LENGTH + MONTH_STRING_LENGTH + DAY_STRING_LENGTH + HOUR_STRING_LENGTH + MINUTE_STRING_LENGTH + SECOND_STRING_LENGTH))
            {
                // Only the length is checked here. A non-digit character makes Int32.Parse throw
                // FormatException, and an out-of-range field makes the DateTime constructor throw
                // ArgumentOutOfRangeException. Neither is converted to a COMException.
                return new DateTime(Int32.Parse(dateString.Substring(YEAR_STRING_OFFSET, YEAR_STRING_LENGTH)),
                                    Int32.Parse(dateString.Substring(MONTH_STRING_OFFSET, MONTH_STRING_LENGTH)),
                                    Int32.Parse(dateString.Substring(DAY_STRING_OFFSET, DAY_STRING_LENGTH)),
                                    Int32.Parse(dateString.Substring(HOUR_STRING_OFFSET, HOUR_STRING_LENGTH)),
                                    Int32.Parse(dateString.Substring(MINUTE_STRING_OFFSET, MINUTE_STRING_LENGTH)),
                                    Int32.Parse(dateString.Substring(SECOND_STRING_OFFSET, SECOND_STRING_LENGTH)));
            }
            else
            {
                // A wrong length is reported as an invalid internal value and not as a missing
                // property.
                throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
            }
        }


        #region C# GUI 


        /// <summary>
        /// These are the names of the device properties read through ReadStringDeviceProperty.
        /// </summary>
        private static string IDS_PROPERTY_NAME_LOADED_APPLICATION = "LoadedApplication";
        private static string IDS_PROPERTY_NAME_LOADED_APPLICATION_DATE = "LoadedApplicationDate";

        /// <summary>
        /// The offsets and lengths must stay consistent: each offset is the sum of the lengths
        /// before it, giving the layout yyyyMMddHHmmss.
        /// </summary>
        private static int YEAR_STRING_OFFSET = 0;
        private static int MONTH_STRING_OFFSET = 4;
        private static int DAY_STRING_OFFSET = 6;
        private static int HOUR_STRING_OFFSET = 8;
        private static int MINUTE_STRING_OFFSET = 10;
        private static int SECOND_STRING_OFFSET = 12;

        private static int YEAR_STRING_LENGTH = 4;
        private static int MONTH_STRING_LENGTH = 2;
        private static int DAY_STRING_LENGTH = 2;
        private static int HOUR_STRING_LENGTH = 2;
        private static int MINUTE_STRING_LENGTH = 2;
        private static int SECOND_STRING_LENGTH = 2;

        #endregion

        #region PropertyChange Notification

        /// <summary>
        /// Updates the grid property, in case of change of a property
        /// </summary>
        /// <param name="propertyName">name of the changed property</param>
        public void UpdateGridProperty(string propertyName)
        {
            // The null check skips raising the event when no grid has subscribed.
            if (PropertyChanged != null)
            {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Declaration of PropertyChanged Event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        #endregion // PropertyChange Notification


        #endregion private

        #region IRealTimeApplication Members

        /// <summary>
        /// This is the in-process view. It bypasses both the STA marshalling and the automation
        /// flag, so grid-style fallback rules apply to FullPath and Name.
        /// </summary>
        DateTime IRealTimeApplication.BuildDateTime
        {
            get
            {

                return this.BuildDateTime;


            }
        }

        String IRealTimeApplication.FullPath
        {
            get
            {

                return this.FullPath;


            }
        }

        String IRealTimeApplication.Name
        {
            get
            {

                return this.Name;


            }
        }

        #endregion

        #region IPmRealTimeApplication Members

        String PlatformManagement.Automation.IPmRealTimeApplication.FullPath
        {
            get
            {
                // Calls arriving on another thread are re-entered through the invoker. The lambda
                // calls this same explicit member, so the re-entered call takes the else branch.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> method = new STAInvoker.STACallWrapper<string>(() => ((PlatformManagement.Automation.IPmRealTimeApplication)this).FullPath);
                    return (string)m_STAInvoker.Call(method);
                }
                else
                {
                    string retVal;
                    // The flag is scoped with using so it is cleared even when FullPath throws.
                    // While it is set, failures propagate instead of returning the default text.
                    using (new AutomationFlag(true))
                    {
                        retVal = this.FullPath;
                    }
                    return retVal;
                }
            }

        }

        String PlatformManagement.Automation.IPmRealTimeApplication.Name
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> method = new STAInvoker.STACallWrapper<string>(() => ((PlatformManagement.Automation.IPmRealTimeApplication)this).Name);
                    return (string)m_STAInvoker.Call(method);
                }
                else
                {
                    string retVal;
                    // Name reads FullPath internally, and both see the flag, so an automation
                    // failure in either is rethrown to the client.
                    using (new AutomationFlag(true))
                    {
                        retVal = this.Name;
                    }
                    return retVal;
                }
            }

        }
       
        DateTime PlatformManagement.Automation.IPmRealTimeApplication.BuildDateTime
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<DateTime> method = new STAInvoker.STACallWrapper<DateTime>(() => ((PlatformManagement.Automation.IPmRealTimeApplication)this).BuildDateTime);
                    return (DateTime)m_STAInvoker.Call(method);
                }
                else
                {
                    DateTime retVal;
                    // BuildDateTime throws on its own, but the flag still affects how the device
                    // calls it makes behave under automation.
                    using (new AutomationFlag(true))
                    {
                        retVal = this.BuildDateTime;
                    }
                    return retVal;
                }


            }

        }


        #endregion
    }
}
