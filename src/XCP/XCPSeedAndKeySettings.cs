/*
 * Exposes the path of a seed-and-key DLL, which is stored as the "SeedKeyDll" device property of
 * the owning XCP platform. Automation calls through the explicit interface property are
 * re-dispatched to the STA thread when needed and run inside an AutomationFlag scope. The setter
 * also consults an app-domain configuration gate before delegating to the public property. The
 * public setter checks that the device is disconnected, has the device verify the value, writes
 * the result and raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using torneTec.Common.Automation;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System.Runtime.InteropServices;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;
using torneTec.PlatformObjects.XCP.Resources;

namespace torneTec.PlatformObjects.XCP
{
	/// <summary>
	/// Class defining appearance and behavior of <see cref="IPmXCPSeedAndKeySettings"/> 
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IPmXCPSeedAndKeySettings))]
	public class XCPSeedAndKeySettings : IPmXCPSeedAndKeySettings, INotifyPropertyChanged
	{
		#region IPmXCPSeedAndKeySettings Members Overwritten by _STA
		string IPmXCPSeedAndKeySettings.SeedAndKeyDLLFullPath
		{
			get
			{
				// Off the STA thread, the delegate is bound to this same explicit accessor, so the
				// re-dispatched call re-enters here on the STA thread and takes the else branch.
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<string> mi = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmXCPSeedAndKeySettings.get_SeedAndKeyDLLFullPath");
					return m_STAInvoker.Call<string>(mi);
				}
				else
				{
					using (new AutomationFlag(true))
					{
						return SeedAndKeyDLLFullPath;
					}
				}
			}
			set
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapperVoid<string> mi = (STAInvoker.STACallWrapperVoid<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<string>), this, "torneTec.PlatformManagement.Automation.IPmXCPSeedAndKeySettings.set_SeedAndKeyDLLFullPath");
					m_STAInvoker.Call<string>(mi, value);
					return;
				}
				else
				{
					using (new AutomationFlag(true))
					{
						// The gate is read as a two-element array: a false bool blocks the set,
						// and the string at index 1 becomes the exception message. If the bool is
						// false but no string is present, the set still proceeds.
						object[] parameters = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
						if (parameters != null && parameters.Length == 2 && parameters[0] is bool && !(bool)parameters[0])
						{
							string text = parameters[1] as string;
							if (text != null)
							{
								throw new InvalidOperationException(text);
							}
						}
						SeedAndKeyDLLFullPath = value;
					}
				}
			}
		}

		#region Variables

		private STAInvoker m_STAInvoker = new STAInvoker();
		#endregion
		#endregion 
		/// <summary>
		/// Constructor for the class <see cref="XCPSeedAndKeySettings"/>.
		/// </summary>
		/// <param name="platform">The according <see cref="XcpBasePlatform"/> object.</param>
		public XCPSeedAndKeySettings(XcpBasePlatform platform)
		{
			m_XcpPlatform = platform;
		}

		#region Variables
		private XcpBasePlatform m_XcpPlatform;
		#endregion

		#region IPmXCPSeedAndKeySettings Members

		/// <summary>
		/// Attribute to guarantee that the seed&key sub node won't show up for automation.
		/// </summary>
		[Browsable(false)]
		public ConnectionState ConnectionState
		{
			get 
			{
				// Disconnected is the fallback when the platform throws, so reading this property
				// never fails.
				ConnectionState result = ConnectionState.ConnectionStateDisconnected;
				try
				{
					result = m_XcpPlatform.ConnectionState;
				}
					//ignore any exception, this shall be only a visibility mechanism!
				catch(Exception){ }
			
				return result;
			}
		}

        /// <summary>
        /// Full path of the SeedAndKey-DLL file.
        /// </summary>
        [DependencyInvokeBinding("ConnectionState", ConnectionState.ConnectionStateDisconnected)]
        [Editor(typeof(PathDialogUIEditor), typeof(UITypeEditor))]
        [LocalizableDescription("XCP_PLATFORM_SEEDKEY_PATH_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [SortOrder(-1)]
        [LocalizableDisplayName("XCP_PLATFORM_SEEDKEY_PATH_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [HelpID(50343945)]
        public string SeedAndKeyDLLFullPath
        {
            get
            {
                return (string)m_XcpPlatform.GetPropertyValueFromDeviceProperty("SeedKeyDll");
            }
            set
            {
                // The connection state is checked before anything is verified or written.
                m_XcpPlatform.CheckDeviceStateDisconnected();
                IXcpPlatformBase dev;
                object propDDVal = value;
                //get actual property val (possibly cut down to allowed length)
                object propVal = null;
                bool bVerifySucceed = true;
                try
                {
                    dev = (IXcpPlatformBase)m_XcpPlatform.Device;
                    // The device may return a replacement value in propVal, for example a path cut
                    // to an allowed length; a null propVal means the input was accepted as it is.
                    dev.VerifyPropertyValue(16777227, propDDVal, ref propVal);
                }
                catch (Exception e)
                {
                    // For automated callers a verification failure propagates. Interactively it is
                    // swallowed, and nothing is stored.
                    if (m_XcpPlatform.IsAutomated)
                        throw e;

                    bVerifySucceed = false;
                }

                if (bVerifySucceed)
                {
                    //testing dev property value not necessary because we allow empty string anyway!
                    if (null != propVal)
                    {
                        // Automated callers get an ArgumentException instead of having a
                        // substituted value applied silently. Interactive callers get the device's
                        // replacement stored in place of their input.
                        if (m_XcpPlatform.IsAutomated)
                            throw new ArgumentException();

                        propDDVal = propVal;
                    }

                    m_XcpPlatform.SetPropertyValueToDeviceProperties("SeedKeyDll", propDDVal);
                }
                // The event is raised on every path that reaches this point, including when
                // verification failed and no value was written.
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SeedAndKeyDLLFullPath"));
                }
            }
        }
		#endregion

		#region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
		#endregion
	}
}
