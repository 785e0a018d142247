using System;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;

namespace torneTec.PlatformObjects.CAN
{
	/// <summary>
	/// This class provides information about one available supported CAN interface vendor.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true)]
	[ComDefaultInterface(typeof(PlatformManagement.Automation.IPmCANInterfaceVendor))]
	public class PmCANInterfaceVendor : torneTec.PlatformManagement.Automation.IPmCANInterfaceVendor
	{
		#region internal class members

		PmCANInterfaceSelection m_CANInterfaceSelection;

		string m_Name;
		PmCANInterfaces m_AvailableInterfaces;
		PmCANOfflineConfiguration m_OfflineConfiguration;

		#endregion		

		/// <summary>
		/// Constructor.
		/// </summary>
        /// <param name="CANInterfaceSelection">The parent CAN interface selection.</param>
		/// <param name="Name">The name of vendor.</param>
		public PmCANInterfaceVendor(PmCANInterfaceSelection CANInterfaceSelection, string Name)
		{
			m_CANInterfaceSelection = CANInterfaceSelection;
			m_Name = Name;
			m_AvailableInterfaces = new PmCANInterfaces();
			// This runs last, so the vendor passed as this already has its name and a non-null
			// interface list when the offline configuration receives it.
			m_OfflineConfiguration = new PmCANOfflineConfiguration(m_CANInterfaceSelection, this);
		}

		/// <summary>
		/// Adds an available interface at the end of the list of available interfaces.
		/// </summary>
		/// <param name="Name">The name of the new interface.</param>
		/// <param name="SerialNumber">The serial number of the interface.</param>
		/// <param name="UserIdentifierSupported">Defines if the interface supports user identifiers.</param>
		/// <param name="UserIdentifier">The user identifier of the interface.</param>
		/// <returns>The created available interface.</returns>
		public PmCANInterface AddInterface(string Name, string SerialNumber, bool UserIdentifierSupported, string UserIdentifier)
		{
			// Each interface is bound to both the parent selection and this vendor. No duplicate
			// serial-number check happens here.
			PmCANInterface interf = new PmCANInterface(m_CANInterfaceSelection, this, Name, SerialNumber, UserIdentifierSupported, UserIdentifier);
			m_AvailableInterfaces.AddInterface(interf);
			return interf;
		}
		
		/// <summary>
		/// Adds an available interface as list item before the specified index.
		/// </summary>
		/// <param name="Name">The name of the new interface.</param>
		/// <param name="SerialNumber">The serial number of the interface.</param>
		/// <param name="UserIdentifierSupported">Defines if the interface supports user identifiers.</param>
		/// <param name="UserIdentifier">The user identifier of the interface.</param>
		/// <param name="Index">The index for the new interface.</param>
		/// <returns>The created available interface.</returns>
		public PmCANInterface InsertInterface(string Name, string SerialNumber, bool UserIdentifierSupported, string UserIdentifier, int Index)
		{
			PmCANInterface interf = new PmCANInterface(m_CANInterfaceSelection, this, Name, SerialNumber, UserIdentifierSupported, UserIdentifier);
			// Index is passed straight to the list, so its range rules and out-of-range behaviour
			// are the list's own.
			m_AvailableInterfaces.InsertInterface(interf, Index);
			return interf;
		}

		/// <summary>
		/// Gets all available interfaces.
		/// </summary>
		/// <returns>All available interfaces.</returns>
		public PmCANInterfaces GetAllInterfaces()
		{
			// Returns the vendor's own list, so changes made through it change this vendor.
			return m_AvailableInterfaces;
		}

		/// <summary>
		/// Gets the desired interface.
		/// </summary>
		/// <param name="SerialNumber">Serial number of the interface.</param>
		/// <returns>The interface with the desired serial number; or null if no interface exists.</returns>
		public PmCANInterface GetInterface(string SerialNumber)
		{
			return m_AvailableInterfaces.GetInterface(SerialNumber);
		}

		/// <summary>
		/// Deletes the desired interface.
		/// </summary>
		/// <param name="SerialNumber">Serial number.</param>
		public void DeleteInterface(string SerialNumber)
		{
			m_AvailableInterfaces.DeleteInterface(SerialNumber);
		}

