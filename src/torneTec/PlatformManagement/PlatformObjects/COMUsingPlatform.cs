///-------------------------------------------------------------------------------
// COMUsingPlatform.cs
//
// File description
//    Contains all classes, which are related to COMUsingPlatform implementations.
//
//-------------------------------------------------------------------------------
namespace torneTec.PlatformManagement.PlatformObjects
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using torneTec.Common.Automation;
    using torneTec.Common.BasicVarDesc;
    using torneTec.Common.DSERRORMODULEWRAPPERLib3;
    using torneTec.Common.Foundation.BasicDataStructureInterfaces.TypeFactories;
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
    using torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib;
    using torneTec.Common.MessageHandler.ComAdapter;
    using torneTec.Common.MessageHandler.MessageWrapper;
    using torneTec.Common.PlatformServices;
    using torneTec.Common.ServiceProviderInterfaces;
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer;
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
    using torneTec.Common.VariableFramework.VariableDescriptionModel;
    using torneTec.ControlDesk.Devices.Connect;
    using torneTec.ControlDesk.Devices.NavigatorItem;
    using torneTec.ControlDesk.Devices.Raster;
    using torneTec.ControlDesk.Devices.VariableDescription;
    using torneTec.ControlDeskSequenceController.Interfaces;
    using torneTec.PlatformBase.Messages;
    using torneTec.ExceptionLogger;
    using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
    using torneTec.InterfaceDefinitions.PlatformManagement;
    using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
    using NLog;
    using torneTec.PlatformManagement.Automation;
    using torneTec.PlatformManagement.Foundation.PlatformNodes;
    using torneTec.PlatformManagement.Foundation.Utils;
    using torneTec.PlatformObjects.ControlDeskPlatform;
    using torneTec.PlatformObjects.MessageStack;
    using torneTec.PlatformManagement.PlatformObjects.Properties;
    using torneTec.PlatformObjects.RasterServices;
    using torneTec.ProjectExperimentInternalLib5;

    /// <summary>
    /// Implements COM interface supporting classes of the IDeviceDataSink, IDeviceDataSink2, IDevicePropertyChangedEvents and IPlatformBase2 for a device.
    /// </summary>
    public abstract class COMUsingPlatform : ControlDeskPlatform, IDeviceDataSink, IDeviceDataSink2, IPlatformVerification, IPrepareCalibrationMeasurement, IBasePlatform, IDevicePropertyChangedEvents, INotifyPropertyChanged, IRasterServiceProvider, IVariableDescriptionNavigatorItemProvider, ISupportingVariableDescription, IConnectCapabilities
    {
        /// <summary>
        /// Class-wide NLog logger; its trace entries mark device creation and destruction,
        /// disposal, experiment close events and the start and end of Verify on the invoker's
        /// thread.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        // Variables
        private _Device device;
        /// <summary>
        /// Message module that turns message stack ids from the device into messages; HandleStack,
        /// HandleVerifyAndCheckErrorStack, StateChanged and DisplayDeviceMessage all go through it,
        /// and Dispose destroys it, releases its COM wrapper and sets it to null.
        /// </summary>
        private _IDSMessageModule2 errorModuleWrapper;

        /// <summary>
        /// Cookie returned by Advise on the IDeviceDataSink connection point in CreateDevice;
        /// DestroyDevice passes it to Unadvise on the same point, so the two must stay paired. It
        /// stays 0 when the device has no such point.
        /// </summary>
        private int cookie;
        /// <summary>
        /// Cookie for the IDeviceDataSink2 connection point, paired the same way between
        /// CreateDevice and DestroyDevice.
        /// </summary>
        private int cookie2;
        /// <summary>
        /// Cookie for the IDevicePropertyChangedEvents connection point; CreateDevice lets Advise
        /// write it directly through the out parameter.
        /// </summary>
        private int propertyChangedCookie;

        /// <summary>
        /// Experiment name; its setter copies it into the device's DeviceName, and
        /// pnProvider_PlatformRenamed compares rename ids against it.
        /// </summary>
        private string poExperimentName = string.Empty;
        /// <summary>
        /// Display name shared by PoDisplayName and PoExperimentName, which pushes it into the
        /// navigator and into the error message name property.
        /// </summary>
        private string displayName = string.Empty;

        /// <summary>
        /// Global state provider looked up in Create; while it is null, StateChanged forwards
        /// nothing and returns 0.
        /// </summary>
        private IGlobalStateProvider gsmProvider;
        private const string Assembly = "torneTec.PlatformBase";
        private const string Namespace = "torneTec.PlatformObjects.Properties.Resources";

        /// <summary>
        /// Stores the windows error code for disconnected interface.
        /// </summary>
        private const int ErrorDisconnected = unchecked((int)0x80010108);

        /// <summary>
        /// Builds the navigator trees for this platform; created in the default constructor, handed
        /// the feature manager in Create, and disposed and set to null in Dispose, after which
        /// PlatformTree returns null and RefreshPlatformTree returns false.
        /// </summary>
        private NavigatorNodesForestBuilder navNodesBuilder;
        /// <summary>
        /// Set by Dispose before the device is torn down; the invoker-thread branches of Verify and
        /// CheckError test it, so no device call starts once disposal has begun.
        /// </summary>
        private bool disposing;

        /// <summary>
        /// True only while Verify runs device.Verify on the invoker's thread; Dispose(true) submits
        /// a message and throws while it is set.
        /// </summary>
        private bool isVerifyExecuting;
        /// <summary>
        /// True only while CheckError runs device.CheckError on the invoker's thread; Dispose(true)
        /// refuses to run while it is set.
        /// </summary>
        private bool isCheckErrorExecuting;

        /// <summary>
        /// Gets or sets the COM error module wrapper.
        /// </summary>
        /// <value>
        /// The COM error module wrapper.
        /// </value>
        [Browsable(false)]
        protected _IDSMessageModule2 ErrorModuleWrapper { get => this.errorModuleWrapper; set => this.errorModuleWrapper = value; }
        /// <summary>
        /// Raster service built by the latest CreateRasterService call and exposed through
        /// RasterService.
        /// </summary>
        private IRasterService rasterService;
        /// <summary>
        /// Created on first use by the TLSMsgWrapper property and kept for later calls.
        /// </summary>
        private torneTec.PlatformManagement.Foundation.Utils.TLSMessageWrapper tlsMsgWrapper;

        /// <summary>
        /// Flag that holds 0 or 1; CheckError swaps in 1 with Interlocked.Exchange, so only one
        /// marshalled CheckError call is started at a time, and resets it to 0 in a finally block.
        /// </summary>
        private int callCountCHeckError = 0;
        /// <summary>
        /// Same single-call flag for Verify: 0 means no marshalled Verify is in progress, 1 means
        /// one is.
        /// </summary>
        private int callCountVerify = 0;
        /// <summary>
        /// Is implemented from derived classes to return an instance of guid.
        /// </summary>
        /// <example> This sample shows how to implement the method GetDeviceGuid.
        /// <code>
        /// return new Guid("{319EC636-37D4-4996-8620-5F220FECCACA}");
        /// </code>
        /// </example>
        /// <returns>Returns a guid.</returns>
        protected abstract Guid GetDeviceGuid();

        /// <summary>
        /// Uploads the flight recorder data of the specified board.
        /// </summary>
        /// <param name="strBoardName">The board name.</param>
        /// <param name="strClientIP">The client IP address.</param>
        public abstract void UploadFlightRecorderData(string strBoardName, string strClientIP);

        /// <summary>
        /// Called when several device properties have changed.
        /// </summary>
        /// <param name="propertyNames">The property names.</param>
        /// <returns>The result code.</returns>
        public abstract int OnMultipleDevicePropertiesChanged(ref string[] propertyNames);

        /// <summary>
        /// Called when a single device property has changed.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <returns>The result code.</returns>
        public abstract int OnSingleDevicePropertyChanged(string propertyName);

        /// <summary>
        /// Returns the raster service stored by the latest CreateRasterService call, or null before
        /// the first call.
        /// </summary>
        [Browsable(false)]
        public IRasterService RasterService => this.rasterService;

        /// <summary>
        /// Initializes a new instance of the <see cref="COMUsingPlatform"/> class.
        /// </summary>
        public COMUsingPlatform()
        {
            Log.Trace("Create COMUsingPlatform");

            // The message module is set up first with the platform component name and this
            // platform's submodule number, then the device is created and advised, and the
            // navigator builder is constructed last; the global state provider stays null until
            // Create looks it up.
            this.ErrorModuleWrapper = new MessageModuleImplClass();
            this.ErrorModuleWrapper.Initialize(null, PlatformManagementConstants.GetComponentName(), PlatformManagementConstants.s_PlatformManagement, (uint)this.GetSubModuleNumber());
            this.gsmProvider = null;
            this.CreateDevice();

            this.navNodesBuilder = new NavigatorNodesForestBuilder(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="COMUsingPlatform"/> class.
        /// </summary>
        /// <param name="info">An object that stores the data.</param>
        /// <param name="context">An object that describes the serialization context.</param>
        public COMUsingPlatform(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // This constructor only creates the message module: it neither calls Initialize on it
            // nor calls CreateDevice, so device stays null and PoInternalInterfaces throws until
            // something creates the device.
            Log.Trace("Create COMUsingPlatform with stream context");
            this.ErrorModuleWrapper = new MessageModuleImplClass();
        }

        /// <summary>
        /// Each read asks the object factory for a service provider; Create and Dispose each read
        /// it once, so event subscriptions and unsubscriptions go through providers obtained
        /// separately.
        /// </summary>
        protected ISpServiceProvider ServiceProvider { get => Factory.CreateObjectQualified<ISpServiceProvider>(ObjectFactoryTypeNames.ServiceProvider); }

        /// <summary>
        /// Creates the device object.
        /// </summary>
        protected virtual void CreateDevice()
        {
            // The device type comes from the GUID that the derived class returns; Activator
            // creates it, and the as-cast leaves device null when the created object does not
            // implement _Device, in which case no events are advised.
            Log.Trace("Create device");
            Type type = GetDeviceType(this.GetDeviceGuid());
            this.device = Activator.CreateInstance(type) as _Device;
            if (null != this.device)
            {
                // A device that is not a connection point container gets no sinks, and its cookies
                // stay 0.
                System.Runtime.InteropServices.ComTypes.IConnectionPointContainer ccContainter = this.device as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
                if (null != ccContainter)
                {
                    // Each of the three blocks finds the connection point by the event interface
                    // GUID, advises this object as the sink, stores the cookie, and releases the
                    // connection point wrapper.
                    Guid eventID = typeof(IDeviceDataSink).GUID;
                    System.Runtime.InteropServices.ComTypes.IConnectionPoint cp;
                    ccContainter.FindConnectionPoint(ref eventID, out cp);
                    if (null != cp)
                    {
                        int cookie;
                        cp.Advise(this, out cookie);
                        this.cookie = cookie;

                        // Releasing the connection point wrapper drops only the wrapper; the
                        // advise registration lasts on the device side until Unadvise is called
                        // with the cookie.
                        Marshal.ReleaseComObject(cp);
                    }

                    eventID = typeof(IDeviceDataSink2).GUID;
                    ccContainter.FindConnectionPoint(ref eventID, out cp);
                    if (null != cp)
                    {
                        int cookie;
                        cp.Advise(this, out cookie);
                        this.cookie2 = cookie;

                        Marshal.ReleaseComObject(cp);
                    }

                    eventID = typeof(IDevicePropertyChangedEvents).GUID;
                    ccContainter.FindConnectionPoint(ref eventID, out cp);
                    if (null != cp)
                    {
                        // Unlike the two blocks above, the cookie is written straight into the
                        // field through the out parameter.
                        cp.Advise(this, out this.propertyChangedCookie);
                        Marshal.ReleaseComObject(cp);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the class of the CLSID: the COM class where COM exists. Under Mono, creating a COM
        /// class aborts the process, so there the CLSID names a managed class of a loaded assembly.
        /// </summary>
        private static Type GetDeviceType(Guid clsid)
        {
            // Type.GetType("Mono.Runtime") resolves only when running on Mono, so a null result
            // selects the COM lookup by CLSID.
            if (Type.GetType("Mono.Runtime") == null)
            {
                // GetTypeFromCLSID gives a type whose Activator.CreateInstance creates the
                // registered COM class.
                return Type.GetTypeFromCLSID(clsid);
            }

            // Takes the first class, across all non-dynamic loaded assemblies, that has an
            // explicit GuidAttribute equal to the CLSID; if none matches the result is null, and
            // Activator.CreateInstance in CreateDevice then throws ArgumentNullException.
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(LoadableTypes)
                .FirstOrDefault(t => t.IsClass && t.IsDefined(typeof(GuidAttribute), false) && t.GUID == clsid);
        }

        /// <summary>
        /// Gets the types of the assembly that can be loaded; under Mono, types that need WPF cannot.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Type> LoadableTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                // GetTypes throws ReflectionTypeLoadException when any type in the assembly fails
                // to load.
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                // The exception's Types array holds null for each type that failed to load, so
                // filtering out nulls keeps every loadable type, and one bad type does not hide
                // the rest of the assembly.
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// Handles the COM messagestack.
        /// </summary>
        /// <param name="messageStack">The id of the messagestack.</param>
        public void HandleStack(int messageStack)
        {
            // Every device call in this class that returns a stack id is passed here, along with
            // the message module and the base MessageWrapper.
            MessageStackHandler.HandleStack(messageStack, this.ErrorModuleWrapper, this.MessageWrapper);
        }

        /// <summary>
        /// Handles the stack during verify.
        /// </summary>
        /// <param name="messageStack">The id of the messagestack.</param>
        public void HandleVerifyAndCheckErrorStack(int messageStack)
        {
            //do nothing, if messageStack is equal to 0 which means there is no message stack
            if (messageStack != 0)
            {
                //if device execute verify in C# code which verifies platform, take error handling back to IDS
                if (AutomationCallRunning)
                {
                    // During an automation call, a negative stack id becomes a thrown
                    // COMException; a positive id is only freed.
                    if (messageStack < 0)
                    {
                        COMException comException = null;
                        object[] messageAry = ErrorModuleWrapper.GetAllMessageObjects(messageStack);
                        if (messageAry != null)
                        {
                            // The message texts are joined with a space after each one; for two
                            // messages "A" and "B" the exception text is "A B ".
                            string text = string.Empty;
                            foreach (IComMessage message in messageAry)
                            {
                                text += message.GetMessageText() + " ";
                            }

                            comException = new COMException(text);
                        }

                        // With no message objects, a COMException without text is thrown so the
                        // caller still sees the failure.
                        if (comException == null) { comException = new COMException(); }
                        // The stack is freed before the throw so it is not left allocated after
                        // the exception leaves this method.
                        ErrorModuleWrapper.FreeStack(messageStack);
                        throw comException;
                    }

                    // Non-negative stack ids in automation calls are released without raising
                    // anything.
                    ErrorModuleWrapper.FreeStack(messageStack);
                }
                // if device run verify in C++ code, error would not be handled back through IDS. we handle error during verify here
                else
                {
                    // Outside automation, each message is submitted through the thread-local
                    // message wrapper, which chooses how a dialog message is shown.
                    object[] messageAry = ErrorModuleWrapper.GetAllMessageObjects(messageStack);
                    if (messageAry != null)
                    {
                        foreach (IComMessage message in messageAry)
                        {
                            TLSMsgWrapper.SubmitConsideringDialogFormat(message.RawMessage);
                        }

                        ErrorModuleWrapper.FreeStack(messageStack);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the instance of current TLSMessageWrapper.
        /// </summary>
        private TLSMessageWrapper TLSMsgWrapper
        {
            get
            {
                // Created lazily with the platform management module, this platform's submodule
                // number and the component name, then reused.
                if (tlsMsgWrapper == null)
                {
                    tlsMsgWrapper = new TLSMessageWrapper(PlatformManagementConstants.s_PlatformManagement, GetSubModuleNumber(), PlatformManagementConstants.GetComponentName());
                }
                return tlsMsgWrapper;
            }
        }

        /// <summary>
        /// Destroys the device object.
        /// </summary>
        private void DestroyDevice()
        {
            // The teardown order is: send the release command, Destroy the device, unadvise all
            // three sinks with their stored cookies, and finally release the COM object.
            object lParam1 = null;
            object lParam2 = null;
            object lParam3 = null;
            object lParam4 = null;
            // DevCmdRelease is sent with four null parameters before Destroy;
            // HandleRessources(false) sends the same command.
            this.device.ExecuteCommand((int)DeviceCommandId.DevCmdRelease, ref lParam1, ref lParam2, ref lParam3, ref lParam4);

            Log.Trace("Destroy device");
            this.device.Destroy();

            // The pattern match gives a null container for devices without connection points, in
            // which case the unadvise steps are skipped.
            if (this.device is System.Runtime.InteropServices.ComTypes.IConnectionPointContainer ccContainter)
            {
                Guid eventID = typeof(IDeviceDataSink).GUID;
                System.Runtime.InteropServices.ComTypes.IConnectionPoint cp;
                ccContainter.FindConnectionPoint(ref eventID, out cp);
                if (null != cp)
                {
                    // Unadvise must get the cookie that Advise returned for this same connection
                    // point in CreateDevice.
                    cp.Unadvise(this.cookie);
                    Marshal.ReleaseComObject(cp);
                    cp = null;
                }

                eventID = typeof(IDeviceDataSink2).GUID;
                ccContainter.FindConnectionPoint(ref eventID, out cp);
                if (null != cp)
                {
                    cp.Unadvise(this.cookie2);
                    Marshal.ReleaseComObject(cp);
                    cp = null;
                }

                eventID = typeof(IDevicePropertyChangedEvents).GUID;
                ccContainter.FindConnectionPoint(ref eventID, out cp);
                if (null != cp)
                {
                    cp.Unadvise(this.propertyChangedCookie);
                    Marshal.ReleaseComObject(cp);
                    cp = null;
                }
                ccContainter = null;
            }

            // FinalReleaseComObject drops every reference the runtime wrapper holds; the field is
            // cleared only for COM objects, so a managed device created on Mono stays referenced
            // and PoInternalInterfaces keeps returning it.
            if (Marshal.IsComObject(this.device))
            {
                Log.Trace("Final release com object");
                Marshal.FinalReleaseComObject(this.device);
                this.device = null;
            }
        }

        /// <summary>
        /// See base interface.
        /// </summary>
        /// <param name="disposing">True if called from Dispose method.</param>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose returns at once, so DestroyDevice and the module teardown run at
            // most once.
            if (this.Disposed)
            {
                return;
            }

            if (disposing)
            {
                // Disposal is refused while Verify or CheckError is running on the device: a
                // message is submitted and an exception thrown, leaving every resource in place.
                if (this.isVerifyExecuting)
                {
                    this.MessageWrapper.SubmitAndForget(new IDS_CALL_DURING_VERIFY());
                    throw new Exception("Dispose is called during verify.");
                }

                if (this.isCheckErrorExecuting)
                {
                    this.MessageWrapper.SubmitAndForget(new IDS_CALL_DURING_CHECK_ERROR());
                    throw new Exception("Dispose is called during check error.");
                }

                Log.Trace("Dispose the following platform: {0}.", displayName);
                // Set before the lock is taken, so invoker-thread Verify and CheckError calls that
                // arrive from now on skip their device calls.
                this.disposing = true;

                // Teardown runs under the base SyncRoot lock, so it completes as one unit for
                // other code that holds the same lock.
                lock (SyncRoot)
                {
                    // The device is null here if it was never created, or after a COM device has
                    // already been destroyed.
                    if (null != this.device)
                    {
                        this.DestroyDevice();
                    }

                    // The module is destroyed first, then its COM wrapper is released, and the
                    // property is cleared.
                    if (this.ErrorModuleWrapper != null)
                    {
                        this.ErrorModuleWrapper.Destroy();
                        if (Marshal.IsComObject(this.ErrorModuleWrapper))
                        {
                            Marshal.ReleaseComObject(this.ErrorModuleWrapper);
                        }

                        this.ErrorModuleWrapper = null;
                    }

                    if (navNodesBuilder != null)
                    {
                        navNodesBuilder.Dispose();
                        navNodesBuilder = null;
                    }

                    // The direct cast throws InvalidCastException for a feature of another type; a
                    // null feature stays null and no unsubscription happens.
                    IProjectExperimentSupportEvents projExp = (IProjectExperimentSupportEvents)this.FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderProjectExperimentSupport);

                    if (projExp != null)
                    {
                        projExp.OnExperimentClosing -= this.ProjExpEvents_OnExperimentClosing;
                        projExp.OnExperimentClosed -= this.ProjExpEvents_OnExperimentClosed;
                    }

                    // Mirrors the PlatformRenamed subscription made in Create.
                    var services = this.ServiceProvider;
                    if (services != null)
                    {
                        var platformNameProvider = services.GetService(typeof(IPlatformNameProvider).GUID) as IPlatformNameProvider;
                        if (null != platformNameProvider)
                        {
                            ((IPlatformNameProviderEvents)platformNameProvider).PlatformRenamed -= this.pnProvider_PlatformRenamed;
                        }
                    }
                }
            }

            // The base class runs for both values of disposing; with disposing false, none of the
            // device teardown above happens here.
            base.Dispose(disposing);
            Log.Trace("Disposed");
        }

        /// <summary>
        /// Gets or sets platform object name. It is set to unique name.
        /// </summary>
        /// <returns>The object name.</returns>
        [Browsable(false)]
        public sealed override string PoName
        {
            // The name is kept in the base field m_PlatformName.
            get { return this.m_PlatformName; }
            set
            {
                // The navigator node is renamed only when the object manager already has a seeker
                // for this platform.
                IPlatformObjectManager2 manager = this.FeatureManager.GetPlatformObjectAccess() as IPlatformObjectManager2;
                if (null != manager && null != manager.GetSeeker(this))
                {
                    INavigatorNodes3 nodes = this.PoInternalInterfaces as INavigatorNodes3;
                    if (null != nodes)
                    {
                        nodes.SetPlatformName(value);
                    }
                }

                // The field is updated after the navigator, then the error message name property
                // is set and Update(0) raises OnOnUpdate.
                this.m_PlatformName = value;

                this.AddNameProperty(value);
                this.Update(0);
            }
        }

        /// <summary>
        /// Gets or sets the platform name in the experiment.
        /// </summary>
        /// <seealso cref="torneTec.InterfaceDefinitions.PlatformManagement.IPlatformObject"/>
        [Browsable(false)]
        public sealed override string PoExperimentName
        {
            get { return this.poExperimentName; }
            set
            {
                // Stored here, copied into the device's DeviceName, then the navigator and error
                // message name are refreshed.
                this.poExperimentName = value;

                // PoInternalInterfaces throws COMException when there is no device, so this setter
                // throws after DestroyDevice has cleared it.
                _Device device = this.PoInternalInterfaces as _Device;
                if (null != device)
                {
                    device.DeviceName = value;
                }

                IPlatformObjectManager2 manager = this.FeatureManager.GetPlatformObjectAccess() as IPlatformObjectManager2;
                // Here the navigator node gets the display name only when the manager has no
                // seeker for this platform.
                if (null != manager && null == manager.GetSeeker(this))
                {
                    INavigatorNodes3 nodes = this.PoInternalInterfaces as INavigatorNodes3;
                    if (null != nodes)
                    {
                        nodes.SetPlatformName(this.displayName);
                    }
                }

                // The error message name property receives the display name, not the experiment
                // name that was just set.
                this.AddNameProperty(this.displayName);
                this.Update(0);
            }
        }

        /// <summary>
        /// Gets internal interface pointer.
        /// </summary>
        [Browsable(false)]
        public sealed override object PoInternalInterfaces
        {
            get
            {
                // The getter either returns the device or throws a COMException with the
                // disconnected error code, so it never yields null.
                if (null == this.device)
                {
                    throw new COMException(Resources.Invalidobject, ErrorDisconnected);
                }

                return this.device;
            }
        }

        /// <summary>
        /// Gets or sets the display name used in the navigator.
        /// </summary>
        [Browsable(false)]
        public sealed override string PoDisplayName
        {
            get
            {
                return this.displayName;
            }
            set
            {
                // The raw value is stored and later given to the device unchanged, while the
                // navigator node gets a text computed separately below.
                this.displayName = value;

                // A device without INavigatorNodes2 skips the node text and still receives the
                // display name.
                INavigatorNodes2 nodes = this.PoInternalInterfaces as INavigatorNodes2;
                if (null != nodes)
                {
                    IExtensionInformation extInfo = this as IExtensionInformation;
                    string text = string.Empty;

                    // check if there is a possibility to distinguish between override resp. editable display name
                    if (null != extInfo
                        && extInfo.HasInformation(ExtensionInformation.DisplayName))
                    {
                        // The direct cast throws InvalidCastException if the extension information
                        // holds an object of another type.
                        IPropertiesInheritanceInternal propInheritance = (IPropertiesInheritanceInternal)extInfo.GetInformation(ExtensionInformation.DisplayName);
                        if (propInheritance.InheritanceEnabled)
                        {
                            // if we get a valid property inheritance, then the display name is not changeable by the user
                            text = DisplayNameBuilder.GetDefaultDisplayName(this);
                        }
                        else
                        {
                            // The display name is editable. Compare to display name set by the user
                            text = DisplayNameBuilder.GetExperimentDisplayName(this, this.FeatureManager);
                        }
                    }
                    else
                    {
                        // To keep compability, we can just accept the display name set by the user
                        text = DisplayNameBuilder.GetExperimentDisplayName(this, this.FeatureManager);
                    }

                    // The computed text is written to attribute 0 of the "Device" node;
                    // Deserialize writes the same attribute.
                    nodes.SetNodeAttribute("Device", 0, text);
                }

                // The device receives the value as given, whichever text the navigator node got.
                _Device dev = this.PoInternalInterfaces as _Device;
                if (null != dev)
                {
                    dev.DisplayName = value;
                }

                // Update(0) raises OnOnUpdate so listeners pick up the new name.
                this.Update(0);
            }
        }

        /// <summary>
        /// Verifies platform configuration.
        /// </summary>
        /// <returns>ErrorStates.</returns>
        public sealed override ErrorStates VerifyConfiguration()
        {
            // The base state is kept unless the device check below overrides it with
            // DeviceObjectNotCreated.
            ErrorStates cfgstate = base.VerifyConfiguration();

            // Pm internal Device COM object available?
            if (null == this.PoInternalInterfaces)
            {
                cfgstate = ErrorStates.DeviceObjectNotCreated;
            }
            return cfgstate;
        }

        /// <summary>
        /// See base interface.
        /// </summary>
        /// <param name="purpose">The purpose.</param>
        /// <param name="commandID">The command identifier.</param>
        /// <returns>pages</returns>
        public override object[] ProvideWizardPages(WizardPurpose purpose, int commandID)
        {
            // Only the Configuration purpose gets a page, namely this platform itself; every other
            // purpose returns null.
            object[] pages = null;

            if (WizardPurpose.Configuration == purpose)
            {
                pages = new object[1];
                pages[0] = this;
            }

            return pages;
        }

        /// <summary>
        /// Creates the specified feature manager.
        /// </summary>
        /// <param name="featureManager">The feature manager.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>
        /// True if succeeded.
        /// </returns>
        public override bool Create(object featureManager, object configuration)
        {
            // create the impl. within the base class
            bool success = base.Create(featureManager, configuration);

            // try to get gsm provider - we dont mind if we're not able to get it
            object feature = this.FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderGlobaleStateManager);
            // The as-cast leaves the provider null when the feature is missing or of another type,
            // which StateChanged treats as nothing to notify.
            this.gsmProvider = feature as IGlobalStateProvider;

            // The builder is null only after Dispose.
            if (this.navNodesBuilder != null)
            {
                this.navNodesBuilder.Create(this.FeatureManager);
            }

            // A C++ COM-Object does not know about the IUnkown of a C# Platform class. We need to call Create(), PreInit() and Initialize().
            int hr = this.device.Create();
            // Create, PreInit and Initialize run in that order, each stack passed to HandleStack
            // before the next step.
            this.HandleStack(hr);

            // The feature manager is handed to the device after its Create and before PreInit.
            this.device.FeatureManager = this.FeatureManager;

            hr = this.device.PreInit();
            this.HandleStack(hr);

            hr = this.device.Initialize();
            this.HandleStack(hr);

            // Experiment close events are subscribed here and unsubscribed in Dispose; the direct
            // cast throws for a feature of another type.
            IProjectExperimentSupportEvents projExp = (IProjectExperimentSupportEvents)this.FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderProjectExperimentSupport);

            if (projExp != null)
            {
                projExp.OnExperimentClosing += this.ProjExpEvents_OnExperimentClosing;
                projExp.OnExperimentClosed += this.ProjExpEvents_OnExperimentClosed;
            }

            // The rename handler is unsubscribed again in Dispose.
            var services = this.ServiceProvider;
            if (services != null)
            {
                var platformNameProvider = services.GetService(typeof(IPlatformNameProvider).GUID) as IPlatformNameProvider;
                if (null != platformNameProvider)
                {
                    ((IPlatformNameProviderEvents)platformNameProvider).PlatformRenamed += this.pnProvider_PlatformRenamed;
                }
            }

            // Returns only the base Create result; device return codes reach the caller through
            // HandleStack instead.
            return success;
        }

        /// <summary>
        /// Called when [platform renamed].
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="oldDisplayName">The old display name.</param>
        /// <param name="newDisplayName">The new display name.</param>
        private void pnProvider_PlatformRenamed(string id, string oldDisplayName, string newDisplayName)
        {
            // A rename applies only when its id equals this platform's experiment name, compared
            // ordinally and case-sensitively.
            if (string.Equals(id, PoExperimentName))
            {
                IDeviceProperties2 devProps = this.PoInternalInterfaces as IDeviceProperties2;
                if (null != devProps)
                {
                    devProps.SetProperty("DisplayName", newDisplayName);
                    // The change is reported as ExperimentName so bound views refresh that
                    // property.
                    this.OnUpdatePlatformProperty("ExperimentName");
                }
            }
        }

        /// <summary>
        /// Called when an experiment was removed from file system.
        /// Method will inform platform.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ProjectExperimentEventArgs"/> instance containing the event data.</param>
        private void ProjExpEvents_OnExperimentClosed(object sender, ProjectExperimentEventArgs e)
        {
            // PoInternalInterfaces throws instead of returning null, so this check passes whenever
            // a device exists.
            if (!this.Disposed && this.PoInternalInterfaces != null)
            {
                Log.Trace("Experiment closed");
                _Device device = this.PoInternalInterfaces as _Device;
                // The same boxed object is passed for all four by-reference parameters.
                object vaParam = new object();
                if (null != device)
                {
                    device.ExecuteCommand((int)DeviceCommandId.DevCmdExperimentClosed, ref vaParam, ref vaParam, ref vaParam, ref vaParam);
                }
            }
        }

        /// <summary>
        /// Called when an experiment will be removed from file system.
        /// Method will inform platform about this.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ProjectExperimentEventArgs"/> instance containing the event data.</param>
        private void ProjExpEvents_OnExperimentClosing(object sender, ProjectExperimentEventArgs e)
        {
            // Same guard as the closed handler; the device is told about the closing before the
            // experiment goes away.
            if (!this.Disposed && this.PoInternalInterfaces != null)
            {
                Log.Trace("Experiment closing");
                _Device device = this.PoInternalInterfaces as _Device;
                object vaParam = new object();
                if (null != device)
                {
                    device.ExecuteCommand((int)DeviceCommandId.DevCmdExperimentClosing, ref vaParam, ref vaParam, ref vaParam, ref vaParam);
                }
            }
        }

        /// <summary>
        /// Add the property to the property list.
        /// </summary>
        /// <param name="propertyType">Property to add.</param>
        /// <param name="property">Property value.</param>
        /// <returns>Returns true if property is successfully added.</returns>
        public sealed override bool AddProperty(PlatformProperty propertyType, object property)
        {
            // hr stays 0 unless the device call sets it, and a nonzero code makes the method
            // return false.
            int hr = 0;

            try
            {
                IDeviceProperties2 devprop = this.PoInternalInterfaces as IDeviceProperties2;
                if (null == devprop)
                {
                    return false;
                }

                // Each enum value maps to a fixed property name on the device; a value without a
                // mapping returns false without touching the device.
                switch (propertyType)
                {
                    case PlatformProperty.DeviceType:
                        hr = devprop.AddProperty("DeviceType", property);
                        break;

                    case PlatformProperty.VariableDescription:
                        hr = devprop.AddProperty("VariableDescription", property);
                        break;

                    case PlatformProperty.QuickStartEnabled:
                        hr = devprop.AddProperty("QuickStartEnabled", property);
                        break;

                    case PlatformProperty.DeviceConnection:
                        hr = devprop.AddProperty("DeviceConnection", property);
                        break;

                    case PlatformProperty.EnableRefreshInterfaceConnection:
                        hr = devprop.AddProperty("EnableRefreshInterfaceConnection", property);
                        break;

                    case PlatformProperty.DeviceApplicationConcept:
                        hr = devprop.AddProperty("DeviceApplicationConcept", property);
                        break;

                    case PlatformProperty.AssignHardwareType:
                        hr = devprop.AddProperty("AssignHardwareType", property);
                        break;

                    case PlatformProperty.DeviceUniqueName:
                        hr = devprop.AddProperty("DeviceUniqueName", property);
                        break;

                    case PlatformProperty.DeviceDefaultRegName:
                        hr = devprop.AddProperty("DeviceDefaultRegName", property);
                        break;

                    case PlatformProperty.IsMPSystemDevice:
                        hr = devprop.AddProperty("IsMPSystemDevice", property);
                        break;

                    case PlatformProperty.NetworkClient:
                        hr = devprop.AddProperty("NetworkClient", property);
                        break;

                    case PlatformProperty.PortAddress:
                        hr = devprop.AddProperty("PortAddress", property);
                        break;

                    case PlatformProperty.DeviceMemoryPage:
                        // The memory page names contain a literal %d, and the string is passed to
                        // the device unchanged.
                        hr = devprop.AddProperty("DeviceMemoryPage_%d", property);
                        break;

                    case PlatformProperty.DeviceMemoryPageNames:
                        hr = devprop.AddProperty("DeviceMemoryPageNames_%d", property);
                        break;

                    case PlatformProperty.DeviceMemoryPageCMD:
                        hr = devprop.AddProperty("DeviceMemoryPageCMD_%d", property);
                        break;

                    case PlatformProperty.DeviceMemoryPageDescripton:
                        hr = devprop.AddProperty("DeviceMemoryPageDescripton_%d", property);
                        break;

                    case PlatformProperty.IsDeviceInExperiment:
                        hr = devprop.AddProperty("IsDeviceInExperiment", property);
                        break;

                    case PlatformProperty.ProcessorName:
                        hr = devprop.AddProperty("ProcessorName", property);
                        break;

                    case PlatformProperty.EnableTopologyCheck:
                        hr = devprop.AddProperty("EnableTopologyCheck", property);
                        break;

                    case PlatformProperty.DisplayName:
                        hr = devprop.AddProperty("DisplayName", property);
                        break;

                    // Enum values not listed above, such as DeviceStatusMask or BoardName, cannot
                    // be added here and give false.
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including the COMException thrown when there is no device, is
                // logged under the class name and turned into false.
                UnexpectedExceptionLogFactory.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType?.Name).Error(ex);
                return false;
            }

            // Success is defined as a return code of exactly 0.
            return hr == 0;
        }

        /// <summary>
        /// Get the property from the property list.
        /// </summary>
        /// <param name="propertyType">Property to get.</param>
        /// <param name="property">Property value.</param>
        /// <returns>Returns true if property is successfully retrieved.</returns>
        public sealed override bool GetProperty(PlatformProperty propertyType, out object property)
        {
            // property starts as null, so it is null on every path that returns false before a
            // read.
            int hr = 0;
            property = null;

            try
            {
                IDeviceProperties2 devprop = this.PoInternalInterfaces as IDeviceProperties2;
                if (null == devprop)
                {
                    return false;
                }

                // Most cases first ask IsProperty and read only when it is nonzero; the
                // assignment-backed cases read IDeviceAssignment instead.
                switch (propertyType)
                {
                    case PlatformProperty.DeviceType:
                        // A missing property gives false with property null, which lets callers
                        // tell it apart from a read that failed.
                        if (0 != devprop.IsProperty("DeviceType"))
                        {
                            hr = devprop.GetProperty("DeviceType", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.VariableDescription:
                        if (0 != devprop.IsProperty("VariableDescription"))
                        {
                            hr = devprop.GetProperty("VariableDescription", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    // DeviceFlags is reduced to one bool: true when the Prepared bit is set, false
                    // when it is clear; the other flag bits are ignored.
                    case PlatformProperty.DeviceStatusMask:
                        if (0 != devprop.IsProperty("DeviceFlags"))
                        {
                            hr = devprop.GetProperty("DeviceFlags", out property);
                            if (0 == hr)
                            {
                                // The cast to int assumes the device returns the flags as a boxed
                                // int.
                                bool mask = 0 != ((int)property & (int)DeviceStateMask.StateMaskPrepared);
                                property = mask;
                            }
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    // Same reduction as above, but tested against the ActivatedC bit of
                    // DeviceFlags.
                    case PlatformProperty.DeviceCalibrationStateMask:
                        if (0 != devprop.IsProperty("DeviceFlags"))
                        {
                            hr = devprop.GetProperty("DeviceFlags", out property);
                            if (0 == hr)
                            {
                                bool mask = 0 != ((int)property & (int)DeviceStateMask.StateMaskActivatedC);
                                property = mask;
                            }
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.QuickStartEnabled:
                        if (0 != devprop.IsProperty("QuickStartEnabled"))
                        {
                            hr = devprop.GetProperty("QuickStartEnabled", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    // The connection comes from IDeviceAssignment, not the property list, so hr
                    // stays 0 and the result is true whenever the interface is available.
                    case PlatformProperty.DeviceConnection:
                        IDeviceAssignment devAssign = this.PoInternalInterfaces as IDeviceAssignment;
                        if (null != devAssign)
                        {
                            property = devAssign.InterfaceConnection;
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.EnableRefreshInterfaceConnection:
                        if (0 != devprop.IsProperty("EnableRefreshInterfaceConnection"))
                        {
                            hr = devprop.GetProperty("EnableRefreshInterfaceConnection", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceApplicationConcept:
                        if (0 != devprop.IsProperty("DeviceApplicationConcept"))
                        {
                            hr = devprop.GetProperty("DeviceApplicationConcept", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.AssignHardwareType:
                        if (0 != devprop.IsProperty("AssignHardwareType"))
                        {
                            hr = devprop.GetProperty("AssignHardwareType", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    // AssignedDeviceSeriesName is read from the device property named
                    // AssignHardwareInfo.
                    case PlatformProperty.AssignedDeviceSeriesName:
                        if (0 != devprop.IsProperty("AssignHardwareInfo"))
                        {
                            hr = devprop.GetProperty("AssignHardwareInfo", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceUniqueName:
                        if (0 != devprop.IsProperty("DeviceUniqueName"))
                        {
                            hr = devprop.GetProperty("DeviceUniqueName", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceDefaultRegName:
                        if (0 != devprop.IsProperty("DeviceDefaultRegName"))
                        {
                            hr = devprop.GetProperty("DeviceDefaultRegName", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.IsMPSystemDevice:
                        if (0 != devprop.IsProperty("IsMPSystemDevice"))
                        {
                            hr = devprop.GetProperty("IsMPSystemDevice", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    // NetworkClient and HostName return the same NetClient value.
                    case PlatformProperty.NetworkClient:
                    case PlatformProperty.HostName:
                        devAssign = this.PoInternalInterfaces as IDeviceAssignment;
                        if (null != devAssign)
                        {
                            property = devAssign.NetClient;
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.PortAddress:
                        devAssign = this.PoInternalInterfaces as IDeviceAssignment;
                        if (null != devAssign)
                        {
                            property = devAssign.PortAddress;
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    // BoardName, SerialNumber and AssignmentMode are also served from
                    // IDeviceAssignment.
                    case PlatformProperty.BoardName:
                        devAssign = this.PoInternalInterfaces as IDeviceAssignment;
                        if (null != devAssign)
                        {
                            property = devAssign.BoardName;
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceMemoryPage:
                        if (0 != devprop.IsProperty("DeviceMemoryPage_%d"))
                        {
                            hr = devprop.GetProperty("DeviceMemoryPage_%d", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceMemoryPageNames:
                        if (0 != devprop.IsProperty("DeviceMemoryPageNames_%d"))
                        {
                            hr = devprop.GetProperty("DeviceMemoryPageNames_%d", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceMemoryPageCMD:
                        if (0 != devprop.IsProperty("DeviceMemoryPageCMD_%d"))
                        {
                            hr = devprop.GetProperty("DeviceMemoryPageCMD_%d", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceMemoryPageDescripton:
                        if (0 != devprop.IsProperty("DeviceMemoryPageDescripton_%d"))
                        {
                            hr = devprop.GetProperty("DeviceMemoryPageDescripton_%d", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.IsDeviceInExperiment:
                        if (0 != devprop.IsProperty("IsDeviceInExperiment"))
                        {
                            hr = devprop.GetProperty("IsDeviceInExperiment", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceDriverName:
                        if (0 != devprop.IsProperty("DeviceDriverName"))
                        {
                            hr = devprop.GetProperty("DeviceDriverName", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.SerialNumber:
                        devAssign = this.PoInternalInterfaces as IDeviceAssignment;
                        if (null != devAssign)
                        {
                            property = devAssign.SerialNumber;
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.AssignmentMode:
                        devAssign = this.PoInternalInterfaces as IDeviceAssignment;
                        if (null != devAssign)
                        {
                            property = devAssign.AssignmentMode;
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.ProcessorName:
                        if (0 != devprop.IsProperty("ProcessorName"))
                        {
                            hr = devprop.GetProperty("ProcessorName", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.EnableTopologyCheck:
                        if (0 != devprop.IsProperty("EnableTopologyCheck"))
                        {
                            hr = devprop.GetProperty("EnableTopologyCheck", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    case PlatformProperty.DisplayName:
                        if (0 != devprop.IsProperty("DisplayName"))
                        {
                            hr = devprop.GetProperty("DisplayName", out property);
                        }
                        else
                        {
                            property = null;
                            return false;
                        }

                        break;

                    // Enum values without a case return false with property null.
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                UnexpectedExceptionLogFactory.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType?.Name).Error(ex);
                return false;
            }

            // Reads that went through the property list succeed only when GetProperty returned 0.
            return hr == 0;
        }

        /// <summary>
        /// Remove the property from the property list.
        /// </summary>
        /// <param name="propertyType">Property to remove.</param>
        /// <returns>Returns true if property is successfully removed.</returns>
        public sealed override bool RemoveProperty(PlatformProperty propertyType)
        {
            // RemoveProperty does not check IsProperty first; the device's return code alone
            // decides the result.
            int hr = 0;

            try
            {
                IDeviceProperties2 devprop = this.PoInternalInterfaces as IDeviceProperties2;
                if (null == devprop)
                {
                    return false;
                }

                switch (propertyType)
                {
                    case PlatformProperty.DeviceType:
                        hr = devprop.RemoveProperty("DeviceType");
                        break;

                    case PlatformProperty.VariableDescription:
                        hr = devprop.RemoveProperty("VariableDescription");
                        break;

                    case PlatformProperty.QuickStartEnabled:
                        hr = devprop.RemoveProperty("QuickStartEnabled");
                        break;

                    case PlatformProperty.DeviceConnection:
                        hr = devprop.RemoveProperty("DeviceConnection");
                        break;

                    case PlatformProperty.EnableRefreshInterfaceConnection:
                        hr = devprop.RemoveProperty("EnableRefreshInterfaceConnection");
                        break;

                    case PlatformProperty.DeviceApplicationConcept:
                        hr = devprop.RemoveProperty("DeviceApplicationConcept");
                        break;

                    case PlatformProperty.AssignHardwareType:
                        hr = devprop.RemoveProperty("AssignHardwareType");
                        break;

                    case PlatformProperty.DeviceUniqueName:
                        hr = devprop.RemoveProperty("DeviceUniqueName");
                        break;

                    case PlatformProperty.DeviceDefaultRegName:
                        hr = devprop.RemoveProperty("DeviceDefaultRegName");
                        break;

                    case PlatformProperty.IsMPSystemDevice:
                        hr = devprop.RemoveProperty("IsMPSystemDevice");
                        break;

                    case PlatformProperty.NetworkClient:
                        hr = devprop.RemoveProperty("NetworkClient");
                        break;

                    case PlatformProperty.PortAddress:
                        hr = devprop.RemoveProperty("PortAddress");
                        break;

                    case PlatformProperty.DeviceMemoryPage:
                        hr = devprop.RemoveProperty("DeviceMemoryPage_%d");
                        break;

                    case PlatformProperty.DeviceMemoryPageNames:
                        hr = devprop.RemoveProperty("DeviceMemoryPageNames_%d");
                        break;

                    case PlatformProperty.DeviceMemoryPageCMD:
                        hr = devprop.RemoveProperty("DeviceMemoryPageCMD_%d");
                        break;

                    case PlatformProperty.DeviceMemoryPageDescripton:
                        hr = devprop.RemoveProperty("DeviceMemoryPageDescripton_%d");
                        break;

                    case PlatformProperty.IsDeviceInExperiment:
                        hr = devprop.RemoveProperty("IsDeviceInExperiment");
                        break;

                    case PlatformProperty.ProcessorName:
                        hr = devprop.RemoveProperty("ProcessorName");
                        break;

                    case PlatformProperty.EnableTopologyCheck:
                        hr = devprop.RemoveProperty("EnableTopologyCheck");
                        break;

                    // Values not listed, including DisplayName and the assignment-backed ones,
                    // return false.
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                UnexpectedExceptionLogFactory.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType?.Name).Error(ex);
                return false;
            }

            // True only when the device reported 0 for the removal.
            return hr == 0;
        }

        /// <summary>
        /// Set the specified property.
        /// </summary>
        /// <param name="propertyType">Property to set.</param>
        /// <param name="property">Property value.</param>
        /// <returns>Returns true if property is successfully set.</returns>
        public sealed override bool SetProperty(PlatformProperty propertyType, object property)
        {
            // Property-list cases set a value only when the device already has that property;
            // nothing is created here, which AddProperty does instead.
            int hr = 0;

            try
            {
                IDeviceProperties2 devprop = this.PoInternalInterfaces as IDeviceProperties2;
                if (null == devprop)
                {
                    return false;
                }

                switch (propertyType)
                {
                    case PlatformProperty.DeviceType:
                        if (0 != devprop.IsProperty("DeviceType"))
                        {
                            hr = devprop.SetProperty("DeviceType", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.VariableDescription:
                        if (0 != devprop.IsProperty("VariableDescription"))
                        {
                            hr = devprop.SetProperty("VariableDescription", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.QuickStartEnabled:
                        if (0 != devprop.IsProperty("QuickStartEnabled"))
                        {
                            hr = devprop.SetProperty("QuickStartEnabled", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceConnection:
                        if (0 != devprop.IsProperty("DeviceConnection"))
                        {
                            hr = devprop.SetProperty("DeviceConnection", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.EnableRefreshInterfaceConnection:
                        if (0 != devprop.IsProperty("EnableRefreshInterfaceConnection"))
                        {
                            hr = devprop.SetProperty("EnableRefreshInterfaceConnection", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceApplicationConcept:
                        if (0 != devprop.IsProperty("DeviceApplicationConcept"))
                        {
                            hr = devprop.SetProperty("DeviceApplicationConcept", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.AssignHardwareType:
                        if (0 != devprop.IsProperty("AssignHardwareType"))
                        {
                            hr = devprop.SetProperty("AssignHardwareType", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    // As in GetProperty, AssignedDeviceSeriesName maps to the AssignHardwareInfo
                    // device property.
                    case PlatformProperty.AssignedDeviceSeriesName:
                        if (0 != devprop.IsProperty("AssignHardwareInfo"))
                        {
                            hr = devprop.SetProperty("AssignHardwareInfo", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceUniqueName:
                        if (0 != devprop.IsProperty("DeviceUniqueName"))
                        {
                            hr = devprop.SetProperty("DeviceUniqueName", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceDefaultRegName:
                        if (0 != devprop.IsProperty("DeviceDefaultRegName"))
                        {
                            hr = devprop.SetProperty("DeviceDefaultRegName", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.IsMPSystemDevice:
                        if (0 != devprop.IsProperty("IsMPSystemDevice"))
                        {
                            hr = devprop.SetProperty("IsMPSystemDevice", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    // HostName writes the NetworkClient property, matching GetProperty, which
                    // reads both from the same value.
                    case PlatformProperty.NetworkClient:
                    case PlatformProperty.HostName:
                        if (0 != devprop.IsProperty("NetworkClient"))
                        {
                            hr = devprop.SetProperty("NetworkClient", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.PortAddress:
                        if (0 != devprop.IsProperty("PortAddress"))
                        {
                            hr = devprop.SetProperty("PortAddress", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceMemoryPage:
                        if (0 != devprop.IsProperty("DeviceMemoryPage_%d"))
                        {
                            hr = devprop.SetProperty("DeviceMemoryPage_%d", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceMemoryPageNames:
                        if (0 != devprop.IsProperty("DeviceMemoryPageNames_%d"))
                        {
                            hr = devprop.SetProperty("DeviceMemoryPageNames_%d", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceMemoryPageCMD:
                        if (0 != devprop.IsProperty("DeviceMemoryPageCMD_%d"))
                        {
                            hr = devprop.SetProperty("DeviceMemoryPageCMD_%d", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceMemoryPageDescripton:
                        if (0 != devprop.IsProperty("DeviceMemoryPageDescripton_%d"))
                        {
                            hr = devprop.SetProperty("DeviceMemoryPageDescripton_%d", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.IsDeviceInExperiment:
                        if (0 != devprop.IsProperty("IsDeviceInExperiment"))
                        {
                            hr = devprop.SetProperty("IsDeviceInExperiment", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceDriverName:
                        if (0 != devprop.IsProperty("DeviceDriverName"))
                        {
                            hr = devprop.SetProperty("DeviceDriverName", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.SerialNumber:
                        if (0 != devprop.IsProperty("SerialNumber"))
                        {
                            hr = devprop.SetProperty("SerialNumber", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.ProcessorName:
                        if (0 != devprop.IsProperty("ProcessorName"))
                        {
                            hr = devprop.SetProperty("ProcessorName", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.EnableTopologyCheck:
                        if (0 != devprop.IsProperty("EnableTopologyCheck"))
                        {
                            hr = devprop.SetProperty("EnableTopologyCheck", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    // The assignment cases unbox with (int), which needs a boxed int exactly; a
                    // boxed long such as 5L throws InvalidCastException, which the catch below
                    // logs and turns into false.
                    case PlatformProperty.AssignmentMode:
                        IDeviceAssignment devAssign = this.PoInternalInterfaces as IDeviceAssignment;
                        if (null != devAssign)
                        {
                            devAssign.AssignmentMode = (int)property;
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.DeviceConnectionType:
                        devAssign = this.PoInternalInterfaces as IDeviceAssignment;
                        if (null != devAssign)
                        {
                            devAssign.InterfaceConnection = (int)property;
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.NetClientName:
                        devAssign = this.PoInternalInterfaces as IDeviceAssignment;
                        if (null != devAssign)
                        {
                            // The as-cast turns any non-string value into null before it reaches
                            // the device.
                            devAssign.NetClient = property as string;
                        }
                        else
                        {
                            return false;
                        }

                        break;
                    case PlatformProperty.PortNumber:
                        devAssign = this.PoInternalInterfaces as IDeviceAssignment;
                        if (null != devAssign)
                        {
                            devAssign.PortAddress = (int)property;
                        }
                        else
                        {
                            return false;
                        }

                        break;
                    case PlatformProperty.AssignedBoardName:
                        devAssign = this.PoInternalInterfaces as IDeviceAssignment;
                        if (null != devAssign)
                        {
                            devAssign.BoardName = property as string;
                        }
                        else
                        {
                            return false;
                        }

                        break;
                    case PlatformProperty.AssignedBoardSerialNumber:
                        devAssign = this.PoInternalInterfaces as IDeviceAssignment;
                        if (null != devAssign)
                        {
                            devAssign.SerialNumber = (int)property;
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    case PlatformProperty.DisplayName:
                        if (0 != devprop.IsProperty("DisplayName"))
                        {
                            hr = devprop.SetProperty("DisplayName", property);
                        }
                        else
                        {
                            return false;
                        }

                        break;

                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                UnexpectedExceptionLogFactory.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType?.Name).Error(ex);
                return false;
            }

            // Assignment-backed cases leave hr at 0 and so report true once the setter returns.
            return hr == 0;
        }

        /// <summary>
        /// Adds the name property. Name used for error message dialog box (for example to Clear error memory).
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        /// Returns true if successfully.
        /// </returns>
        public bool AddNameProperty(string name)
        {
            // Sets the name the device shows in its error message dialogs; PoName and
            // PoExperimentName call this after every change.
            try
            {
                IDeviceProperties2 devprop = this.PoInternalInterfaces as IDeviceProperties2;
                if (null == devprop)
                {
                    return false;
                }

                // An empty name leaves the device untouched but still returns true.
                if (name != string.Empty)
                {
                    // Only an IsProperty result of exactly 1 counts as present here; any other
                    // value leads to AddProperty.
                    if (1 == devprop.IsProperty("PROPERTY_NAME_ERR_MSG"))
                    {
                        // needs to be changed
                        devprop.SetProperty("PROPERTY_NAME_ERR_MSG", name);
                    }
                    else
                    {
                        // display in error dialog only name, not full name!!
                        devprop.AddProperty("PROPERTY_NAME_ERR_MSG", name);
                    }
                }

                // The device return codes of SetProperty and AddProperty are ignored; only an
                // exception makes this return false.
                return true;
            }
            catch (Exception ex)
            {
                // An exception, for example from a missing device, is logged under the class name
                // and reported as false.
                UnexpectedExceptionLogFactory.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType?.Name).Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Creates an object by deserialization through COM call.
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <returns>Return true if succeeded.</returns>
        /// <example>
        /// The sample shows how a platform object will be serialized and deserialized during save and open of the experiment.
        /// <code>
        /// internal class MyCOMUsingPlatform : IDSDeviceSerializable2
        /// {
        ///      public override void OnReadXML(IDSPersistenceReader reader)
        ///      {
        ///         //custom xml structure as IDSPersistenceReader object
        ///         reader.GetNextItem(out xmlItem, IDSPersistenceRW.STATE_ENTER);
        ///         if (false == GetDeviceProperties(reader))
        ///         {
        ///             m_MustRefresh = true;
        ///             return;
        ///         }
        ///     }
        /// 
        ///     protected override bool Deserialize(object stream)
        ///     {
        ///         _Device impl = PlatformInternalInterfaces as _Device;
        ///         int hr = impl.LoadConfigurationStream(stream);
        ///         HandleStack(hr);
        /// 
        ///         return true;
        ///     }
        /// }
        /// </code>
        /// </example>
        public override bool Deserialize(object stream)
        {
            // The device reads its configuration from the stream; the navigator label is then
            // refreshed before the returned stack is handled.
            if (null != this.PoInternalInterfaces)
            {
                _Device device = this.PoInternalInterfaces as _Device;
                if (null != device)
                {
                    // The return code is kept and passed to HandleStack after the node update.
                    int hr = device.LoadConfigurationStream(stream);

                    INavigatorNodes2 nodes = this.PoInternalInterfaces as INavigatorNodes2;
                    if (null != nodes)
                    {
                        // An empty or null display name leaves the current node attribute as it
                        // is.
                        string text = DisplayNameBuilder.GetExperimentDisplayName(this, this.FeatureManager);

                        if (!string.IsNullOrEmpty(text))
                        {
                            nodes.SetNodeAttribute("Device", 0, text);
                        }
                    }

                    this.HandleStack(hr);

                    // Returns true whenever a device was present, whatever the load return code
                    // was; failures surface only through HandleStack.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Serialize the platform object through COM interface.
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <returns>Return true if succeeded.</returns>
        /// <example>
        /// The sample shows how a platform object will be serialized and deserialized during save and open of the experiment.
        /// <code>
        /// internal class MyCOMUsingPlatform : IDSDeviceSerializable2
        /// {
        ///      public override void OnReadXML(IDSPersistenceReader reader)
        ///      {
        ///         return;
        ///     }
        /// 
        ///     protected override bool Serialize(object stream)
        ///     {
        ///         _Device impl = PlatformInternalInterfaces as _Device;
        ///         int hr = impl.SerializeStream(stream);
        ///         HandleStack(hr);
        /// 
        ///         return true;
        ///     }
        /// }
        /// </code>
        /// </example>
        public sealed override bool Serialize(object stream)
        {
            // The device writes its configuration to the stream, and its return code goes to
            // HandleStack.
            if (null != this.PoInternalInterfaces)
            {
                _Device device = this.PoInternalInterfaces as _Device;
                if (null != device)
                {
                    int hr = this.device.SerializeStream(stream);

                    this.HandleStack(hr);

                    // As with Deserialize, the result is true whenever a device exists; problems
                    // are reported through HandleStack.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shows a dialog dependent of the device driver.
        /// </summary>
        /// <param name="bstrDeviceName">The device name</param>
        /// <param name="plDialogResult">The value can be used to identify what dialog will be shown and the result of the dialog.</param>
        /// <returns><see cref="IDeviceDataSink"/></returns>
        public int DisplayCalMemoryDialog(string bstrDeviceName, ref int plDialogResult)
        {
            // Sink callback that shows nothing and leaves plDialogResult unchanged.
            return 0;
        }

        /// <summary>
        /// This method sends a notification to the platform framework specifying that the state of the device object has changed.
        /// </summary>
        /// <param name="lState">pecifies the state that has changed.</param>
        /// <param name="vaParam1">Specifies the first optional parameter. The meaning and presence of this parameter depends on the specific lState event.</param>
        /// <param name="vaParam2">Specifies the second optional parameter. The meaning and presence of this parameter depends on the specific lState event.</param>
        /// <param name="vaParam3">Specifies the third optional parameter. The meaning and presence of this parameter depends on the specific lState event.</param>
        /// <returns><see cref="IDeviceDataSink"/></returns>
        public int StateChanged(int lState, object vaParam1, object vaParam2, object vaParam3)
        {
            // sent stays true for the states that notify nothing, so they report 0.
            bool sent = true;
            // The three optional parameters travel as one array with every global notification.
            object[] args = new object[] { vaParam1, vaParam2, vaParam3 };

            // Without a global state provider, no case runs, including DisplayMessage and the
            // flight recorder upload, and the result is 0.
            if (this.gsmProvider != null)
            {
                switch ((DeviceState)lState)
                {
                    case DeviceState.DevStateReleased:
                        /* fall-through */
                    case DeviceState.DevStateActivatedC:
                        /* fall-through */
                    case DeviceState.DevStateActivatedM:
                        /* fall-through */
                    case DeviceState.DevStateMemoryPage:
                        /* fall-through */
                    case DeviceState.DevStateMemoryPageCMDs:
                        // Released, calibration and measurement activation and memory page states
                        // are acknowledged without any notification.
                        break;

                    case DeviceState.DevStateCreated:
                        /* fall-through */
                    case DeviceState.DevStatePrepared:
                        // Created and Prepared are both reported as PlatformHasChanged.
                        sent = this.gsmProvider.SendGlobalNotification(GlobalNotification.PlatformHasChanged, args);
                        break;

                    // Online and Connected both produce SystemIsConnected.
                    case DeviceState.DevStateOnline:
                        sent = this.gsmProvider.SendGlobalNotification(GlobalNotification.SystemIsConnected, args);
                        break;

                    case DeviceState.DevStateConnected:
                        sent = this.gsmProvider.SendGlobalNotification(GlobalNotification.SystemIsConnected, args);
                        break;

                    case DeviceState.DevStateVerified:
                        sent = this.gsmProvider.SendGlobalNotification(GlobalNotification.SystemIsVerified, args);
                        break;

                    case DeviceState.DevStateDisplayMessage:
                        // The message module result is returned directly, bypassing the sent
                        // mapping; vaParam1 and vaParam2 must be boxed ints.
                        return (int)this.ErrorModuleWrapper.Display((int)vaParam1, (int)vaParam2);

                    case DeviceState.DevStateFlightRecorderCalling:
                        // The upload runs only when both parameters are strings, giving the board
                        // name and client IP; otherwise the state is ignored.
                        if ((vaParam1.GetType() == typeof(string)) && vaParam2.GetType() == typeof(string))
                        {
                            string bstrBoardName = vaParam1 as string;
                            string bstrClientIP = vaParam2 as string;

                            this.UploadFlightRecorderData(bstrBoardName, bstrClientIP);
                        }

                        break;

                    default:
                        // Any other state value is passed on unchanged as a GlobalNotification
                        // number, so the two enums must share these numeric values.
                        sent = this.gsmProvider.SendGlobalNotification((GlobalNotification)lState, args);
                        break;
                }
            }

            // A failed send gives -1 and a sent or ignored state gives 0.
            if (sent == false)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Updates the PlatformManagement and invokes the OnUpdatePlatformProperty and OnRecreatePlatform events.
        /// </summary>
        /// <param name="lParameter">0 = Update, 1 = Recreate</param>
        /// <returns><see cref="IDeviceDataSink"/></returns>
        public int Update(int lParameter)
        {
            // 0 raises the update event and 1 the recreate event; any other value is ignored, and
            // the result is 0 in every case.
            if (0 == lParameter)
            {
                this.OnOnUpdate(this, EventArgs.Empty);
            }
            else if (1 == lParameter)
            {
                this.OnOnRecreate(this, EventArgs.Empty);
            }

            return 0;
        }

        /// <summary>
        /// Updates the device properties (for example: DLLInfo) from Pm point of view.
        /// </summary>
        /// <returns>Not used.</returns>
        public int UpdateProperties()
        {
            // Sink callback that does nothing and returns 0.
            return 0;
        }

        /// <summary>
        /// This method displays a dialog depending on given parameter.
        /// Parameter has to be a variant array or a simple variant.
        /// </summary>
        /// <param name="messageParam">Specifies a variant or an array of variants.</param>
        /// <param name="bclearMsg">Specifies if the error message stack will be clear.</param>
        /// <param name="plUserReturn">One of the two possible values: 0: The dialog option is OK and you click "Yes". 1: Unknown silent option or the dialog option is YesNo and you click "Yes".</param>
        /// <returns><see cref="IDeviceDataSink"/></returns>
        public int DisplayDeviceMessage(object messageParam, int bclearMsg, out int plUserReturn)
        {
            // plUserReturn stays 0 unless a message is displayed.
            plUserReturn = 0;

            // Only a boxed int message id is displayed, with bclearMsg passed as the second
            // argument; other message types are ignored.
            if (typeof(int) == messageParam.GetType())
            {
                plUserReturn = (int)this.ErrorModuleWrapper.Display((int)messageParam, bclearMsg);
            }

            return 0;
        }

        /// <summary>
        /// Checks the platform through Device class.
        /// </summary>
        public virtual void CheckError()
        {
            // The invoker is the object through which calls are moved to the thread that owns the
            // device; this method runs in two passes, first off that thread, then on it.
            var staInvoker = FeatureManager.GetSTAInvoker() as STAInvoker;

            // Off the owning thread, the call is marshalled to it; on it, the device is checked
            // directly in the else branch.
            if (staInvoker.InvokeRequired)
            {
                // A disposed platform returns without marshalling.
                if (Disposed)
                {
                    return;
                }

                // If the shared verify/check-error reentrancy lock cannot be taken, the call
                // returns without checking.
                using (var verifyAndCheckErrorLock = torneTec.ControlDesk.ReentrancyLib.Sync.ReentrancyLock.TryGetVerifyAndCheckErrorLock())
                {
                    if (verifyAndCheckErrorLock.IsLockHeld)
                    {
                        // Exchange returns the old value: the first caller sees 0 and sets 1,
                        // while a concurrent caller sees 1 and returns without a second marshalled
                        // call.
                        if (Interlocked.Exchange(ref callCountCHeckError, 1) == 0)
                        {
                            try
                            {
                                // Calls this same method on the owning thread, where
                                // InvokeRequired is false and the else branch does the device
                                // work.
                                var callCheckError = new STAInvoker.STACallWrapperVoid(this.CheckError);
                                staInvoker.Call(callCheckError);
                                return;
                            }
                            finally
                            {
                                // Resets the flag even if the marshalled call throws, so later
                                // checks are not blocked.
                                Interlocked.Exchange(ref callCountCHeckError, 0);
                            }
                        }
                    }
                }
            }
            else
            {
                // Set for the duration of the device call so that Dispose refuses to run
                // meanwhile.
                this.isCheckErrorExecuting = true;

                try
                {
                    // Skips the device once Dispose has started or after a COM device has been
                    // released.
                    if ((this.device != null) && !this.disposing)
                    {
                        int hr = this.device.CheckError();
                        // The check-error stack goes through HandleVerifyAndCheckErrorStack, which
                        // throws only during automation calls.
                        this.HandleVerifyAndCheckErrorStack(hr);
                    }
                }
                finally
                {
                    this.isCheckErrorExecuting = false;
                }
            }
        }

        /// <summary>
        /// Verifies the platform through Device class.
        /// </summary>
        public virtual void Verify()
        {
            // Same two-pass scheme as CheckError, with its own single-call flag and the same
            // shared reentrancy lock.
            var staInvoker = FeatureManager.GetSTAInvoker() as STAInvoker;

            if (staInvoker.InvokeRequired)
            {
                {
                    Log.Trace("Verify from current thread..");

                    if (Disposed)
                    {
                        return;
                    }

                    using (var verifyAndCheckErrorLock = torneTec.ControlDesk.ReentrancyLib.Sync.ReentrancyLock.TryGetVerifyAndCheckErrorLock())
                    {
                        if (verifyAndCheckErrorLock.IsLockHeld)
                        {
                            // A Verify already being marshalled makes a concurrent caller return
                            // at once.
                            if (Interlocked.Exchange(ref callCountVerify, 1) == 0)
                            {
                                try
                                {
                                    var callVerifyPlatform = new STAInvoker.STACallWrapperVoid(this.Verify);
                                    // Runs Verify again on the owning thread, where the else
                                    // branch does the work.
                                    staInvoker.Call(callVerifyPlatform);
                                }
                                finally
                                {
                                    Interlocked.Exchange(ref callCountVerify, 0);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Marks the device call so that Dispose(true) throws instead of tearing the device
                // down mid-verify.
                this.isVerifyExecuting = true;

                try
                {
                    if ((this.device != null) && !this.disposing)
                    {
                        Log.Trace("Begin Verify in main thread.");
                        // The verify stack id goes to HandleVerifyAndCheckErrorStack, which throws
                        // during automation on a negative id.
                        int hr = this.device.Verify();
                        this.HandleVerifyAndCheckErrorStack(hr);
                        Log.Trace("End Verify in main thread.");
                    }
                }
                finally
                {
                    this.isVerifyExecuting = false;
                }
            }
        }

        /// <summary>
        /// Inserts the variable description. varDesc has to be a variable description object e.g. BSTR.
        /// </summary>
        /// <param name="varDesc">The variable description is a BSTR or a based serialization writer object.</param>
        public void InsertVariableDescription(object varDesc)
        {
            // The description is passed by reference to InsertDeviceInfo, and the resulting stack
            // goes to HandleStack.
            _Device device = this.PoInternalInterfaces as _Device;
            if (null != device)
            {
                int hr = device.InsertDeviceInfo(ref varDesc);
                this.HandleStack(hr);
            }
        }

        /// <summary>
        /// Prepares the platform for calibration or measurement and creates the calibration or measurement object.
        /// </summary>
        public void PreparePlatform()
        {
            // The device prepares itself; any messages arrive through HandleStack.
            _Device device = this.PoInternalInterfaces as _Device;
            if (null != device)
            {
                int hr = device.PrepareDevice();
                this.HandleStack(hr);
            }
        }

        /// <summary>
        /// Sends the prepared data to memory. To update only the available memory on the platform, a call of the IDeviceCalibration2::AddMemoryImage is need.
        /// </summary>
        public virtual void Download()
        {
            // Devices without IDeviceCalibration are skipped silently, here and in the other
            // calibration methods.
            IDeviceCalibration calib = this.PoInternalInterfaces as IDeviceCalibration;
            if (null != calib)
            {
                int hr = calib.Download();
                this.HandleStack(hr);
            }
        }

        /// <summary>
        /// Exports the platform memory image as a s19, srec or hex file to the hard disk.
        /// </summary>
        /// <param name="lImageId">The image ID.</param>
        /// <param name="bstrPathName">Name of the file to save.</param>
        /// <param name="hefifoFileFormat">The hex file format to save.</param>
        public virtual void ExportMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFileFormat)
        {
            // The file format enum is passed to the device as its int value.
            IDeviceCalibration calib = this.PoInternalInterfaces as IDeviceCalibration;
            if (null != calib)
            {
                int hr = calib.ExportMemoryImage(lImageId, bstrPathName, (int)hefifoFileFormat);
                this.HandleStack(hr);
            }
        }

        /// <summary>
        /// Gets the ID of the currently active memory image.
        /// </summary>
        /// <returns>The image Id, if IDeviceCalibration was not found -1</returns>
        public virtual int GetActiveMemoryImage()
        {
            IDeviceCalibration calib = this.PoInternalInterfaces as IDeviceCalibration;
            // -1 is returned when the device has no IDeviceCalibration.
            int imageId = -1;
            if (null != calib)
            {
                int hr = calib.GetActiveMemoryImage(out imageId);
                this.HandleStack(hr);
            }

            return imageId;
        }

        /// <summary>
        /// Gets the calibration state of the platform.
        /// </summary>
        /// <returns>PlatformCalibrationState</returns>
        public virtual PlatformCalibrationState GetCalibrationState()
        {
            // Inactive is the default; only a boxed int equal to ActivatedC from the calibration
            // flag group gives Active.
            PlatformCalibrationState plCalibState = PlatformCalibrationState.Inactive;
            IDeviceState2 devState = this.PoInternalInterfaces as IDeviceState2;
            if (null != devState)
            {
                object state;
                int hr = devState.GetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupCalibration, out state);

                if (typeof(int) == state.GetType() && (int)DeviceCalibrationStateValues.DevStateActivatedC == (int)state)
                {
                    plCalibState = PlatformCalibrationState.Active;
                }

                // The stack is handled after the state has been read and interpreted.
                this.HandleStack(hr);
            }

            return plCalibState;
        }

        /// <summary>
        /// Get the attribute of a specified memory page.
        /// </summary>
        /// <param name="lImageId">The image ID is in the range of availeble memory.</param>
        /// <param name="lAttribute">Specifies the attribute order, which is defined in AttributeNames</param>
        /// <returns value="attribute">Value of the specified attribute. If the attribute is not found, the attribute variant is NULL.</returns>
        public virtual object GetMemoryImageAttribute(int lImageId, int lAttribute)
        {
            // Stays null when the device has no IDeviceCalibration2 or does not set the attribute.
            object attribut = null;
            IDeviceCalibration2 calib = this.PoInternalInterfaces as IDeviceCalibration2;
            if (null != calib)
            {
                int hr = calib.GetMemoryImageAttribute(lImageId, lAttribute, out attribut);
                this.HandleStack(hr);
            }

            return attribut;
        }

        /// <summary>
        /// Gets the ID of the platform's memory image.
        /// </summary>
        /// <param name="lImageType">Specifies the memory image type.</param>
        /// <returns>The image ID.</returns>
        public virtual int GetMemoryImageId(int lImageType)
        {
            // -1 is returned when the device has no IDeviceCalibration.
            int imageId = -1;
            IDeviceCalibration calib = this.PoInternalInterfaces as IDeviceCalibration;

            if (null != calib)
            {
                int hr = calib.GetMemoryImageId(lImageType, out imageId);
                this.HandleStack(hr);
            }

            return imageId;
        }

        /// <summary>
        /// Loads a s19, srec or hex file from the hard disk into the software simulation memory of the device driver.
        /// </summary>
        /// <param name="lImageId">The image ID.</param>
        /// <param name="bstrPathName">Name of the file.</param>
        /// <param name="hefifoFormat">File format.</param>
        /// <returns>True if succeeded.</returns>
        public virtual bool LoadMemoryImage(int lImageId, string bstrPathName, HexFileFormats hefifoFormat)
        {
            // True only for return code 0; the stack is handled in either case.
            bool found = false;
            IDeviceCalibration2 calib = this.PoInternalInterfaces as IDeviceCalibration2;
            if (null != calib)
            {
                int hr = calib.LoadMemoryImage(lImageId, bstrPathName, (int)hefifoFormat);
                if (hr == 0)
                {
                    found = true;
                }

                this.HandleStack(hr);
            }

            return found;
        }

        /// <summary>
        /// Removes the specified memory page.
        /// </summary>
        /// <param name="lImageId">The image ID.</param>
        /// <returns>True if succeeded.</returns>
        public virtual bool RemoveMemoryImage(int lImageId)
        {
            // Same rule as LoadMemoryImage: true only when the device returns 0.
            bool found = false;
            IDeviceCalibration calib = this.PoInternalInterfaces as IDeviceCalibration;
            if (null != calib)
            {
                int hr = calib.RemoveMemoryImage(lImageId);
                if (hr == 0)
                {
                    found = true;
                }

                this.HandleStack(hr);
            }

            return found;
        }

        /// <summary>
        /// Enables/disables the calibration functionality.
        /// </summary>
        /// <param name="calibrationState">Specifies various device states.</param>
        public virtual void SetCalibrationState(PlatformCalibrationState calibrationState)
        {
            // Any value other than Active sets the calibration group to NotActivatedC.
            IDeviceState2 devState = this.PoInternalInterfaces as IDeviceState2;
            if (null != devState)
            {
                int hr;
                if (calibrationState == PlatformCalibrationState.Active)
                {
                    hr = devState.SetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupCalibration, DeviceCalibrationStateValues.DevStateActivatedC);
                }
                else
                {
                    hr = devState.SetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupCalibration, DeviceCalibrationStateValues.DevStateNotActivatedC);
                }

                this.HandleStack(hr);
            }
        }

        /// <summary>
        /// Starts the calibration object. Updates the memory on the target.
        /// </summary>
        public virtual void StartCalibration()
        {
            // Needs IDeviceCalibration3; older devices are skipped without any message.
            IDeviceCalibration3 calib = this.PoInternalInterfaces as IDeviceCalibration3;
            if (null != calib)
            {
                int hr = calib.ActivateCalibrationConcept();
                this.HandleStack(hr);
            }
        }

        /// <summary>
        /// Stops calibration through Device class.
        /// </summary>
        public virtual void StopCalibration()
        {
            IDeviceCalibration3 calib = this.PoInternalInterfaces as IDeviceCalibration3;
            if (null != calib)
            {
                int hr = calib.DeactivateCalibrationConcept();
                this.HandleStack(hr);
            }
        }

        /// <summary>
        /// Receives the current data from memory. To update only the available memory on the platform, a call of the IDeviceCalibration2::AddMemoryImage is need.
        /// </summary>
        public virtual void Upload()
        {
            // Mirror of Download in the other direction, with the same silent skip.
            IDeviceCalibration calib = this.PoInternalInterfaces as IDeviceCalibration;
            if (null != calib)
            {
                int hr = calib.Upload();
                this.HandleStack(hr);
            }
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="cmdID">The command ID to execute.</param>
        /// <param name="pageType">The memory page type.</param>
        public virtual void ExecuteCalibrationMemoryCmd(int cmdID, int pageType)
        {
            // The command id and page type travel in the first two parameters; the last two stay
            // null.
            object lParam1 = null;
            object lParam2 = null;
            object lParam3 = null;
            object lParam4 = null;

            lParam1 = cmdID;
            lParam2 = pageType;

            _Device device = this.PoInternalInterfaces as _Device;
            if (null != device)
            {
                int hr = device.ExecuteCommand((int)DeviceCommandId.DevCmdExecuteMemoryCmd, ref lParam1, ref lParam2, ref lParam3, ref lParam4);
                this.HandleStack(hr);
            }
        }

        /// <summary>
        /// Activates C where available and performs download as defined.
        /// </summary>
        public virtual void PredefinedOnlineTransition()
        {
            // All four command parameters are null for this command.
            object lParam1 = null;
            object lParam2 = null;
            object lParam3 = null;
            object lParam4 = null;
            _Device device = this.PoInternalInterfaces as _Device;
            if (null != device)
            {
                int hr = device.ExecuteCommand((int)DeviceCommandId.DevCmdPredefinedOnlineTransition, ref lParam1, ref lParam2, ref lParam3, ref lParam4);
                this.HandleStack(hr);
            }
        }

        /// <summary>
        /// Verifies if the selected command is allowed.
        /// </summary>
        /// <param name="iCmd">The command.</param>
        /// <returns>True if command is allowed.</returns>
        public virtual bool VerifyCalibrationMemoryCmd(int iCmd)
        {
            object lParam1;
            // lParam2 starts as false and the device writes its answer into it by reference, so a
            // device that leaves it untouched gives false.
            object lParam2 = false;
            object lParam3 = null;
            object lParam4 = null;

            lParam1 = iCmd;
            _Device device = this.PoInternalInterfaces as _Device;
            if (null != device)
            {
                int hr = device.ExecuteCommand((int)DeviceCommandId.DevCmdVerifyMemoryCmd, ref lParam1, ref lParam2, ref lParam3, ref lParam4);
                this.HandleStack(hr);
            }

            // The unboxing cast needs the device to store a bool in lParam2.
            return (bool)lParam2;
        }

        /// <summary>
        /// Creates a new image based on the supplied parameter.
        /// </summary>
        /// <param name="imageType">This parameter specifies the image type of the supplied image.</param>
        /// <param name="sourceImage">This parameter specifies the image to use as a reference point.</param>
        /// <param name="imageId">OUT parameter that receives the identification of the newly added image.</param>
        /// <returns>True if succeeded.</returns>
        public virtual bool AddMemoryImage(int imageType, int sourceImage, out int imageId)
        {
            // imageId stays -1 unless the device assigns one.
            bool found = false;
            imageId = -1;

            IDeviceCalibration2 calib = this.PoInternalInterfaces as IDeviceCalibration2;
            if (null != calib)
            {
                // The int image type is cast to MemoryImageType before the call.
                int hr = calib.AddMemoryImage((MemoryImageType)imageType, sourceImage, out imageId);
                if (hr == 0)
                {
                    found = true;
                }

                this.HandleStack(hr);
            }

            return found;
        }

        /// <summary>
        /// This method reads the measurement values from the device driver and writes the data to the memory mapped files.
        /// </summary>
        public virtual void FetchData()
        {
            // Devices without IDeviceMeasurement2 are skipped, here and in the measurement methods
            // below.
            IDeviceMeasurement2 meas = this.PoInternalInterfaces as IDeviceMeasurement2;
            if (null != meas)
            {
                int hr = meas.FetchData();
                this.HandleStack(hr);
            }
        }

        /// <summary>
        /// Gets the current measurement state.
        /// </summary>
        /// <returns>MeasurementState</returns>
        public virtual MeasurementState GetMeasurementState()
        {
            // Stopped is the default; only a boxed int equal to MeasurementIsRunning gives
            // Started.
            MeasurementState plMeasState = MeasurementState.Stopped;
            IDeviceState2 devState = this.PoInternalInterfaces as IDeviceState2;
            if (null != devState)
            {
                object state;
                int hr = devState.GetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupMeasurement, out state);

                if (typeof(int) == state.GetType() && (int)DeviceMeasurementStateValues.DevStateMeasurementIsRunning == (int)state)
                {
                    plMeasState = MeasurementState.Started;
                }

                this.HandleStack(hr);
            }

            return plMeasState;
        }

        /// <summary>
        /// Method of raster supplier for post-processing after the start of a measurement.
        /// </summary>
        /// <param name="vaStartTime">This parameter is used to specify the start time.</param>
        /// <param name="bstrRasterName">Contains the name of the raster, which has be created.</param>
        public virtual void PostStartMeasurement(object vaStartTime, string bstrRasterName)
        {
            // The start time and raster name go straight to the device.
            IDeviceMeasurement2 meas = this.PoInternalInterfaces as IDeviceMeasurement2;
            if (null != meas)
            {
                int hr = meas.PostStartMeasurement(vaStartTime, bstrRasterName);
                this.HandleStack(hr);
            }
        }

        /// <summary>
        /// Method of raster supplier for pre-processing before starting a measurement.
        /// </summary>
        /// <param name="bstrRasterName">Contains the name of the raster, which has be created.</param>
        public virtual void PreStartMeasurement(string bstrRasterName)
        {
            // A nonzero code goes to the current sequence controller context when there is one,
            // otherwise to HandleStack.
            IDeviceMeasurement2 meas = this.PoInternalInterfaces as IDeviceMeasurement2;
            if (null != meas)
            {
                int hr = meas.PreStartMeasurement(bstrRasterName);
                if (hr != 0)
                {
                    // With a sequence running, the message is collected in its context instead of
                    // being handled immediately.
                    ICSCContext context = this.GetCurrentCSCContext();
                    if (context != null)
                    {
                        context.Messages.AddMessage(hr);
                    }
                    else
                    {
                        this.HandleStack(hr);
                    }
                }
            }
        }

        /// <summary>
        /// Enables/disables the measurement functionality.
        /// </summary>
        /// <param name="measurementState">Specifies various device states.</param>
        public virtual void SetMeasurementState(MeasurementState measurementState)
        {
            // Any value other than Started sets the measurement group to Stopped.
            IDeviceState2 devState = this.PoInternalInterfaces as IDeviceState2;
            if (null != devState)
            {
                int hr;
                if (measurementState == MeasurementState.Started)
                {
                    hr = devState.SetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupMeasurement, DeviceMeasurementStateValues.DevStateMeasurementIsRunning);
                }
                else
                {
                    hr = devState.SetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupMeasurement, DeviceMeasurementStateValues.DevStateMeasurementIsStopped);
                }

                if (hr != 0)
                {
                    ICSCContext context = this.GetCurrentCSCContext();
                    if (context != null)
                    {
                        // Negative codes stop the sequence and non-negative ones let it continue;
                        // for example a positive code continues with its message added, while a
                        // negative one halts.
                        context.ContinueSequence = (0 <= hr) ? true : false;
                        context.Messages.AddMessage(hr);
                    }
                    else
                    {
                        this.HandleStack(hr);
                    }
                }
            }
        }

        /// <summary>
        /// Starts measurements.
        /// For sampled measurements (no experiment running): Raster suppliers opens the connection to the measurement device and invokes the method PostStartMeasurement or PreStartMeasurement.
        /// For stream measurements (experiment running): Raster suppliers starts the measurement
        /// </summary>
        /// <param name="bstrRasterName">Contains the name of the raster, which has be created.</param>
        public virtual void StartMeasurement(string bstrRasterName)
        {
            // Same routing as PreStartMeasurement: context first, HandleStack as the fallback.
            IDeviceMeasurement2 meas = this.PoInternalInterfaces as IDeviceMeasurement2;
            if (null != meas)
            {
                int hr = meas.StartMeasurement(bstrRasterName);
                if (hr != 0)
                {
                    ICSCContext context = this.GetCurrentCSCContext();
                    if (context != null)
                    {
                        context.Messages.AddMessage(hr);
                    }
                    else
                    {
                        this.HandleStack(hr);
                    }
                }
            }
        }

        /// <summary>
        /// Stop measurements.
        /// For sampled measurements (no experiment running): Raster suppliers closes the connection to the measurement device.
        /// For stream measurements (experiment running): Raster suppliers stops the measurement.
        /// </summary>
        /// <param name="bstrRasterName">Contains the name of the raster, which has be created.</param>
        public virtual void StopMeasurement(string bstrRasterName)
        {
            // Failures while stopping follow the same context-or-HandleStack routing.
            IDeviceMeasurement2 meas = this.PoInternalInterfaces as IDeviceMeasurement2;
            if (null != meas)
            {
                int hr = meas.StopMeasurement(bstrRasterName);
                if (hr != 0)
                {
                    ICSCContext context = this.GetCurrentCSCContext();
                    if (context != null)
                    {
                        context.Messages.AddMessage(hr);
                    }
                    else
                    {
                        this.HandleStack(hr);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the time value from master board and set this time value as time stamp offset for all raster suppliers.
        /// </summary>
        public virtual void Synchronize()
        {
            // Like SetMeasurementState, a negative code also stops the running sequence.
            IDeviceMeasurement2 meas = this.PoInternalInterfaces as IDeviceMeasurement2;
            if (null != meas)
            {
                int hr = meas.Synchronize();
                if (hr != 0)
                {
                    ICSCContext context = this.GetCurrentCSCContext();
                    if (context != null)
                    {
                        context.ContinueSequence = (0 <= hr) ? true : false;
                        context.Messages.AddMessage(hr);
                    }
                    else
                    {
                        this.HandleStack(hr);
                    }
                }
            }
        }

        /// <summary>
        /// The platform's capabilities.
        /// </summary>
        [Browsable(false)]
        public PfmCapabilities PoCapabilities
        {
            get
            {
                // Built from the interfaces the concrete class implements: for example, a class
                // with both IPlatformCalibration and IPlatformMeasurement gets Calibration |
                // Measurement.
                PfmCapabilities platformCapabilities = PfmCapabilities.None;
                if (this is IPlatformCalibration)
                {
                    platformCapabilities = PfmCapabilities.Calibration;
                }

                if (this is IPlatformMeasurement)
                {
                    if (PfmCapabilities.None == platformCapabilities)
                    {
                        platformCapabilities = PfmCapabilities.Measurement;
                    }
                    else
                    {
                        platformCapabilities = PfmCapabilities.Calibration | PfmCapabilities.Measurement;
                    }
                }

                return platformCapabilities;
            }
        }

        /// <summary>
        /// Checks, if the platform parameter is a device found in the list of available assignment devices.
        /// </summary>
        /// <param name="platform">platform to check.</param>
        /// <returns>Returns true, if platform is available (it can be assigned).</returns>
        protected bool CheckIsAssignablePlatform(IPlatformObject platform)
        {
            // Delegates to AssignmentHelper with this platform's feature manager.
            return AssignmentHelper.IsAssignablePlatform(platform, this.FeatureManager);
        }

        // IBasePlatform
        /// <summary>
        /// Connects the platform and updates the properties. Use ConnectInternal to overwrite this method.
        /// </summary>
        void IBasePlatform.Connect()
        {
            // Explicit interface member; derived classes override ConnectInternal instead.
            this.ConnectInternal();
        }

        /// <summary>
        /// Checks if the connect action could succeed.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsConnectPossible
        {
            // Always reports true here; derived classes can override it.
            get { return true; }
        }

        /// <summary>
        /// Connects the platform internally and updates the properties. ConnectInternal can be overwritten.
        /// </summary>
        protected virtual void ConnectInternal()
        {
            // Detection runs first and fills lParam1; the connect happens only if detection
            // reported a boxed true.
            object lParam1 = null;
            object lParam2 = null;
            object lParam3 = null;
            object lParam4 = null;
            _Device device = this.PoInternalInterfaces as _Device;
            if (null != device)
            {
                int hrDetect = device.DetectDevice(ref lParam1, ref lParam2, ref lParam3, ref lParam4);
                this.HandleStack(hrDetect);

                // A null lParam1 from detection makes GetType throw here.
                if ((typeof(bool) == lParam1.GetType()) && (true == (bool)lParam1))
                {
                    int hrConn = device.ConnectDevice();
                    this.HandleStack(hrConn);
                }

                // An empty property name tells listeners that every property may have changed.
                if (null != this.PropertyChanged)
                {
                    // Automation is switched off for the notification and restored in finally,
                    // even if a handler throws.
                    bool oldSetting = AutomationFlag.IsAutomated;
                    try
                    {
                        AutomationFlag.IsAutomated = false;
                        this.PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
                    }
                    finally
                    {
                        AutomationFlag.IsAutomated = oldSetting;
                    }
                }
            }
        }

        // IBasePlatform
        /// <summary>
        /// Disconnect the platform and update the properties.
        /// </summary>
        void IBasePlatform.Disconnect()
        {
            // Explicit interface member; derived classes override DisconnectInternal.
            this.DisconnectInternal();
        }

        /// <summary>
        /// Disconnect the platform and update the properties.
        /// </summary>
        protected virtual void DisconnectInternal()
        {
            _Device device = this.PoInternalInterfaces as _Device;
            if (null != device)
            {
                // The stack is handled only for nonzero codes.
                int hr = device.DisconnectDevice();
                if (hr != 0)
                {
                    this.HandleStack(hr);
                }
            }
        }

        /// <summary>
        /// Gets the state of the platform from a specified state. Default used for calibration, measurement.
        /// </summary>
        /// <param name="state">Value to get.</param>
        /// <returns>Returns the required value as object. Returns null if no value is found.</returns>
        public object GetPlatformState(PlatformStates state)
        {
            // Platform states without a case here return null.
            object stateValue = null;

            switch (state)
            {
                case PlatformStates.Calibration:
                    stateValue = this.GetCalibrationState();
                    break;

                case PlatformStates.Connection:
                    IDeviceState2 devState = this.PoInternalInterfaces as IDeviceState2;
                    if (null != devState)
                    {
                        object lParam;
                        int hr = devState.GetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupCommunication, out lParam);

                        if (typeof(int) == lParam.GetType())
                        {
                            // Connection states are ordered: any value at or above Connected
                            // counts as Connected.
                            if ((int)DeviceConnectionStateValues.DevStateConnected <= (int)lParam)
                            {
                                stateValue = ConnectionState.Connected;
                            }
                            else
                            {
                                stateValue = ConnectionState.Disconnected;
                            }
                        }

                        this.HandleStack(hr);
                    }

                    break;

                case PlatformStates.Measurement:
                    stateValue = this.GetMeasurementState();
                    break;

                case PlatformStates.Plugged:
                    {
                        IDeviceState2 devPlugState = this.PoInternalInterfaces as IDeviceState2;
                        if (null != devPlugState)
                        {
                            object lParam;
                            int hr = devPlugState.GetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupPlugState, out lParam);

                            // Only the exact Plugged value counts as plugged; any other int is
                            // Unplugged.
                            if (typeof(int) == lParam.GetType())
                            {
                                if ((int)DevicePluggedStateValues.DevStatePlugged == (int)lParam)
                                {
                                    stateValue = PlugState.Plugged;
                                }
                                else
                                {
                                    stateValue = PlugState.Unplugged;
                                }
                            }

                            this.HandleStack(hr);
                        }

                        break;
                    }

                case PlatformStates.ProposedCalibration:
                    {
                        IDeviceState2 devState1 = this.PoInternalInterfaces as IDeviceState2;
                        if (null != devState1)
                        {
                            object lParam;
                            int hr = devState1.GetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupProposedCalibration, out lParam);

                            if (typeof(int) == lParam.GetType())
                            {
                                // Only a pending proposed calibration maps to
                                // CalibrationOfTheModelPending; any other int is Inactive.
                                if ((int)DeviceProposedCalibrationStateValues.DevStateCalibrationPending == (int)lParam)
                                {
                                    stateValue = PlatformProposedCalibrationState.CalibrationOfTheModelPending;
                                }
                                else
                                {
                                    stateValue = PlatformProposedCalibrationState.Inactive;
                                }
                            }

                            this.HandleStack(hr);
                        }

                        break;
                    }

                case PlatformStates.Online:
                    {
                        IDeviceState2 devState2 = this.PoInternalInterfaces as IDeviceState2;
                        if (null != devState2)
                        {
                            // The online flag is returned as the device gives it, without
                            // translation.
                            int hr = devState2.GetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupOnline, out stateValue);

                            this.HandleStack(hr);
                        }

                        break;
                    }
            }

            return stateValue;
        }

        /// <summary>
        /// Sets the state of the platform according to the specified value of a flag group.
        /// </summary>
        /// <param name="state">Change state of platform with the given flag group.</param>
        /// <param name="stateValue">The value to set.</param>
        public void SetPlatformState(PlatformStates state, object stateValue)
        {
            // States without a case, such as Connection, are ignored.
            switch (state)
            {
                case PlatformStates.Calibration:
                    this.SetCalibrationState((PlatformCalibrationState)stateValue);
                    break;

                case PlatformStates.Measurement:
                    this.SetMeasurementState((MeasurementState)stateValue);
                    break;

                case PlatformStates.Plugged:
                    IDeviceState2 pluggedstate = this.PoInternalInterfaces as IDeviceState2;
                    if (null != pluggedstate)
                    {
                        int hr;
                        // Any value other than Plugged sets the device to Unplugged; the value
                        // must be a boxed PlugState.
                        if (PlugState.Plugged == (PlugState)stateValue)
                        {
                            hr = pluggedstate.SetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupPlugState, DevicePluggedStateValues.DevStatePlugged);
                        }
                        else
                        {
                            hr = pluggedstate.SetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupPlugState, DevicePluggedStateValues.DevStateUnplugged);
                        }

                        this.HandleStack(hr);
                    }

                    break;

                case PlatformStates.ProposedCalibration:
                    IDeviceState2 devState = this.PoInternalInterfaces as IDeviceState2;
                    if (null != devState)
                    {
                        int hr;

                        // Any value other than CalibrationOfTheModelPending writes Inactive.
                        if (PlatformProposedCalibrationState.CalibrationOfTheModelPending == (PlatformProposedCalibrationState)stateValue)
                        {
                            hr = devState.SetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupProposedCalibration, PlatformProposedCalibrationState.CalibrationOfTheModelPending);
                        }
                        else
                        {
                            hr = devState.SetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupProposedCalibration, PlatformProposedCalibrationState.Inactive);
                        }

                        this.HandleStack(hr);
                    }

                    break;
                case PlatformStates.Online:
                    IDeviceState2 devOnlineState = this.PoInternalInterfaces as IDeviceState2;
                    if (null != devOnlineState)
                    {
                        // The online value is passed to the device unchanged.
                        int hr = devOnlineState.SetState((int)StateFlagsLib.StateFlagGroups.stfStateFlagGroupOnline, stateValue);

                        this.HandleStack(hr);
                    }

                    break;
            }
        }

        /// <summary>
        /// Queries the specified platform for an interface depending on the specified identifier.
        /// </summary>
        /// <param name="GUID">Global unique identifier of the interface.</param>
        /// <param name="result">The result.</param>
        /// <returns>Boolean value whether platform supports this interface or not.</returns>
        public bool QueryInterfaceSupport(Guid GUID, out object result)
        {
            IntPtr unknown;
            // GetIUnknownForObject adds a reference, so every path releases currentObject.
            IntPtr currentObject = Marshal.GetIUnknownForObject(this.PoInternalInterfaces);
            // QueryInterface returns 0 when the device supports the interface and adds a reference
            // to the returned pointer.
            int hr = Marshal.QueryInterface(currentObject, ref GUID, out unknown);
            if (hr == 0)
            {
                result = Marshal.GetObjectForIUnknown(unknown);
                // Once GetObjectForIUnknown has wrapped the pointer, both raw references are
                // released.
                Marshal.Release(unknown);
                Marshal.Release(currentObject);
                return true;
            }
            else
            {
                Marshal.Release(currentObject);
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Gets the platform object by name. CompletePlatform creates the platform itself.
        /// </summary>
        /// <param name="name">The platform name.</param>
        /// <param name="type">The platform type.</param>
        /// <returns>PM I/O platform itself.</returns>
        public virtual object GetPlatformObjectByName(string name, string type)
        {
            // Looks up an I/O platform through the device's sub-device factory and falls back to
            // this platform.
            _Device device = this.PoInternalInterfaces as _Device;
            IPmIOPlatform foundObject = null;

            if (null != device)
            {
                ISubDeviceFactorySupport factory = device as ISubDeviceFactorySupport;
                if (null != factory)
                {
                    object subDeviceFactory;
                    // The stack is handled only when a factory object was returned.
                    int hr = factory.GetSubDeviceFactory(out subDeviceFactory);

                    if (subDeviceFactory != null)
                    {
                        this.HandleStack(hr);

                        // The lookup key is type; name only has to be non-null for the lookup to
                        // run.
                        if (name != null)
                        {
                            // IIOPlatforms is tried first, and IPmIOPlatforms only when the
                            // factory does not implement it.
                            IIOPlatforms ioList = subDeviceFactory as IIOPlatforms;
                            if (null != ioList)
                            {
                                if (ioList.Contains(type))
                                {
                                    foundObject = ioList.Item(type) as IPmIOPlatform;
                                }
                            }

                            else
                            {
                                IPmIOPlatforms ioList2 = subDeviceFactory as IPmIOPlatforms;
                                if (null != ioList2)
                                {
                                    if (ioList2.Contains(type))
                                    {
                                        foundObject = ioList2.Item(type) as IPmIOPlatform;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Without a match, the platform itself is returned.
            if (foundObject != null)
            {
                return foundObject;
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Start or reserve the ressource.
        /// </summary>
        /// <param name="manageResources">Start (true) or stop (false) ressource.</param>
        /// <example>
        /// This samples shows how to start the ressources through the PlatformObject. Platform will be created if not available
        /// <code>
        /// public override void StartCOMRessources()
        /// {
        ///     _Device device = this.PoInternalInterfaces as _Device;
        ///     if (null != device)
        ///     {
        ///             object lParam = null;
        ///             device.ExecuteCommand((int)DeviceCommandId.DevCmdResReserve, ref lParam, ref lParam, ref lParam, ref lParam);
        ///     }
        /// }
        /// </code>
        /// </example>
        public void HandleRessources(bool manageResources)
        {
            // true reserves resources and false releases them, through the device's reserve and
            // release commands.
            if (true == manageResources)
            {
                _Device device = this.PoInternalInterfaces as _Device;
                if (null != device)
                {
                    object lParam = null;
                    // The same null object is passed for all four parameters, and the return code
                    // is ignored.
                    device.ExecuteCommand((int)DeviceCommandId.DevCmdResReserve, ref lParam, ref lParam, ref lParam, ref lParam);
                }
            }
            else
            {
                _Device device = this.PoInternalInterfaces as _Device;
                if (null != device)
                {
                    object lParam = null;
                    device.ExecuteCommand((int)DeviceCommandId.DevCmdRelease, ref lParam, ref lParam, ref lParam, ref lParam);
                }
            }
        }

        /// <summary>
        /// Occurs when a platform property is changed.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when a platform property is changed.
        /// </summary>
        /// <param name="o">Platform which properties are changed.</param>
        /// <param name="s">Changed property.</param>
        public void Update(object o, string s)
        {
            // An empty name is raised with this as sender and automation switched off; a named
            // property is raised with the given sender.
            if (null != this.PropertyChanged)
            {
                if (string.IsNullOrEmpty(s))
                {
                    // The automation flag is restored in finally, even if a handler throws.
                    bool oldSetting = AutomationFlag.IsAutomated;
                    try
                    {
                        AutomationFlag.IsAutomated = false;
                        this.PropertyChanged(this, new PropertyChangedEventArgs(s));
                    }
                    finally
                    {
                        AutomationFlag.IsAutomated = oldSetting;
                    }
                }
                else
                {
                    this.PropertyChanged(o, new PropertyChangedEventArgs(s));
                }
            }
        }

        /// <summary>
        /// Executes code before refreshing the UI.
        /// </summary>
        /// <returns>Returns always 0</returns>
        public int OnDevicePropertiesChanged()
        {
            // Raises the update event with null event arguments, then returns 0.
            this.OnOnUpdate(this, null);
            return 0;
        }

        /// <summary>
        /// Plattform properties were changed from device.
        /// </summary>
        /// <returns>
        /// Returns always 0
        /// </returns>
        public virtual int OnDevicePropertiesDirty()
        {
            // Returns 0 without further action; derived classes can override it.
            return 0;
        }

        /// <summary>
        /// A platform property is changed from device.
        /// </summary>
        /// <param name="propertyName">The name of the propety changed.</param>
        /// <returns>
        /// Returns always 0
        /// </returns>
        public virtual int OnSingleDevicePropertyDirty(string propertyName)
        {
            // Returns 0 without further action; derived classes can override it.
            return 0;
        }

        /// <summary>
        /// Called when more than one platform property was changed. From COM Side.
        /// </summary>
        /// <param name="propertyNames">The property names.</param>
        public void OnUpdatePlatformProperties(ref string[] propertyNames)
        {
            // Names come from the device array; an empty entry is raised as a change of every
            // property with automation switched off.
            foreach (string propertyName in propertyNames)
            {
                if (null != this.PropertyChanged)
                {
                    bool hasEmptyName = false;

                    foreach (string property in propertyNames)
                    {
                        if (string.IsNullOrEmpty(property))
                        {
                            hasEmptyName = true;
                            break;
                        }
                    }

                    if (hasEmptyName)
                    {
                        bool oldSetting = AutomationFlag.IsAutomated;
                        try
                        {
                            AutomationFlag.IsAutomated = false;
                            this.PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
                        }
                        finally
                        {
                            AutomationFlag.IsAutomated = oldSetting;
                        }
                    }
                    else
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    }
                }
            }
        }

        /// <summary>
        /// Called when platform property changed. From COM Side.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        public void OnUpdatePlatformProperty(string propertyName)
        {
            // An empty name raises a change of every property with automation switched off;
            // otherwise only the named property is raised.
            if (null != this.PropertyChanged)
            {
                if (string.IsNullOrEmpty(propertyName))
                {
                    bool oldSetting = AutomationFlag.IsAutomated;
                    try
                    {
                        AutomationFlag.IsAutomated = false;
                        this.PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
                    }
                    finally
                    {
                        AutomationFlag.IsAutomated = oldSetting;
                    }
                }
                else
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Get the platform tree for the navigator.
        /// </summary>
        public override IPlatformTree PlatformTree
        {
            get
            {
                // Returns null once Dispose has cleared the builder.
                if (navNodesBuilder != null)
                {
                    return navNodesBuilder.PlatformTree;
                }

                return null;
            }
        }

        /// <summary>
        /// Refreshs the platform tree for the navigator.
        /// </summary>
        public override bool RefreshPlatformTree()
        {
            // False when the builder is gone, otherwise the result of the builder's refresh.
            return (navNodesBuilder != null) && navNodesBuilder.Refresh();
        }

        /// <summary>
        /// Gets the registration information.
        /// </summary>
        protected virtual IPlatformRegistrationInfo GetRegistrationInfo()
        {
            // No registration info here; derived classes can override this.
            return null;
        }

        /// <summary>
        /// Gets the name of the platform.
        /// </summary>
        [Browsable(false)]
        public override string PlatformName
        {
            // Same value as PoName.
            get { return this.PoName; }
        }

        /// <summary>
        /// Gets the platform type.
        /// </summary>
        [Browsable(false)]
        public override PfmPlatformType PlatformType
        {
            // Comes from the base ProvidedPlatformType.
            get { return this.ProvidedPlatformType; }
        }

        /// <summary>
        /// Gets the platform registration info.
        /// </summary>
        [Browsable(false)]
        public override IPlatformRegistrationInfo RegistrationInfo
        {
            // Delegates to GetRegistrationInfo, which derived classes can override.
            get { return this.GetRegistrationInfo(); }
        }

        /// <summary>
        /// Gets a service by interface GUID; a COMException gives null, and the cast of null gives
        /// null for interface types.
        /// </summary>
        private T GetFromServiceProvider<T>()
        {
            var sp = this.ServiceProvider;
            object service = null;
            try
            {
                // The lookup key is the GUID of the requested interface type.
                service = sp.GetService(typeof(T).GUID);
            }
            catch (COMException)
            {
                //do nothing, COMException is raised when fail to get service
            }

            return (T)service;
        }

        protected ISequenceController getSequenceController()
        {
            // The sequence controller is obtained through the service provider each time.
            return GetFromServiceProvider<ISequenceController>();
        }

        protected ICSCContext GetCurrentCSCContext()
        {
            // Null when there is no sequence controller or it has no current context; the
            // measurement methods then fall back to HandleStack.
            return this.getSequenceController()?.CurrentContext ?? null;
        }

        private RasterServiceProvider rasterServiceProvider
        {
            get
            {
                // Each read builds a new provider object around a fresh service provider instance.
                var serviceProvider = new torneTec.Common.ServiceProvider.ServiceProvider();
                var varDescM = (ControlDesk.VariablesManagementInterfaces.IVariablesManagement)serviceProvider.GetService(typeof(ControlDesk.VariablesManagementInterfaces.IVariablesManagement).GUID);
                // When no legacy raster service is registered, one is created from the variables
                // management service and registered.
                var legacyRSService = serviceProvider.GetService<LegacyRasterService.Interfaces.ILegacyRasterService>();
                if (legacyRSService is null)
                {
                    var newLegacyRSService = new LegacyRasterService.LegacyRasterService(varDescM);
                    serviceProvider.RegisterService<LegacyRasterService.Interfaces.ILegacyRasterService, LegacyRasterService.LegacyRasterService>(newLegacyRSService);
                    legacyRSService = newLegacyRSService;
                }
                // The legacy service is handed over as its configurator interface; the cast throws
                // if the registered service does not implement it.
                return new RasterServiceProvider((LegacyRasterService.Interfaces.ILegacyRasterServiceConfigurator)legacyRSService);
            }
        }

        public void CreateRasterService(IVDVariableDescription variableDescription, torneTec.ControlDeskSequenceController.Interfaces.Context.ICSCContextCreateRasterService context)
        {
            // The derived class supplies the raster providers for this description, and the base
            // implementation supplies none.
            var rasterProviders = this.GetRasterProvider(variableDescription);
            this.rasterService = this.rasterServiceProvider.CreateRasterService(variableDescription, rasterProviders);
            // The new service is stored for RasterService and also passed to the sequence context.
            context.RasterService = this.rasterService;
        }

        /// <summary>
        /// Get the raster provider for raster service.
        /// Raster services is able to handle the deviceconnection.
        /// It uses the function from the legacy rasterservice (MemoryMappedFileService + Mediator).
        /// </summary>
        /// <param name="variableDescription">The variable description for the caller to identify the raster services.</param>
        /// <returns>The list of RasterProviders, which platform raster supplier can provide raster services with these IRasterProviders.</returns>
        protected virtual System.Collections.Generic.IEnumerable<IRasterProvider> GetRasterProvider(IVDVariableDescription variableDescription)
        {
            // The base platform has no raster providers; derived classes override this.
            return System.Linq.Enumerable.Empty<IRasterProvider>();
        }

        public void RemoveRasterService(IVDVariableDescription variableDescription)
        {
            // Removal goes through a newly built raster service provider, not the one used to
            // create the service.
            this.rasterServiceProvider.RemoveRasterService(variableDescription);
        }

        public virtual IDSNavigatorItem7 GetParentNavigatorItemForVariableDescription(IVariableDescriptionContainer variableDescription)
        {
            // The direct cast throws InvalidCastException if the feature is of another type.
            var projectExperiment = (IProjectExperimentHelper)FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderProjectExperimentSupport);
            if (!projectExperiment.IsPlatformInExperiment(this))
            {
                // A platform that is not part of the experiment has no parent item, so this throws
                // InvalidOperationException.
                throw new InvalidOperationException();
            }
            return projectExperiment.GetCorrespondingPlatformItem(this, false) as IDSNavigatorItem7;
        }

        public virtual bool SupportVariableDescription(IVariableDescriptionContainer variableDescriptionContainer)
        {
            // Accepts every variable description container.
            return true;
        }
    }
}
