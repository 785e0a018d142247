/*
 * Wraps one platform's assignment settings (mode, connection type, net client, serial number, port
 * address, board name, alias and MAC address) as properties of AssignmentControllerBase. Most read
 * and write the device's internal IDeviceAssignment interface; alias and MAC go through named
 * device properties. Every controller setter that completes reports the change to the platform as
 * dirty. The controller also checks address formats and whether the assignment settings fit
 * together, showing a message through its MessageWrapper when they do not.
 * PlatformRegisterInfoFacade exposes the same controller through IPlatformRegisterInfo, turning
 * numbers into strings and keeping its own child list and configuration dictionary.
 */
namespace torneTec.PlatformObjects.RDV
{
  using torneTec.InterfaceDefinitions.PlatformManagement;
  using torneTec.Common.MessageHandler.MessageWrapper;
  using torneTec.PlatformObjects.RDV.Resources;
  using torneTec.PlatformBase.Messages;
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  using torneTec.PlatformManagement.PlatformObjects;
  using torneTec.PlatformManagement.Automation;

  /// <summary>
  /// Represents a basic assignmentController that implements some base functionality. 
  /// Platform specific assignments should be derived from this class.
  /// </summary>
  [ComVisible(false)]
  public class AssignmentControllerBase
  {
    #region members

    /// <summary>
    /// the platform declarates this assignment
    /// </summary>
    protected DeviceExtensionBase m_platform;

    /// <summary>
    /// The m_messagewrapper for the MessageService
    /// </summary>
    protected torneTec.Common.MessageHandler.MessageWrapper.MessageWrapper m_messagewrapper;

    #endregion members

    #region reserved methods

    /// <summary>
    /// Constructor using a platform
    /// </summary>
    public AssignmentControllerBase(DeviceExtensionBase platform)
    {
      // save of platform-object
      m_platform = platform;

      // check for errors
      if (m_platform == null)
      {
        // A null platform is rejected before the message wrapper is created; the formatted
        // resource text names this class as the object that failed.
        throw new COMException(string.Format(RDVResources.IDS_CREATION_FAILED, "AssignmentControllerBase"));
      }

      // create a message wrapper object to send messages to the message service
      m_messagewrapper = new torneTec.Common.MessageHandler.MessageWrapper.MessageWrapper(
        PlatformManagementConstants.s_PlatformManagement, 2001, 
        PlatformManagementConstants.GetComponentName());

      // get assignment internal device interface
      torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
        m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
      if (devSrcEx1 != null)
      {
        torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
          devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
      }

    }