		/// <summary>
		/// Gets the offline configuration of the CAN interface vendor.
		/// </summary>
		/// <returns>The offline configuration.</returns>
		public PmCANOfflineConfiguration GetOfflineCongifuration()
		{
			return m_OfflineConfiguration;
		}

		/// <summary>
		/// Gets a string representation of a CAN interface vendor.
		/// </summary>
		/// <param name="Name">Name of the CAN interface vendor.</param>
		/// <returns>The string representation.</returns>
		public static string GetStringRepresentation(string Name)
		{
			// ToString routes through this static method, so a formatted name and an instance's
			// ToString always agree.
			return Name;
		}

		/// <summary>
		/// Provides a string representation of a CAN interface vendor.
		/// </summary>
		/// <returns>String representation.</returns>
		public override string ToString()
		{
			return GetStringRepresentation(m_Name);
		}

        #region IPmCANInterfaceVendor Members

        /// <summary>
        /// Gets the name of the CAN interface vendor.
        /// </summary>
        string PlatformManagement.Automation.IPmCANInterfaceVendor.Name
        {
            get
            {
                // When called off the STA thread, this delegate re-enters this same getter through
                // the invoker. On that thread InvokeRequired is false, so the call goes down the
                // direct path below instead of looping.
                STAInvoker.STACallWrapper<string> getServiceProvider =
                    delegate { return ((PlatformManagement.Automation.IPmCANInterfaceVendor)this).Name; };
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<string>(getServiceProvider);
                }
                // The automation flag is set only while the class member is read, and the using
                // block clears it again even if the read throws.
                using (new AutomationFlag(true))
                {
                    // This resolves to the public Name property, not this explicit interface
                    // member, so the getter does not call itself.
                    return this.Name;
                }
            }
        }

        /// <summary>
        /// Gets the the IPmCANOfflineConfiguration reference of the CAN interface vendor.
        /// </summary>
        torneTec.PlatformManagement.Automation.IPmCANOfflineConfiguration PlatformManagement.Automation.IPmCANInterfaceVendor.OfflineConfiguration
        {
            get
            {
                // Same marshalling pattern as Name: off the STA thread the delegate re-enters this
                // getter on that thread.
                STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.IPmCANOfflineConfiguration> getServiceProvider =
                    delegate { return ((PlatformManagement.Automation.IPmCANInterfaceVendor)this).OfflineConfiguration; };
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.IPmCANOfflineConfiguration>(getServiceProvider);
                }
                using (new AutomationFlag(true))
                {
                    return this.OfflineConfiguration;
                }
            }
        }

        /// <summary>
        /// Gets all available interfaces.
        /// </summary>
        torneTec.PlatformManagement.Automation.IPmCANInterfaces PlatformManagement.Automation.IPmCANInterfaceVendor.AvailableInterfaces
        {
            get
            {
                // Same marshalling pattern as Name. The COM caller receives the live list, not a
                // snapshot.
                STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.IPmCANInterfaces> getServiceProvider =
                    delegate { return ((PlatformManagement.Automation.IPmCANInterfaceVendor)this).AvailableInterfaces; };
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.IPmCANInterfaces>(getServiceProvider);
                }
                using (new AutomationFlag(true))
                {
                    return this.AvailableInterfaces;
                }
            }
        }

        #endregion

        /// <summary>
        /// Field initializers run before the constructor body, so the invoker already exists when
        /// any automation getter runs.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #region Information of the CAN interface vendor

        /// <summary>
		/// Gets the name of the CAN interface vendor.
		/// </summary>
		public string Name 
		{
			get { return m_Name; }
		}

        /// <summary>
        /// Gets all available interfaces.
        /// </summary>
        public PmCANInterfaces AvailableInterfaces
        {
            get { return m_AvailableInterfaces; }
        }

        /// <summary>
        /// Gets the IPmCANOfflineConfiguration reference of the CAN interface vendor.
        /// </summary>
        public PmCANOfflineConfiguration OfflineConfiguration
        {
            get { return m_OfflineConfiguration; }
        }        

		#endregion
	}
}
