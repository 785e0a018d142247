/*
 * Holds the connection settings for a device register entry and links it into the platform through
 * a feature manager. IPAddress and NetClient share one field. ProcessorName is written into the
 * inherited Configuration dictionary on every set, and again in Create. Create must run before
 * PlatformObjectAccessInt is usable, and Dispose clears it again. Through IPlatformObject only
 * Create, PoActive, PoName and the name getters work; the other members and all event accessors
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformObjects.RDV.Resources;

namespace torneTec.PlatformObjects.RDV
{
  /// <summary>
  /// Provides a platform register dialog for a device.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  public abstract class RegisterInfoBase : PlatformRegisterInfo, IPlatformObject, IPlaformObjectEvents, IDisposable
  {
    private InterfaceConnectionType m_ConnectionType;
    private String m_NetClient = "";
    /// <summary>
    /// Defaults to 768 until set. PortAddress reads and writes this field directly, with no range
    /// check.
    /// </summary>
    private int m_PortAddress = 768;
    /// <summary>
    /// Default processor name. Create copies it into Configuration, so the key exists even if the
    /// ProcessorName setter never runs.
    /// </summary>
    private String m_ProcessorName = "MASTER";
    private IPlatformObjectAccessInternal m_PlatformObjectAccessInt;
    private String m_PoName = "";
    private Dictionary<string, object> m_Configuration;

    #region Protected properties

    /// <summary>
    /// Returns the category of this device register info (connection).
    /// </summary>
    public abstract PlatformType Type { get; }

    /// <summary>
    /// Null until Create gets an access object of the internal type, and null again after Dispose.
    /// </summary>
    public IPlatformObjectAccessInternal PlatformObjectAccessInt
    {
      get { return m_PlatformObjectAccessInt; }
    }
    #endregion

    #region Public properties
    /// <summary>
    /// RDV Connection Communication Type
    /// </summary>
    public override InterfaceConnectionType ConnectionType
    {
      get { return m_ConnectionType; }
      set
      {
        m_ConnectionType = value;
      }
    }

    /// <summary>
    /// RDV Connection NetClient
    /// </summary>
    public String NetClient
    {
      get { return m_NetClient; }
      set
      {
        m_NetClient = value;
      }
    }

    /// <summary>
    /// RDV Connection PortAddress
    /// </summary>
    public override int PortAddress
    {
      get { return m_PortAddress; }
      set
      {
        m_PortAddress = value;
      }
    }

    /// <summary>
    /// RDV ProcessorName
    /// </summary>
    public String ProcessorName
    {
      get { return m_ProcessorName; }
      set
      {
        m_ProcessorName = value;
        // The key is checked first because Dictionary.Add throws ArgumentException when the key
        // already exists. After the first set the entry is overwritten instead.
        if (base.Configuration.ContainsKey("ProcessorName"))
        {
          base.Configuration["ProcessorName"] = m_ProcessorName;
        }
        else
        {
          base.Configuration.Add("ProcessorName", m_ProcessorName); 
        }
      }
    }
    
    /// <summary>
    /// Set the IP Address
    /// </summary>
    public override string IPAddress 
    { 
      get 
      { 
        // IPAddress is an alias of NetClient and uses the same field, so setting either one
        // changes both.
        return this.NetClient;
      }
      set
      {
        this.NetClient = value;
      }
    }

    /// <summary>
    /// Set the Platform Type
    /// </summary>
    public override string PlatformType
    {
      get
      {
        // Gives the enum member name of the derived class's Type as text, so it changes only when
        // the subclass does.
        return this.Type.ToString();
      }
      set
      {
        // Platform type comes from Type alone, so writing it always fails with a COMException that
        // carries a resource message.
        throw new System.Runtime.InteropServices.COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE);
      }
    }
    #endregion

    #region IPlatformObject Partial Implementation---can be called only by Platform Manager tool
    /*! \brief Configures the RDV device register info.
     *	
     *	This method is called when a new minimum platform element is added to the platform.
     *	The implementation gets an instance of IPlatformObjectAccessInternal from the feature manager.
     *   
     * @param featureManager
     * The feature manager.
     * @param configuration
     * The configuration object.
     *  
     * @returns
     * true if success; otherwise false.
     */

    public virtual bool Create(object featureManager, object configuration)
    {
      m_Configuration = new Dictionary<string,object>();
      // Seeds the inherited Configuration with the current processor name, whether it is the
      // default or one set earlier.
      this.Configuration["ProcessorName"] = m_ProcessorName; 
      // featureManager must implement IFeatureManager. Otherwise fm is null and the next line
      // throws NullReferenceException instead of returning false.
      IFeatureManager fm = featureManager as IFeatureManager;
      m_PlatformObjectAccessInt = fm.GetPlatformObjectAccess() as IPlatformObjectAccessInternal;
      // The result is true only when the feature manager's access object also implements
      // IPlatformObjectAccessInternal. If it does not, the field stays null and the call returns
      // false.
      if (m_PlatformObjectAccessInt != null)
      {
        return true;
      }
      return false;
    }

    bool IPlatformObject.Create(object featureManager, object configuration)
    {
      // Forwards to the virtual Create, so an override in a derived class also runs when the
      // platform calls through the interface.
      return Create(featureManager, configuration);
    }

    bool IPlatformObject.PoActive
    {
      get
      {
        // Reports the inherited Active state. Activation cannot be changed through the interface.
        return Active;
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    string IPlatformObject.PoDisplayName
    {
      get
      {
        return "";
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    string IPlatformObject.PoExperimentName
    {
      get
      {
        return "";
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    object IPlatformObject.PoInternalInterfaces
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    string IPlatformObject.PoName
    {
      get
      {
        // Only the name is kept per object through IPlatformObject. The other Po string properties
        // are fixed and throw when written.
        return this.m_PoName;
      }
      set
      {
        m_PoName = value;
      }
    }

    object[] IPlatformObject.ProvideWizardPages(WizardPurpose purpose, int commandID)
    {
      throw new NotSupportedException();
    }

    torneTec.InterfaceDefinitions.CDNGPlatformManagement.PfmPlatformType IPlatformObject.ProvidedPlatformType
    {
      get 
      {
        throw new NotSupportedException();
      }
    }

    ErrorStates IPlatformObject.VerifyConfiguration()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Every event accessor throws, so any attempt to attach or detach a handler through
    /// IPlaformObjectEvents fails at once.
    /// </summary>
    event EventHandler<PlatformDirtyEventArgs> IPlaformObjectEvents.OnPlatformDirty
    {
      add { throw new NotSupportedException(); }
      remove { throw new NotSupportedException(); }
    }

    event EventHandler<EventArgs> IPlaformObjectEvents.OnRecreate
    {
      add { throw new NotSupportedException(); }
      remove { throw new NotSupportedException(); }
    }

    event EventHandler<EventArgs> IPlaformObjectEvents.OnUpdate
    {
      add { throw new NotSupportedException(); }
      remove { throw new NotSupportedException(); }
    }

    event EventHandler<UpdatePlatformEventArgs> IPlaformObjectEvents.OnUpdateNode
    {
      add { throw new NotSupportedException(); }
      remove { throw new NotSupportedException(); }
    }

    event EventHandler<PlatformTreeEventArgs> IPlaformObjectEvents.OnCreatePlatformTree
    {
      add { throw new NotSupportedException(); }
      remove { throw new NotSupportedException(); }
    }

    event EventHandler<PlatformTreeEventArgs> IPlaformObjectEvents.OnRemovePlatformTree
    {
      add { throw new NotSupportedException(); }
      remove { throw new NotSupportedException(); }
    }
    #endregion

    #region IDisposable Members

    void IDisposable.Dispose()
    {
      // Only drops the access reference. Afterwards PlatformObjectAccessInt returns null until
      // Create runs again.
      m_PlatformObjectAccessInt = null;
    }

    #endregion
  };
}
