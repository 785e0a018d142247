//-------------------------------------------------------------------------------
// BasePlatform.cs
//
// File description
//    Contains the base class of all platform objects.
//
//-------------------------------------------------------------------------------
namespace torneTec.PlatformManagement.PlatformObjects
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml;
    using torneTec.Common.Automation;
    using torneTec.Common.MessageHandler.MessageWrapper;
    using torneTec.Common.ServiceProviderInterfaces;
    using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
    using torneTec.InterfaceDefinitions.PlatformManagement;

    /// <summary>
    /// Base class of all platform objects: what the platform management sees of a platform (names,
    /// internal interfaces, properties, tree, events) and the services a platform gets in Create.
    /// </summary>
    public abstract class BasePlatform : IPlatformObject, IPlatformObjectEvents, IPlatformProperties, IExtensionInformation, IDisposable
    {
        /// <summary>
        /// The result of a device call that succeeded.
        /// </summary>
        protected const int S_OK = 0;

        /// <summary>
        /// The sub-module number of the platform base in messages.
        /// </summary>
        private const int SubModuleNumber = 2001;

        /// <summary>
        /// The unique name of the platform.
        /// </summary>
        protected string m_PlatformName = string.Empty;

        /// <summary>
        /// The host's services; set in Create.
        /// </summary>
        protected ISpServiceProvider m_serviceProvider;

        private MessageWrapper messageWrapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasePlatform"/> class.
        /// </summary>
        protected BasePlatform()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasePlatform"/> class for deserialization; the
        /// platform's state is read later through <see cref="Deserialize"/>.
        /// </summary>
        /// <param name="info">An object that stores the data.</param>
        /// <param name="context">An object that describes the serialization context.</param>
        protected BasePlatform(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Disposes the platform when it was not disposed before it became garbage.
        /// </summary>
        ~BasePlatform()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Occurs when the platform's properties have changed.
        /// </summary>
        public event EventHandler<EventArgs> OnUpdate;

        /// <summary>
        /// Occurs when the platform's tree has to be built again.
        /// </summary>
        public event EventHandler<EventArgs> OnRecreate;

        /// <summary>
        /// Occurs when the platform became dirty.
        /// </summary>
        public virtual event EventHandler<PlatformDirtyEventArgs> OnPlatformDirty;

        /// <summary>
        /// Gets or sets the unique name of the platform.
        /// </summary>
        [Browsable(false)]
        public abstract string PoName { get; set; }

        /// <summary>
        /// Gets or sets the name of the platform in the experiment.
        /// </summary>
        [Browsable(false)]
        public abstract string PoExperimentName { get; set; }

        /// <summary>
        /// Gets or sets the display name of the platform.
        /// </summary>
        [Browsable(false)]
        public abstract string PoDisplayName { get; set; }

        /// <summary>
        /// Gets the internal interfaces, i.e. the device object, of the platform.
        /// </summary>
        [Browsable(false)]
        public abstract object PoInternalInterfaces { get; }

        /// <summary>
        /// Gets or sets whether the platform is active in the experiment.
        /// </summary>
        [Browsable(false)]
        public bool PoActive { get; set; } = true;

        /// <summary>
        /// Gets the platform type the platform provides.
        /// </summary>
        [Browsable(false)]
        public abstract PfmPlatformType ProvidedPlatformType { get; }

        /// <summary>
        /// Gets the name of the platform.
        /// </summary>
        [Browsable(false)]
        public abstract string PlatformName { get; }

        /// <summary>
        /// Gets the platform type.
        /// </summary>
        [Browsable(false)]
        public abstract PfmPlatformType PlatformType { get; }

        /// <summary>
        /// Gets the platform registration info.
        /// </summary>
        [Browsable(false)]
        public abstract IPlatformRegistrationInfo RegistrationInfo { get; }

        /// <summary>
        /// Gets the platform tree for the navigator.
        /// </summary>
        [Browsable(false)]
        public abstract IPlatformTree PlatformTree { get; }

        /// <summary>
        /// Gets the feature manager handed to Create.
        /// </summary>
        [Browsable(false)]
        protected internal IFeatureManager FeatureManager { get; private set; }

        /// <summary>
        /// Gets the object that serialises the access to the platform.
        /// </summary>
        [Browsable(false)]
        protected object SyncRoot { get; } = new object();

        /// <summary>
        /// Gets a value indicating whether the platform is disposed.
        /// </summary>
        [Browsable(false)]
        protected bool Disposed { get; private set; }

        /// <summary>
        /// Gets the message wrapper through which the platform reports messages.
        /// </summary>
        [Browsable(false)]
        protected MessageWrapper MessageWrapper
        {
            get
            {
                if (this.messageWrapper == null)
                {
                    this.messageWrapper = new MessageWrapper(PlatformManagementConstants.s_PlatformManagement, this.GetSubModuleNumber(), PlatformManagementConstants.GetComponentName());
                }

                return this.messageWrapper;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current call comes from automation.
        /// </summary>
        [Browsable(false)]
        protected bool AutomationCallRunning
        {
            get { return AutomationFlag.IsAutomated; }
        }

        /// <summary>
        /// Creates the platform with the host's feature manager.
        /// </summary>
        /// <param name="featureManager">The feature manager of the host.</param>
        /// <param name="configuration">The configuration; not used here.</param>
        /// <returns>True if the feature manager is usable.</returns>
        public virtual bool Create(object featureManager, object configuration)
        {
            this.FeatureManager = featureManager as IFeatureManager;
            this.m_serviceProvider = new torneTec.Common.ServiceProvider.ServiceProvider();
            return this.FeatureManager != null;
        }

        /// <summary>
        /// Verifies the configuration of the platform.
        /// </summary>
        /// <returns>The error state; the base finds no error.</returns>
        public virtual ErrorStates VerifyConfiguration()
        {
            return ErrorStates.NoError;
        }

        /// <summary>
        /// Provides the wizard pages for the purpose.
        /// </summary>
        /// <param name="purpose">The purpose.</param>
        /// <param name="commandID">The command identifier.</param>
        /// <returns>The pages.</returns>
        public abstract object[] ProvideWizardPages(WizardPurpose purpose, int commandID);

        /// <summary>
        /// Adds a property.
        /// </summary>
        public abstract bool AddProperty(PlatformProperty propertyType, object property);

        /// <summary>
        /// Gets a property.
        /// </summary>
        public abstract bool GetProperty(PlatformProperty propertyType, out object property);

        /// <summary>
        /// Sets a property.
        /// </summary>
        public abstract bool SetProperty(PlatformProperty propertyType, object property);

        /// <summary>
        /// Removes a property.
        /// </summary>
        public abstract bool RemoveProperty(PlatformProperty propertyType);

        /// <summary>
        /// Writes the platform to the stream.
        /// </summary>
        public abstract bool Serialize(object stream);

        /// <summary>
        /// Reads the platform from the stream.
        /// </summary>
        public abstract bool Deserialize(object stream);

        /// <summary>
        /// Refreshes the platform tree for the navigator.
        /// </summary>
        /// <returns>True if the tree was built again.</returns>
        public abstract bool RefreshPlatformTree();

        /// <summary>
        /// Writes the hardware configuration into the support information; the base writes nothing.
        /// </summary>
        /// <param name="parentNode">The node to write into.</param>
        public virtual void SerializeHardware(XmlNode parentNode)
        {
        }

        /// <summary>
        /// Gets whether the platform carries the information; the base carries none.
        /// </summary>
        public virtual bool HasInformation(ExtensionInformation information)
        {
            return false;
        }

        /// <summary>
        /// Gets the information; the base carries none.
        /// </summary>
        public virtual object GetInformation(ExtensionInformation information)
        {
            return null;
        }

        /// <summary>
        /// Releases the platform.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the platform.
        /// </summary>
        /// <param name="disposing">True if called from Dispose, false if called from the finaliser.</param>
        protected virtual void Dispose(bool disposing)
        {
            this.Disposed = true;
        }

        /// <summary>
        /// Gets the sub-module number of the platform in messages.
        /// </summary>
        /// <returns>The sub-module number.</returns>
        protected virtual int GetSubModuleNumber()
        {
            return SubModuleNumber;
        }

        /// <summary>
        /// Raises <see cref="OnUpdate"/>.
        /// </summary>
        protected void OnOnUpdate(object sender, EventArgs e)
        {
            this.OnUpdate?.Invoke(sender, e);
        }

        /// <summary>
        /// Raises <see cref="OnRecreate"/>.
        /// </summary>
        protected void OnOnRecreate(object sender, EventArgs e)
        {
            this.OnRecreate?.Invoke(sender, e);
        }
    }
}