    /// <summary>
    /// Checks the given MAC address for formal correctness.
    /// </summary>
    /// <param name="macAddress">The MAC address string; may be empty or null, this method will return true then.</param>
    /// <param name="allowNullOrEmpty">Determines whether the check should fail for empty or null strings. if set to <c>true</c> null or empty string will not return an error.</param>
    /// <returns>If the given string is a valid MAC address, <c>true</c>; otherwise <c>false</c> is returned.</returns>
    public virtual bool IsValidMacAddress(string macAddress, bool allowNullOrEmpty)
    {
      // A null or empty string, or the RDVResources default placeholder that the NetClient and
      // BoardName getters also return when no interface is available, is decided only by
      // allowNullOrEmpty, before any parsing.
      if (string.IsNullOrEmpty(macAddress) || RDVResources.IDS_DEFAULT_VALUE == macAddress)
      {
        return allowNullOrEmpty;
      }

      // Only a colon separates groups, so '00-1A-2B-3C-4D-5E' is a single part and fails the count
      // check below.
      List<string> parts = new List<string>(macAddress.Split(':'));

      // Exactly six groups are required; a trailing colon yields an empty seventh part and fails
      // here.
      if (parts.Count != 6)
      {
        return false;
      }

      int tmp;
      foreach (string part in parts)
      {
        // Each group is read as hexadecimal without a '0x' prefix or sign, so '1A' gives 26 while
        // 'G1' or an empty group fails; group length is not limited, so '001A' also gives 26.
        if (!int.TryParse(part,
          System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out tmp))
        {
          return false;
        }

        // AllowHexSpecifier can yield a negative int ('FFFFFFFF' parses to -1), and '100' parses
        // to 256; both fall outside one byte and are rejected. Example: '00:1A:2B:3C:4D:5E'
        // passes, its largest group 0x5E being 94.
        if (tmp < 0 || tmp > 255)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Checks the given IP address for formal correctness.
    /// </summary>
    /// <param name="ipAddress">The IP address string; may be empty or null, this method will return true then.</param>
    /// <param name="allowNullOrEmpty">if set to <c>true</c> [allow null or empty].</param>
    /// <returns>If the given string is a valid IP address, <c>true</c>; otherwise <c>false</c> is returned.</returns>
    public virtual bool IsValidIpAddress(string ipAddress, bool allowNullOrEmpty)
    {
      // Unlike the MAC check, there is no comparison with the default placeholder, so that value
      // goes through the parsing below like any other string.
      if (string.IsNullOrEmpty(ipAddress))
      {
        return allowNullOrEmpty;
      }

      // Only dotted four-part text is accepted; a host name fails either the part count or the
      // number parse.
      string[] parts = ipAddress.Split('.');

      if (parts.Length != 4)
      {
        return false;
      }

      int tmp = 0;
      foreach (string part in parts)
      {
        // TryParse uses the default integer style and the current culture, so surrounding
        // whitespace and a leading sign are accepted: ' 10' passes, and '-1' parses and is then
        // rejected by the range test.
        if (!int.TryParse(part, out tmp))
        {
          return false;
        }

        if (tmp < 0 || tmp > 255)
        {
          return false;
        }
      }

      return true;
    }


    /// <summary>
    /// Determines if the device is disconnected
    /// </summary>
    /// <returns>If the device is offline, <c>true</c>; otherwise <c>false</c> is returned.</returns>
    public virtual bool DeviceIsDisconnect()
    {
      // With no platform the device counts as disconnected, so AssignmentEditable returns true
      // when there is nothing to query.
      bool bRc = true;
      if (m_platform != null)
      {
        try
        {
          // Only the Offline state counts as disconnected; any other connection state reports the
          // device as connected.
          if (ConnectionState.Offline == m_platform.ConnectionState)
          {
            bRc = true;
          }
          else
          {
            bRc = false;
          }

        }
        catch (Exception)
        {
          // A failure while reading the connection state reports the device as connected, which
          // keeps AssignmentEditable false.
          bRc = false;
          // and let the caller take care about other issues ...
        }
      }

      return bRc;
    }

    /// <summary>
    /// Returns a value indicating whether the current assignment is editable or not. This is is for example the case, when the connection state of the platform is in offline state.
    /// </summary>
    /// <returns></returns>
    public virtual bool AssignmentEditable()
    {
      // Editing is allowed exactly when DeviceIsDisconnect reports true, including the no-platform
      // and exception cases decided there.
      return DeviceIsDisconnect();
    }

    /// <summary>
    /// Checks, if the current assignment is editable. If not, it'll throw an COMException.
    /// </summary>
    public virtual void CheckAssignmentEditable()
    {
      if (m_platform != null)
      {
        // The platform's own check decides the outcome; without a platform this returns without
        // doing anything.
        m_platform.CheckDeviceStateDisconnected();
      }
    }

    /// <summary>
    /// Checks the assignment parameter.
    /// </summary>
    public virtual bool CheckAssignmentParameter()
    {
      long assignmentMode = 0;

      // bRc starts true and is only ever cleared, so the net-client check further down can tell
      // whether the mode check already failed.
      bool bRc = true;

      torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
        m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;

      if (devSrcEx1 != null)
      {
        torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
          devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;

        if (devSrcEx2 != null)
        {

          // All three values are read up front through the public virtual properties, which query
          // the same interface again, so a derived class that overrides them changes what is
          // checked here.
          int portAddress = PortAddress;
          string boardName = BoardName;
          int serialNumber = SerialNumber;

          // The raw mode code is switched on directly, using the same 0, 1, 2 numbering as the
          // AssignmentMode getter.
          assignmentMode = devSrcEx2.AssignmentMode;

          switch (assignmentMode)
          {
            // Automatic mode needs no address data, so nothing is checked.
            case 0: //ASSIGNMENTMODE_AUTOMATIC
              break;

            // For equal-or-any, a zero port together with an exactly empty board name is
            // incomplete: the port is replaced by 0x300 (768) through the PortAddress setter,
            // which also marks the platform dirty, a message is shown, and the check still fails.
            // The default placeholder does not count as empty here.
            case 1:
              //EQUAL_OR_ANY
              if (portAddress == 0 && boardName.Equals("") )
              {
                //The portaddress to be used instead of 0x0000
                PortAddress = 0x300;

                if (m_messagewrapper != null)
                {
                  // The context is created for this one message and disposed by the using block
                  // after Show returns.
                  using (IContext ctx = m_messagewrapper.CreateLazyContext(new IDS_INVALID_ASSIGNMENT_PARAMS_ANYEQUAL()))
                  {
                    ctx.Show();
                  }
                }

                bRc = false;
              }
              break;

            // Equal mode requires a serial number; 0, which is also the getter's value when no
            // interface is present, fails the check.
            case 2:
              //EQUAL
              if (serialNumber == 0)
              {
                if (m_messagewrapper != null)
                {
                  using (IContext ctx = m_messagewrapper.CreateLazyContext(new IDS_INVALID_ASSIGNMENT_PARAMS_SERIAL_NUMBER()))
                  {
                    ctx.Show();
                  }
                }

                bRc = false;
              }
              break;

            // Unknown mode codes are neither checked nor rejected.
            default:
              break;
          }
        }


        // Check Platform ConnectionType
        if (ConnectionType == torneTec.PlatformManagement.Automation.InterfaceConnectionType.Netclient)
        {
          // The net-client check runs whatever the mode check found, but only inside the _Device
          // branch, so without that interface the method returns true. NetClient must be exactly
          // empty to fail.
          if (NetClient.Equals(""))
          {
            // Only one message is shown per call: if the mode check already failed, this failure
            // is recorded silently.
            if (bRc)
            {
              // only popup warning on first error ...
              if (MessageWrapper != null)
              {
                // The MessageWrapper property returns the same m_messagewrapper field used above.
                using (IContext ctx = MessageWrapper.CreateLazyContext(new IDS_INVALID_ASSIGNMENT_PARAMS_NET_CLIENT()))
                {
                  ctx.Show();
                }
              }
            }

            bRc = false;
          }
        }
      }

      // Example: mode 2 with serial 0 and a net-client connection with an empty NetClient shows
      // only the serial-number message and returns false.
      return bRc;
    }

    /// <summary>
    /// Exposes the wrapper created in the constructor so callers can show messages through the same
    /// message service.
    /// </summary>
    public MessageWrapper MessageWrapper
    {
      get
      {
        return m_messagewrapper;
      }
    }

    #endregion reserved methods

    #region public methods

    /// <summary>
    /// Gets or sets the assignment mode of the platform object.
    /// </summary>
    /// <value>The assignment mode.</value>
    public virtual AssignmentMode AssignmentMode
    {
      get
      {
        // EQUAL_OR_ANY is reported whenever either interface is missing or the raw code is not 0,
        // 1 or 2.
        AssignmentMode mode = AssignmentMode.ASSIGNMENT_EQUAL_OR_ANY;

        long assignmentMode = 0;

        torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
            m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
        if (devSrcEx1 != null)
        {
          torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
            devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
          if (devSrcEx2 != null)
          {
            // The device stores the mode as a raw number: 0 automatic, 1 equal-or-any, 2 equal.
            assignmentMode = devSrcEx2.AssignmentMode;

            switch (assignmentMode)
            {
              case 0: //ASSIGNMENTMODE_AUTOMATIC
                mode = torneTec.PlatformManagement.Automation.AssignmentMode.ASSIGNMENT_AUTOMATIC;
                break;

              case 1:
                //EQUAL_OR_ANY
                mode = torneTec.PlatformManagement.Automation.AssignmentMode.ASSIGNMENT_EQUAL_OR_ANY;
                break;

              case 2:
                //EQUAL
                mode = torneTec.PlatformManagement.Automation.AssignmentMode.ASSIGNMENT_EQUAL;
                break;

              default:
                break;

            }

          }
        }

        return mode;
      }
      set
      {
        // With no platform the write is skipped without an exception; the dirty notification below
        // then does nothing because NotifyPlatformDirty also checks the platform.
        if (m_platform != null)
        {
          torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
            m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
          if (devSrcEx1 != null)
          {
            torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
              devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
            if (devSrcEx2 != null)
            {
              // The enum is written by its numeric value and read back through the getter's
              // switch, so the enum's numbers must match 0, 1 and 2 for a written value to read
              // back unchanged.
              devSrcEx2.AssignmentMode = (int)value;
            }
            else
            {
              // A missing interface throws before any dirty notification is sent.
              throw new COMException(string.Format(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceRealtimeApplication"));
            }
          }
          else
          {
            throw new COMException(string.Format(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "_Device"));
          }
        }

        // The change record uses the localized display name of the property and the current local
        // time formatted with the current culture; the platform receives a one-element name list.
        string propertyName = RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_MODE;
        string updatecomment = string.Format(Common.Resources.CommonResources.IDS_PROP_CHANGED, propertyName, DateTime.Now.ToString());
        List<string> propnames = new List<string>();
        propnames.Add(propertyName);

        // Notification follows every completed write, even when the new value equals the old one,
        // since no comparison is made.
        this.NotifyPlatformDirty(propnames, updatecomment);
      }
    }

    /// <summary>
    /// Gets or sets the net client.
    /// </summary>
    /// <value>The IP or host name of the NetClient.</value>
    public virtual string NetClient
    {
      get
      {
        // The RDV default placeholder is returned when either interface is missing; an empty
        // string from the device is passed through unchanged, and that is what
        // CheckAssignmentParameter tests for.
        string netclient = RDVResources.IDS_DEFAULT_VALUE;

        torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
            m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
        if (devSrcEx1 != null)
        {
          torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
            devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
          if (devSrcEx2 != null)
          {
            netclient = devSrcEx2.NetClient;
          }
        }

        return netclient;

      }
      set
      {
        if (m_platform != null)
        {
          torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
                m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
          if (devSrcEx1 != null)
          {
            torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
              devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
            if (devSrcEx2 != null)
            {
              // The value is stored as given; IsValidIpAddress is not applied here.
              devSrcEx2.NetClient = value;
            }
            else
            {
              throw new COMException(string.Format(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceRealtimeApplication"));
            }
          }
          else
          {
            throw new COMException(string.Format(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "_Device"));
          }

        }

        string propertyName = RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_NETCLIENT;
        string updatecomment = string.Format(Common.Resources.CommonResources.IDS_PROP_CHANGED, propertyName, DateTime.Now.ToString());
        List<string> propnames = new List<string>();
        propnames.Add(propertyName);

        // Same notification pattern as AssignmentMode, under the net-client display name.
        this.NotifyPlatformDirty(propnames, updatecomment);
      }
    }

    /// <summary>
    /// Gets or sets the type of the connection.
    /// </summary>
    /// <value> Returns or sets the connection type.</value>
    public virtual torneTec.PlatformManagement.Automation.InterfaceConnectionType ConnectionType
    {
      get
      {
        // Local is the fallback when the interfaces are missing or the raw code is neither 0 nor
        // 1.
        torneTec.PlatformManagement.Automation.InterfaceConnectionType con = torneTec.PlatformManagement.Automation.InterfaceConnectionType.Local;

        long connection = 0;

        torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
            m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
        if (devSrcEx1 != null)
        {
          torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
              devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
          if (devSrcEx2 != null)
          {
            // Raw connection codes: 0 local, 1 net client.
            connection = devSrcEx2.InterfaceConnection;

            switch (connection)
            {
              case 0: //InterfaceConnectionLocal
                con = torneTec.PlatformManagement.Automation.InterfaceConnectionType.Local;
                break;

              case 1:
                //InterfaceConnectionNetClient
                con = torneTec.PlatformManagement.Automation.InterfaceConnectionType.Netclient;
                break;

              default:
                break;
            }
          }
        }

        return con;

      }
      set
      {
        if (m_platform != null)
        {
          torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
            m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
          if (devSrcEx1 != null)
          {
            torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
              devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
            if (devSrcEx2 != null)
            {
              // Written as the enum's number, so the enum must use the same 0 and 1 numbering for
              // the value to read back.
              devSrcEx2.InterfaceConnection = (int)value;
            }
            else
            {
              throw new COMException(string.Format(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceRealtimeApplication"));
            }
          }
          else
          {
            throw new COMException(string.Format(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "_Device"));
          }
        }

        string propertyName = RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_CONNECTIONTYPE;
        string updatecomment = string.Format(Common.Resources.CommonResources.IDS_PROP_CHANGED, propertyName, DateTime.Now.ToString());
        List<string> propnames = new List<string>();
        propnames.Add(propertyName);

        this.NotifyPlatformDirty(propnames, updatecomment);
      }
    }

    /// <summary>
    /// MABX serial number.
    /// </summary>
    /// <value>Value of the MABX serial number.</value>
    public virtual int SerialNumber
    {
      get
      {
        // 0 is returned without an interface; CheckAssignmentParameter and the facade both treat 0
        // as no serial number.
        int result = 0;

        torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
            m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
        if (devSrcEx1 != null)
        {
          torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
              devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
          if (devSrcEx2 != null)
          {
            result = devSrcEx2.SerialNumber;
          }
        }

        return result;

      }
      set
      {
        if (m_platform != null)
        {
          torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
            m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
          if (devSrcEx1 != null)
          {
            torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
              devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
            if (devSrcEx2 != null)
            {
              // Any int is accepted, including 0 and negatives; the facade's string setter passes
              // only text that parses as an int.
              devSrcEx2.SerialNumber = value;
            }
            else
            {
              throw new COMException(string.Format(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceRealtimeApplication"));
            }
          }
          else
          {
            throw new COMException(string.Format(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "_Device"));
          }
        }

        string propertyName = RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_SERIALNUMBER;
        string updatecomment = string.Format(Common.Resources.CommonResources.IDS_PROP_CHANGED, propertyName, DateTime.Now.ToString());
        List<string> propnames = new List<string>();
        propnames.Add(propertyName);

        this.NotifyPlatformDirty(propnames, updatecomment);
      }
    }

    /// <summary>
    /// Gets or sets the port address.
    /// </summary>
    /// <value>The port address.</value>
    public virtual int PortAddress
    {
      get
      {
        // 0 without an interface; in equal-or-any mode a zero port with an empty board name is
        // replaced by 0x300 in CheckAssignmentParameter.
        int result = 0;

        torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
            m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
        if (devSrcEx1 != null)
        {
          torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
            devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
          if (devSrcEx2 != null)
          {
            result = devSrcEx2.PortAddress;
          }
        }

        return result;
      }
      set
      {
        if (m_platform != null)
        {
          torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
            m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
          if (devSrcEx1 != null)
          {
            torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
              devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
            if (devSrcEx2 != null)
            {
              devSrcEx2.PortAddress = value;
            }
            else
            {
              throw new COMException(string.Format(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceRealtimeApplication"));
            }
          }
          else
          {
            throw new COMException(string.Format(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "_Device"));
          }
        }

        string propertyName = RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_PORTADDRESS;
        string updatecomment = string.Format(Common.Resources.CommonResources.IDS_PROP_CHANGED, propertyName, DateTime.Now.ToString());
        List<string> propnames = new List<string>();
        propnames.Add(propertyName);

        this.NotifyPlatformDirty(propnames, updatecomment);
      }
    }

    /// <summary>
    /// Gets or sets the name of the board.
    /// </summary>
    /// <value> Returns or sets the board name.</value>
    public virtual string BoardName
    {
      get
      {
        // RDV default placeholder without an interface; CheckAssignmentParameter treats only an
        // exactly empty name as missing, not this placeholder.
        string results = RDVResources.IDS_DEFAULT_VALUE;

        torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
        m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
        if (devSrcEx1 != null)
        {
          torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
            devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
          if (devSrcEx2 != null)
          {
            results = devSrcEx2.BoardName;
          }
        }

        return results;
      }
      set
      {
        if (m_platform != null)
        {
          torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device devSrcEx1 =
                m_platform.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib._Device;
          if (devSrcEx1 != null)
          {
            torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment devSrcEx2 =
              devSrcEx1 as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceAssignment;
            if (devSrcEx2 != null)
            {
              devSrcEx2.BoardName = value;
            }
            else
            {
              throw new COMException(string.Format(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceRealtimeApplication"));
            }
          }
          else
          {
            throw new COMException(string.Format(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "_Device"));
          }
        }

        string propertyName = RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_BOARDNAME;
        string updatecomment = string.Format(Common.Resources.CommonResources.IDS_PROP_CHANGED, propertyName, DateTime.Now.ToString());
        List<string> propnames = new List<string>();
        propnames.Add(propertyName);

        this.NotifyPlatformDirty(propnames, updatecomment);
      }
    }
    
    /// <summary>
    /// Gets or sets the alias name.
    /// </summary>
    /// <value>Returns or sets the alias name.</value>
    public virtual string AliasName
    {
      get
      {
        object aliasName;
        string value = torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_DEFAULT_VALUE;
        // Unlike the interface-backed properties, the alias lives in the platform's named device
        // property 'AssignmentAliasName'; the key must match the one the setter uses.
        if (m_platform.IsDeviceProperty("AssignmentAliasName"))
        {
          this.m_platform.GetDevicePropertyValue("AssignmentAliasName", out aliasName);
          if (aliasName != null)
          {
            // Only a value whose exact runtime type is string is used; any other stored type
            // leaves the Common default placeholder, which comes from a different resource class
            // than the RDV default used by NetClient and BoardName.
            if (typeof(string) == aliasName.GetType())
            {
              value = (string)aliasName;
            }
          }
        }
        return value;
      }
      set
      {
        if (this.m_platform != null)
        {
          object objValue = value;
          // A false result from SetDevicePropertyValue becomes a COMException, and no dirty
          // notification is sent.
          bool bRc = this.m_platform.SetDevicePropertyValue("AssignmentAliasName", objValue);
          if (!bRc)
          {
            throw new COMException(torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_PROPERTY_NOT_AVAILABLE);
          }
        }

        string propertyName = RDVResources.IDS_DISPLAY_NAME_ALIAS_NAME;
        string updatecomment = string.Format(Common.Resources.CommonResources.IDS_PROP_CHANGED, propertyName, DateTime.Now.ToString());
        List<string> propnames = new List<string>();
        propnames.Add(propertyName);

        this.NotifyPlatformDirty(propnames, updatecomment);
      }
    }

    /// <summary>
    /// Gets or sets the MAC address.
    /// </summary>
    /// <value>Returns or sets the MAC address.</value>
    public virtual string MACAddress
    {
      get
      {
        object aliasName;
        string value = torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_DEFAULT_VALUE;
        // Same pattern as AliasName, under the key 'AssignmentMACAddress'.
        if (m_platform.IsDeviceProperty("AssignmentMACAddress"))
        {
          this.m_platform.GetDevicePropertyValue("AssignmentMACAddress", out aliasName);
          if (aliasName != null)
          {
            if (typeof(string) == aliasName.GetType())
            {
              value = (string)aliasName;
            }
          }
        }
        return value;
      }
      set
      {
        if (this.m_platform != null)
        {
          object objValue = value;
          // The text is stored without calling IsValidMacAddress; validation is left to the
          // caller.
          bool bRc = this.m_platform.SetDevicePropertyValue("AssignmentMACAddress", objValue);
          if (!bRc)
          {
            throw new COMException(torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_PROPERTY_NOT_AVAILABLE);
          }
        }

        string propertyName = RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_MACADDRESS;
        string updatecomment = string.Format(Common.Resources.CommonResources.IDS_PROP_CHANGED, propertyName, DateTime.Now.ToString());
        List<string> propnames = new List<string>();
        propnames.Add(propertyName);

        this.NotifyPlatformDirty(propnames, updatecomment);
      }
    }
    
    /// <summary>
    /// Indicates whether the specified assignment mode is supported or not.
    /// </summary>
    public virtual bool SupportsAssignmentMode(AssignmentMode mode)
    {
      bool isSupported = false;

      // All three defined modes are supported here; anything else, such as an out-of-range number
      // cast to the enum, returns false.
      switch (mode)
      {
        case AssignmentMode.ASSIGNMENT_EQUAL_OR_ANY:
          isSupported = true;
          break;
        case AssignmentMode.ASSIGNMENT_AUTOMATIC:
          isSupported = true;
          break;
        case AssignmentMode.ASSIGNMENT_EQUAL:
          isSupported = true;
          break;
        default:
          isSupported = false;
          break;
      }

      return isSupported;
    }

    /// <summary>
    /// Indicates whether the specified connection is supported or not.
    /// </summary>
    public virtual bool SupportsConnectionType(torneTec.PlatformManagement.Automation.InterfaceConnectionType type)
    {
      bool isSupported = false;

      // Local and Netclient are supported; any other value returns false.
      switch (type)
      {
        case InterfaceConnectionType.Local:
          isSupported = true;
          break;
        case InterfaceConnectionType.Netclient:
          isSupported = true;
          break;
        default:
          isSupported = false;
          break;
      }

      return isSupported;
    }

    /// <summary>
    /// Cancels the platform assignment. The base implementation always succeeds.
    /// </summary>
    public virtual bool CancelPlatformAssignment()
    {
      // No state is changed; true is returned unconditionally.
      return true;
    }

    /// <summary>
    /// Notifies the platform that properties have been changed.
    /// </summary>
    /// <param name="propertyNames">A list of property names, that have been changed.</param>
    /// <param name="desciption">The description of the change.</param>
    public void NotifyPlatformDirty(List<string> propertyNames, string desciption)
    {
      // Every controller setter reports through here, so without a platform changes are not
      // reported anywhere.
      if (m_platform != null)
      {
        m_platform.NotifyPlatformDirty(propertyNames, desciption);
      }
    }


    #endregion public methods

    /// <summary>
    /// Internal access lets the facade cast the platform to BasePlatform for names, type and
    /// properties.
    /// </summary>
    internal DeviceExtensionBase Platform
    {
      get 
      {
        return m_platform; 
      }
    }
  }

  /// <summary>
  /// Represents a simple PlatformRegisterInfo wrapper. This is needed for the 'Save' and 'Load' functionality
  /// in the asspeditor.
  /// </summary>
  public class PlatformRegisterInfoFacade : IPlatformRegisterInfo
  {
    #region member

    /// <summary>
    /// Loopback address that IPAddress treats like a local connection, reporting an empty string
    /// for it.
    /// </summary>
    private static readonly string LocalHostClient = "127.0.0.1";


    /// <summary>
    /// Every assignment property of the facade is forwarded to this controller; the facade keeps no
    /// copies.
    /// </summary>
    private readonly AssignmentControllerBase controller;
    /// <summary>
    /// Children list, created on first use by the SubItems property and never passed to the
    /// controller.
    /// </summary>
    private List<IPlatformRegisterInfo> subItems;
    /// <summary>
    /// Created on first use by the Configuration getter; holds the processor name read in the
    /// constructor.
    /// </summary>
    private System.Collections.Generic.IDictionary<string, object> configuration;

    #endregion member

    public PlatformRegisterInfoFacade(AssignmentControllerBase controller)
    {
      if (controller == null)
      {
        // Rejected up front because every property below dereferences the controller.
        throw new ArgumentNullException("controller");
      }

      this.controller = controller;

      object processorName;
      // The platform must be a BasePlatform or this cast throws InvalidCastException; the CHANNEL
      // property value is stored under the key ProcessorName.
      bool bRc = ((torneTec.PlatformManagement.PlatformObjects.BasePlatform)controller.Platform).GetProperty(PlatformProperty.CHANNEL,
        out processorName);
      // When the property cannot be read, the key is left out of Configuration rather than set to
      // null.
      if (bRc)
      {
        this.Configuration["ProcessorName"] = processorName;
      }
    }

    /// <summary>
    /// Always active; values assigned to Active are discarded.
    /// </summary>
    public bool Active 
    {
      get
      {
        return true; 
      }
      set
      {
      }
    }

    // functionality, vital for registration
    public void AddChild(IPlatformRegisterInfo child)
    {
      // Duplicates are not checked, so the same child can be added twice, and RemoveChild then
      // removes only the first occurrence.
      SubItems.Add(child);
    }

    public virtual string AliasName 
    {
      get
      {
        return this.controller.AliasName;
      }
      set
      {
        this.controller.AliasName = value;
      }
    }
    public virtual string BoardName 
    {
      get
      {
        return this.controller.BoardName;
      }
      set
      {
        this.controller.BoardName = value;
      }
    }
    public System.Collections.Generic.IEnumerable<IPlatformRegisterInfo> Children 
    {
      get 
      {
        // Returns the list object itself, so callers enumerating it later see the results of
        // AddChild and RemoveChild.
        return this.SubItems;
      }
    }
    public System.Collections.Generic.IDictionary<string, object> Configuration
    {
      get
      {
        // A null assigned through the setter is replaced by a fresh empty dictionary on the next
        // read, dropping the processor name.
        if (this.configuration == null)
        {
          this.configuration = new System.Collections.Generic.Dictionary<string, object>();
        }

        return this.configuration;
      }
      set
      {
        this.configuration = value;
      }
    }

    public virtual string DisplayName 
    {
      get
      {
        return ((torneTec.PlatformManagement.PlatformObjects.BasePlatform)this.controller.Platform).PoDisplayName;
      }
      // The setter discards the value; the display name always comes from the platform.
      set
      {
      }
    }

    public virtual string IPAddress 
    {
      get
      {
        if (controller.ConnectionType == InterfaceConnectionType.Local || controller.NetClient == PlatformRegisterInfoFacade.LocalHostClient)
        {
          return string.Empty;
        }

        return controller.NetClient;
      }

      set
      {
        // Only NetClient is written; ConnectionType is left as it was, so the getter still returns
        // an empty string while the connection is Local.
        controller.NetClient = value;
      }
    }

    //functionality, vital for registration
    public string Name 
    {
      get
      {
        return ((torneTec.PlatformManagement.PlatformObjects.BasePlatform)this.controller.Platform).PoName;
      }
      // The setter discards the value; the name always comes from the platform.
      set
      {
      }
    }
    public string PlatformType 
    {
      get
      {
        // The platform type enum is rendered with ToString, giving its member name.
        return ((torneTec.PlatformManagement.PlatformObjects.BasePlatform)this.controller.Platform).ProvidedPlatformType.ToString();
      }
      set
      {
      }
    }

    public int RemoveAllChildren()
    {
      // The count is taken before clearing so the caller learns how many children were dropped; it
      // is 0 when the list was empty or never created.
      int removed = this.SubItems.Count;
      this.SubItems.Clear();
      return removed;
    }

    // functionality, vital for registration
    public bool RemoveChild(IPlatformRegisterInfo child)
    {
      // List.Remove compares with Equals, removes only the first match and returns false when the
      // child is absent.
      return this.SubItems.Remove(child);
    }

    public virtual string SerialNumber 
    {
      get
      {
        int result = controller.SerialNumber;
        // Zero and negative serials, including the 0 returned when no interface is present, are
        // shown as an empty string.
        if (result <= 0)
        {
          return string.Empty;
        }

        return controller.SerialNumber.ToString();
      }
      set
      {
        int result = 0;
        // Text that is not a decimal int, such as the getter's empty string or '0x1F', leaves the
        // serial number unchanged and sends no dirty notification; '1234' sets 1234.
        if(int.TryParse(value, out result))
        {
          controller.SerialNumber = result;
        }
      }
    }

    public torneTec.PlatformManagement.Automation.InterfaceConnectionType ConnectionType
    {
      get
      {
        return controller.ConnectionType;
      }
      set
      {
        controller.ConnectionType = value;
      }
    }

    public virtual string MACAddress 
    {
      get
      {
        return controller.MACAddress;
      }
      set
      {
        controller.MACAddress = value;
      }
    }
    public virtual int PortAddress 
    {
      get
      {
        return controller.PortAddress;
      }
      set
      {
        controller.PortAddress = value;
      }
    }

    private List<IPlatformRegisterInfo> SubItems
    {
      get
      {
        if (this.subItems == null)
        {
          // Created lazily so that AddChild, Children, RemoveChild and RemoveAllChildren never see
          // null.
          this.subItems = new List<IPlatformRegisterInfo>();
        }

        return this.subItems;
      }
    }

    public static string GetHexString(int intVal)
    {
      // Lower-case hex with a 0x prefix and no padding: 768 gives '0x300', 255 gives '0xff', and
      // -1 gives '0xffffffff'.
      return string.Format("0x{0:x}", intVal);
    }

    public static int GetHexValue(string val, int defValue)
    {
      if (val != null)
      {
        // Lower-casing first means a '0X' prefix is removed as well; Replace strips every '0x' in
        // the text, not only a leading one, so '0X1F' becomes '1f'.
        val = val.ToLower().Replace("0x", "");
      }
      int newVal;
      // HexNumber allows surrounding whitespace but no sign; null or unparseable text returns
      // defValue. Example: '0x300' gives 768, 'ffffffff' gives -1, and 'zz' gives defValue, so
      // GetHexString output always parses back to the same int.
      if (!int.TryParse(val, System.Globalization.NumberStyles.HexNumber,
        System.Globalization.CultureInfo.InvariantCulture, out newVal))
      {
        return defValue;
      }

      return newVal;
    }
  }
}
