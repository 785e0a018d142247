using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;
using torneTec.PlatformObjects.Common.Resources;
using DEVICELib;
using torneTec.PlatformManagement.Foundation;
using torneTec.Common.Automation;

namespace torneTec.PlatformObjects.ME
{
    #region PlatformManagement Automation
    /// <summary>
    /// Selects and lists all available MicroAutoBox II Interfaces.
    /// </summary>
    /// <remarks>
    /// This class doesn't have public default constructor, but you can create instances of this
    /// class in an automation environment using the platform. See
    /// <see cref="PmMeProperties.AvailableInterfaces"/> for details.
    /// </remarks>
    [ClassInterface(ClassInterfaceType.AutoDispatch), 
    ComDefaultInterface(typeof(IPmMeInterfaceSelection)), 
    ComVisible(true)]
    public class PmMeInterfaceSelection : IPmMeInterfaceSelection
    {
        #region Constants

        /// <summary>
        /// Settings keys for the stored selection. Read and write always handle them in this order:
        /// name, serial number, comment.
        /// </summary>
        private const string DEV_PROP_INTERFACE_NAME = "InterfaceName";
        private const string DEV_PROP_INTERFACE_SERIAL_NUMBER = "InterfaceSerialNumber";
        private const string DEV_PROP_INTERFACE_COMMENT = "InterfaceComment";

        /// <summary>
        /// The name of the resources for PmMeInterfaceSelection
        /// </summary>
        public const string RESOURCES_NAMESPACE = "torneTec.PlatformObjects.ME.Resources.MeResources";
        public const string RESOURCES_ASSEMBLY = "torneTec.PlatformBase";

        #endregion

        #region Member variables

        private DeviceExtensionBase m_Platform;
        /// <summary>
        /// The same instances are kept across updates, so references handed out earlier stay valid
        /// as long as the interface is still reachable.
        /// </summary>
        private PmMeInterfaces m_AvailableInterfaces;

        #endregion

        #region Constructors

        /// <summary>
        /// The STAInvoker which proxies all public calls a STA thread.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// This constructor should be used by the platform only.
        /// </summary>
        /// <param name="Platform">The platform object this instance belongs to.</param>
        public PmMeInterfaceSelection(DeviceExtensionBase Platform)
        {
            m_Platform = Platform;
            m_AvailableInterfaces = new PmMeInterfaces();
        }

        #endregion

        #region Member functions

        /// <summary>
        ///  This function will be called by PmMeInterface to get a platform.
        /// </summary>
        /// <returns>The platform object.</returns>
        public DeviceExtensionBase GetPlatform()
        {
            return m_Platform;
        }
        /// <summary>
        /// Gets all available interfaces.
        /// </summary>
        /// <returns>All interfaces which will be known by the platform
        /// after updating.</returns>
        public PmMeInterfaces GetAvailableInterfaces()
        {
            return m_AvailableInterfaces;
        }
        /// <summary>
        /// Removes every listed interface whose name is missing from the fresh hardware list. Only
        /// names are compared, never serial numbers. Example: current {A, B} and fresh {B, C}
        /// deletes A, and C is added later by the caller.
        /// </summary>
        private void DeleteObsolateInterfaces(List<PmMeInterface> AvailableInterfaces)
        {
            // Delete no longer available hardware interfaces in available interfaces list
            // by building a task list containing hardware interfaces
            // from our current availableInterface list which are not
            // any more in available interfaces list

            List<string> newInterfaces = new List<string>();
            // new list of hardware interfaces
            foreach (PmMeInterface newInterface in AvailableInterfaces)
            {
                // Several fresh entries may share a name, so each name is recorded once.
                if (!newInterfaces.Contains(newInterface.Name))
                    newInterfaces.Add(newInterface.Name);
            }

            {
                // Names are collected first and deleted afterwards, so the collection is not
                // changed while it is being enumerated.
                List<string> tasks = new List<string>();
                foreach (PmMeInterface oldInterface in m_AvailableInterfaces)
                {
                    // The second check keeps a name shared by several old entries from being
                    // deleted twice.
                    if ((!newInterfaces.Contains(oldInterface.Name)) && (!tasks.Contains(oldInterface.Name)))
                        tasks.Add(oldInterface.Name);
                }
                foreach (string interfaceName in tasks)
                {
                    m_AvailableInterfaces.DeleteInterface(interfaceName);
                }
            }
        }

