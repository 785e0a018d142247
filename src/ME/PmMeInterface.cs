/*
 * Holds one selectable interface entry (name, serial number and comment) and exposes it to COM
 * through explicit IPmMeInterface members. Each explicit member first asks m_STAInvoker whether
 * the call must be marshalled. If so, it hands m_STAInvoker.Call a delegate that calls that same
 * member. Otherwise it runs the public member inside an AutomationFlag(true) scope. Selecting
 * checks an AppDomain setting that can refuse configuration, then makes the owning selection
 * object write this entry as the selected interface.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using torneTec.Common.Automation;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;
using _ExceptionResources = torneTec.PlatformObjects.Common.Resources.CommonResources;

namespace torneTec.PlatformObjects.ME
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch), ComDefaultInterface(typeof(IPmMeInterface))]
    public class PmMeInterface : IPmMeInterface
    {
        /// <summary>
        /// This is the owner that Select reads the platform from and writes this entry back to. It
        /// is not checked here, so a null passed to either constructor only surfaces as an
        /// exception when Select runs.
        /// </summary>
        private PmMeInterfaceSelection m_MEInterfaceSelection;

        private string m_Name;
        private string m_SerialNumber;
        private string m_Comment;

        string IPmMeInterface.SerialNumber
        {
            get
            {
                // When InvokeRequired is true, the delegate calls this same explicit getter again
                // through m_STAInvoker.Call, and that result is returned unchanged.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> func = new STAInvoker.STACallWrapper<string>(() => ((IPmMeInterface)this).SerialNumber);
                    return m_STAInvoker.Call<string>(func);
                }
                else
                {
                    string res;
                    // The using block disposes the AutomationFlag scope even if the read throws.
                    using (new AutomationFlag(true))
                    {
                        res = SerialNumber;
                    }
                    return res;
                }
            }
        }

        string IPmMeInterface.Name
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> func = new STAInvoker.STACallWrapper<string>(() => ((IPmMeInterface)this).Name);
                    return m_STAInvoker.Call<string>(func);
                }
                else
                {
                    string res;
                    using (new AutomationFlag(true))
                    {
                        res = Name;
                    }
                    return res;
                }
            }
        }

        string IPmMeInterface.Comment
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> func = new STAInvoker.STACallWrapper<string>(() => ((IPmMeInterface)this).Comment);
                    return m_STAInvoker.Call<string>(func);
                }
                else
                {
                    string res;
                    using (new AutomationFlag(true))
                    {
                        res = Comment;
                    }
                    return res;
                }
            }
        }

        void IPmMeInterface.Select()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid func = new STAInvoker.STACallWrapperVoid(((IPmMeInterface)this).Select);
                m_STAInvoker.Call(func);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    // The setting is honored only when it is a two-element array whose first item
                    // is the boolean false and whose second is a string. For example, {false,
                    // "msg"} throws InvalidOperationException("msg"). By contrast, {true, "msg"},
                    // {false, null} or a one-element array all fall through to Select.
                    object[] pConfigurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (pConfigurationAllowed != null && pConfigurationAllowed.Length == 2 && pConfigurationAllowed[0] is Boolean
                        && ((Boolean)pConfigurationAllowed[0] == false)
                        && pConfigurationAllowed[1] is string)
                    {
                        string message = (string)pConfigurationAllowed[1];
                        if (message != null)
                        {
                            throw new InvalidOperationException(message);
                        }
                    }

                    // The refusal check runs before this call, so a refused configuration never
                    // reaches the platform.
                    Select();
                }
            }
        }

        /// <summary>
        /// Each instance gets its own invoker, and every explicit interface member consults it
        /// before doing any work.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// The strings start empty rather than null, so ToString yields " (S/N: )" until the
        /// setters run.
        /// </summary>
        public PmMeInterface(PmMeInterfaceSelection MEInterfaceSelection)
        {
            m_MEInterfaceSelection = MEInterfaceSelection;
            m_Name = "";
            m_SerialNumber = "";
            m_Comment = "";
        }

        /// <summary>
        /// The arguments are stored exactly as given, so null values pass through to the
        /// properties.
        /// </summary>
        public PmMeInterface(PmMeInterfaceSelection MEInterfaceSelection, string Name, string SerialNumber, string Comment)
        {
            m_MEInterfaceSelection = MEInterfaceSelection;
            m_Name = Name;
            m_SerialNumber = SerialNumber;
            m_Comment = Comment;
        }

        public void SetName(string Name)
        {
            m_Name = Name;
        }
        
        public void SetSerialNumber(string SerialNumber)
        {
            m_SerialNumber = SerialNumber;
        }

        public void SetComment(string Comment)
        {
            m_Comment = Comment;
        }

        /// <summary>
        /// For example, "Box" and "123" give "Box (S/N: 123)", and a null argument formats as empty
        /// text.
        /// </summary>
        public static string GetStringRepresentation(string Name, string SerialNumber)
        {
            return String.Format("{0} (S/N: {1})", Name, SerialNumber);
        }

        public override string ToString()
        {
            return (GetStringRepresentation(m_Name, m_SerialNumber));
        }

        public string Name
        {
            get
            {
                return (m_Name);
            }
        }

        public string SerialNumber
        {
            get
            {
                return (m_SerialNumber);
            }
        }

        public string Comment
        {
            get
            {
                return (m_Comment);
            }
        }

        public void Select()
        {
            // The platform must exist and pass CheckDeviceStateDisconnected before the write is
            // attempted.
            DeviceExtensionBase pDevice = m_MEInterfaceSelection.GetPlatform();
            if (pDevice == null)
            {
                throw new NullReferenceException();
            }

            pDevice.CheckDeviceStateDisconnected();
            // A false return from the write becomes a COMException carrying the property-write
            // error resource text, so COM callers receive a failure instead of a silent no-op.
            bool bRes = m_MEInterfaceSelection.WriteSelectedInterface(this);
            if (bRes == false)
            {
                throw new System.Runtime.InteropServices.COMException(_ExceptionResources.IDS_EXCEPT_PROP_WRITE_ERROR);
            }
        }
    }
}