        /// <summary>
        /// Updates all available MicroAutoBox II interfaces that 
        /// could be reached by the experiment software.
        /// </summary>
        public void UpdateAvailableInterfaces()
        {
            int status = 0;

            // The update needs the device to implement IMEPlatformBase. Any other device ends in
            // the NullReferenceException below.
            IMEPlatformBase imeDevice = m_Platform.Device as IMEPlatformBase;

            if (imeDevice != null)
            {
                object[] allInterfaces;

                List<PmMeInterface> availableInterfaces = new List<PmMeInterface>();

                status = imeDevice.MEPlatformBase_GetAvailableHardware(out allInterfaces);
                if (status != 0)
                {
                    // On a failed query the list is left exactly as it was, and nothing is
                    // deleted.
                    m_Platform.HandleStack(status);

                    // The user has seen the messages, no need to take any other measures here.
                    return;
                }

                string name;
                string serialNumber;
                string comment;

                // A null result counts as no hardware, so the delete step below empties the list.
                if (allInterfaces != null)
                {
                    foreach (object[] singleInterface in allInterfaces)
                    {
                        if (singleInterface != null)
                        {
                            // IMEPlatformBase.MEPlatformBase_GetAvailableHardware always returns three strings
                            name = (string)singleInterface[0];
                            serialNumber = (string)singleInterface[1];
                            comment = (string)singleInterface[2];
                            // Entries with an empty name are skipped and never reach the list.
                            if ("" != name)
                            {
                                availableInterfaces.Add(new PmMeInterface(this, name, serialNumber, comment));
                            }
                        } // if (singleInterface != null)
                    } // foreach (object[] singleInterface in allInterfaces)
                } // if (allInterfaces != null)

                // Stale entries go first, so the lookup below only finds interfaces that are still
                // reachable.
                DeleteObsolateInterfaces(availableInterfaces);

                foreach (PmMeInterface PmInterface in availableInterfaces)
                {

                    // Update available interfaces list: known hardware interfaces are updated,
                    // new hardware interfaces are added.
                    PmMeInterface oldInterface = m_AvailableInterfaces.GetInterface(PmInterface.Name);

                    // Updating in place keeps the name and the object identity. Only the serial
                    // number and comment change.
                    if (oldInterface != null)
                    {
                        // Multiple platform objects create by users could share the same interface.
                        // In this case, because all of them point to the same instance of interface,
                        // updates the interface information here.
                        oldInterface.SetSerialNumber(PmInterface.SerialNumber);
                        oldInterface.SetComment(PmInterface.Comment);
                    }
                    else
                    {
                        // Only interfaces not yet known by name are added, so a name is never
                        // listed twice by this method.
                        m_AvailableInterfaces.AddInterface(PmInterface);
                    }
                }
            }
            else
            {
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Gets the selected interface.
        /// </summary>
        /// <returns>Currently used interface.</returns>
        public PmMeInterface GetSelectedInterface()
        {
            // A fresh instance that holds only what the settings contain. It is not yet linked to
            // the available list.
            PmMeInterface PmInterface = new PmMeInterface(this);
            bool ok = false;
            ok = ReadSelectedInterface(ref PmInterface);
            if (!ok)
            {
                throw new COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
            }
            // An empty stored name means nothing is selected. The first available interface is
            // then chosen and saved, so this getter can write settings.
            if ("" == PmInterface.Name)
            {
                PmMeInterface newInterface = m_AvailableInterfaces.GetFirstInterface();
                if (null != newInterface)
                {
                    PmInterface = newInterface;
                    ok = WriteSelectedInterface(PmInterface);
                    if (!ok)
                    {
                        throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
                    }
                }
                else
                {
                    // No interface is available.
                    PmInterface = null;
                }
            }

            else
            {
                // PmInterface may be inconsistent because its name is just read from settings
                // file. Sets its all field to make it up-to-date.
                PmMeInterface CurrentInstance = m_AvailableInterfaces.GetInterface(PmInterface.Name);
                // When the stored name is not in the list, the instance built from settings is
                // returned as is. It is not part of the available list.
                if (null != CurrentInstance)
                {
                    PmInterface = CurrentInstance;
                }
            }
            return PmInterface;
        }

        /// <summary>
        /// This method returns a string representation of the selected MicroAutoBox II interface
        /// that is suitable to display in UI.
        /// </summary>
        /// <remarks>If there are more than one MicroAutoBox II interface with the same name,
        /// the result string will contain the serial number for disambiguation.
        /// </remarks>
        public string GetSelectedInterfaceStringRepresentation()
        {
            PmMeInterface PmInterface = GetSelectedInterface();

            if (null != PmInterface)
            {
                // While disconnected only the name is shown. Otherwise the serial number is added
                // to tell apart interfaces with the same name.
                if (ConnectionState.ConnectionState_Disconnected == m_Platform.ConnectionState)
                {
                    return PmInterface.Name;
                }
                else
                {
                    return PmMeInterface.GetStringRepresentation(PmInterface.Name, PmInterface.SerialNumber);
                }
            }
            else
            {
                // A null selection is shown as the default value text.
                return CommonResources.IDS_DEFAULT_VALUE;
            }
        }

        ///<summary>
        ///This method overrides the ToString method of Object class.
        ///</summary>
        public override string ToString()
        {
            // This goes through GetSelectedInterface, so it may save a selection or throw
            // COMException.
            return GetSelectedInterfaceStringRepresentation();
        }

        /// <summary>
        /// Read selected interface configuration from PlatformSettings.
        /// </summary>
        /// <param name="CurrentSelection">PmMeInterface instance which would be used to hold 
        /// information read from settings file.</param>
        /// <returns>
        /// <c>true</c> if success, otherwise <c>false</c>.
        /// </returns>
        public bool ReadSelectedInterface(ref PmMeInterface CurrentSelection)
        {
            object val = null;

            bool ok = false;

            // Reading stops at the first key that fails. Fields already set on CurrentSelection
            // keep their new values even though false is returned.
            ok = m_Platform.GetDevicePropertyValue(DEV_PROP_INTERFACE_NAME, out val);
            if (ok)
            {
                CurrentSelection.SetName((string)val);
            }

            if (ok)
            {
                ok = m_Platform.GetDevicePropertyValue(DEV_PROP_INTERFACE_SERIAL_NUMBER, out val);
                if (ok)
                {
                    CurrentSelection.SetSerialNumber((string)val);
                }
            }

            if (ok)
            {
                ok = m_Platform.GetDevicePropertyValue(DEV_PROP_INTERFACE_COMMENT, out val);
                if (ok)
                {
                    CurrentSelection.SetComment((string)val);
                }
            }

            return ok;

        }

        /// <summary>
        /// Write selected interface configuration from PlatformSettings
        /// </summary>
        /// <param name="CurrentSelection">PmMeInterface instance which hold information will be 
        /// write into settings file.</param>
        /// <returns>
        /// <c>true</c> if success, otherwise <c>false</c>.
        /// </returns>
        public bool WriteSelectedInterface(PmMeInterface CurrentSelection)
        {
            // The keys are written one after another. If a later one fails, the earlier ones stay
            // written, so the stored selection can be partly updated.
            object val = null;
            bool ok = false;

            val = CurrentSelection.Name;
            ok = m_Platform.SetDevicePropertyValue(DEV_PROP_INTERFACE_NAME, val);

            if (ok)
            {
                val = CurrentSelection.SerialNumber;
                ok = m_Platform.SetDevicePropertyValue(DEV_PROP_INTERFACE_SERIAL_NUMBER, val);
            }

            if (ok)
            {
                val = CurrentSelection.Comment;
                ok = m_Platform.SetDevicePropertyValue(DEV_PROP_INTERFACE_COMMENT, val);
            }

            return ok;
        }

        #endregion

        #region IPmMeInterfaceSelection Members

        /// <summary>
        /// Returns a list of all available MicroAutoBox II interfaces.
        /// </summary>
        public PmMeInterfaces AvailableInterfaces
        {
            get
            {
                return GetAvailableInterfaces();
            }
        }

        /// <summary>
        /// Returns the selected MicroAutoBox II interface.
        /// </summary>
        public PmMeInterface SelectedInterface
        {
            get
            {
                return GetSelectedInterface();
            }
        }

        #region IPmMeInterfaceSelector Members

        IPmMeInterfaces IPmMeInterfaceSelection.AvailableInterfaces
        {
            get
            {
                // A call from an MTA thread is re-entered through this same member on the STA
                // thread. Only the STA branch touches the object itself.
                if (m_STAInvoker.InvokeRequired)
                {
                    // Invokes from MTA thread.
                    STAInvoker.STACallWrapper<IPmMeInterfaces> getAvailableInterfaceCall = () => ((IPmMeInterfaceSelection)this).AvailableInterfaces;
                    return m_STAInvoker.Call(getAvailableInterfaceCall);
                }
                else
                {
                    // Invokes from STA thread.
                    using (new AutomationFlag(true))
                        return this.AvailableInterfaces;
                }
            }
        }

        IPmMeInterface IPmMeInterfaceSelection.SelectedInterface
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Invokes from MTA thread.
                    STAInvoker.STACallWrapper<IPmMeInterface> getSelectedInterfaceCall = () => ((IPmMeInterfaceSelection)this).SelectedInterface;
                    return m_STAInvoker.Call(getSelectedInterfaceCall);
                }
                else
                {
                    // Invokes from STA thread.
                    using (new AutomationFlag(true))
                        return this.SelectedInterface;
                }
            }
        }
        #endregion

        #endregion
    }
    #endregion
}
