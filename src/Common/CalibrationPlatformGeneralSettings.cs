using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects.Common
{
    /// <summary>
    /// Class defining the general settings options of a calibration platforms.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComDefaultInterface(typeof(IPmCalibrationPlatformGeneralSettings))]
    [ComVisible(true)]
    public class CalibrationPlatformGeneralSettings : GeneralSettingsBase, IPmCalibrationPlatformGeneralSettings
    {
        /// <summary>
        /// The object that implements the invokation of an automation method in the STA thread.
        /// </summary>
        private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();

        #region Constructor
        /// <summary>
        /// Initializes the general settings.
        /// </summary>
        /// <param name="platform">
        /// The assigned DeviceExtensionBase object.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <i>platform</i> equals nothing.
        /// </exception>
        public CalibrationPlatformGeneralSettings(DeviceExtensionBase platform)
            : base(platform)
        {
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the behavior regarding the automatic reconnection of rapid prototype devices.
        /// </summary>
        /// <value>
        /// The behavior regarding the automatic reconnection of rapid prototype devices.
        /// </value>
        /// <exception cref="System.ArgumentNullException">
        /// The specified set value is <b>null</b>.
        /// </exception>
        [Browsable(true)]
        public override AutomaticReconnectBehavior AutomaticReconnectBehavior
        {
            // This override adds nothing but [Browsable(true)] so the property grid lists it.
            // Reads and writes pass straight to the base, including the null check the base
            // documents.
            get
            {
                return base.AutomaticReconnectBehavior;
            }
            set
            {
                base.AutomaticReconnectBehavior = value;
            }
        }

        /// <summary>
        /// Specifies whether the user has to confirm that a software unit switches its
        /// inner page while experiment is running. The switch itself will only be prevented if
        /// the calibration platform or the software unit returns <b>false</b> in the
        /// <see cref="ISoftwareUnitCalibrationSupport.OnPageSwitch">OnPageSwitch</see>
        /// method.
        /// </summary>
        /// <value>
        /// <b>True</b> if the user has to confirm the page switch while experiment is running,
        /// otherwise <b>false</b>.
        /// </value>
        /// <exception cref="System.ArgumentException">
        /// You are not an automation user.
        /// </exception>
        [Browsable(true)]
        public override bool ConfirmAutomaticPageSwitch
        {
            // This is a pass-through to the base, as for AutomaticReconnectBehavior; the override
            // carries only the grid attribute.
            get
            {
                return base.ConfirmAutomaticPageSwitch;
            }
            set
            {
                base.ConfirmAutomaticPageSwitch = value;
            }
        }

        /// <summary>
        /// Gets or sets the behavior regarding calibration ECU variables
        /// with additional private and public calibration or measurement access.
        /// </summary>
        /// <value>
        /// <b>True</b> if ECU variable values returned from the ECU have to be cross read,
        /// otherwise <b>false</b>. The default value is the currently configured value regarding cross reading.
        /// </value>
        [Browsable(true)]
        public override bool CrossRead
        {
            // This is a pass-through to the base; only the grid attribute is added.
            get
            {
                return base.CrossRead;
            }
            set
            {
                base.CrossRead = value;
            }
        }

        /// <summary>
        /// Specifies whether the configured status information should be displayed in the status bar.
        /// </summary>
        /// <value>
        /// <b>True</b> if a status information is set for the current active page and this status
        /// information should be displayed in the status bar, otherwise <b>false</b>.
        /// </value>
        /// <exception cref="System.ArgumentException">
        /// You are not an automation user.
        /// </exception>
        [Browsable(true)]
        public override bool DisplayStatusInformation
        {
            // This is a pass-through to the base; only the grid attribute is added.
            get
            {
                return base.DisplayStatusInformation;
            }
            set
            {
                base.DisplayStatusInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets the inner page of the software units that will be shown when calibration
        /// experiment will be (re-)started.
        /// </summary>
        /// <value>
        /// The initial inner page of the software units that will be shown when calibration
        /// experiment will be (re-)started.
        /// </value>
        /// <exception cref="System.ArgumentException">
        /// <para>
        /// Automation user uses the UI configuration, calibration experiment is running.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// UI user uses the automation, calibration experiment is running or calibration experiment
        /// is running in an IMCS project and this platform is stored in this project and uses
        /// backup strategy.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// The set value explicitly uses a variant.
        /// </para>
        /// </exception>
        [Browsable(true)]
        [DependencyBindings("132B47EF-8C88-4dce-A20B-1C8F24CAB9F2", PageConcept.Variants)]
        public override InitialPageType InitialPage
        {
            // May return LastUsedPage even after another page was set, because of the coercion in
            // the setter.
            get
            {
                return base.InitialPage;
            }
            set
            {
                // Work on a copy so the non-Variants branch can replace the value while the
                // parameter stays as passed.
                InitialPageType newValue = value;
                // Only platforms using the Variants page concept accept a chosen initial page. On
                // any other concept only LastUsedPage reaches the base: an automated platform
                // rejects a value that explicitly uses a variant and an interactive one stores
                // LastUsedPage instead.
                if (PageConcept.Variants != DeviceExtension.PageConcept)
                {
                    if (DeviceExtension.IsAutomated && InitialPageType.LastUsedPage != value)
                    {
                        // Automated callers get an ArgumentException with no message, so a script
                        // sees the refusal instead of finding a different value stored.
                        throw new ArgumentException();
                    }
                    else
                    {
                        // Interactive edits are coerced instead of rejected, so the property grid
                        // always ends with a storable value. For example, picking any page on a
                        // non-Variants platform leaves LastUsedPage stored.
                        newValue = InitialPageType.LastUsedPage;
                    }
                }
                // Reached with the caller's value under Variants and with LastUsedPage otherwise;
                // an automated non-Variants value that uses a variant has already thrown.
                base.InitialPage = newValue;
            }
        }

        /// <summary>
        /// Gets or sets the behavior regarding the usage of the online calibration
        /// mechanism when a running calibration experiment resumes after a stop or a break.
        /// </summary>
        /// <value>
        /// The behavior regarding the usage of the mechanism preventing the loss of
        /// calibrated parameter values when a running experiment resumes after a stop or a break.
        /// </value>
        [Browsable(true)]
        public override OnlineCalibrationBehavior ResumeOnlineCalibrationBehavior
        {
            // This is a pass-through to the base; only the grid attribute is added.
            get
            {
                return base.ResumeOnlineCalibrationBehavior;
            }
            set
            {
                base.ResumeOnlineCalibrationBehavior = value;
            }
        }

        /// <summary>
        /// Gets or sets the behavior regarding the usage of the online calibration
        /// mechanism in online calibration mode.
        /// </summary>
        /// <value>
        /// The behavior regarding the usage of the mechanism preventing the loss of
        /// calibrated parameter values in online calibration mode.
        /// </value>
        [Browsable(true)]
        public override OnlineCalibrationBehavior StartOnlineCalibrationBehavior
        {
            // This is a pass-through to the base; only the grid attribute is added.
            get
            {
                return base.StartOnlineCalibrationBehavior;
            }
            set
            {
                base.StartOnlineCalibrationBehavior = value;
            }
        }

        /// <summary>
        /// Specifies whether two visible software units refering the same ECU variable refer
        /// to the same variable page.
        /// </summary>
        /// <value>
        /// <b>True</b> if two visible software units refering the same ECU variable refer
        /// to the same variable page, otherwise <b>false</b>.
        /// </value>
        /// <exception cref="System.ArgumentException">
        /// You are not an automation user.
        /// </exception>
        [Browsable(true)]
        public override bool VerifyPageConsistency
        {
            // This is a pass-through to the base; only the grid attribute is added.
            get
            {
                return base.VerifyPageConsistency;
            }
            set
            {
                base.VerifyPageConsistency = value;
            }
        }
        #endregion Properties

        #region Automation interfaces

        /// <summary>
        /// Returns the value of the <see cref="GeneralSettingsBase.ConfirmAutomaticPageSwitch">
        /// ConfirmAutomaticPageSwitch</see> property.
        /// </summary>
        /// <value>
        /// The value of the <see cref="GeneralSettingsBase.ConfirmAutomaticPageSwitch">
        /// ConfirmAutomaticPageSwitch</see> property.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The calibration platform manager forbids configuration changes.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// A platform or a platform tool is active.
        /// </para>
        /// </exception>
        bool IPmCalibrationPlatformGeneralSettings.ConfirmAutomaticPageSwitch
        {
            get
            {
                // Calls arriving on a thread other than the STA thread are forwarded; only the STA
                // thread reads the setting.
                if (m_STAInvoker.InvokeRequired)
                {
                    // CreateDelegate binds by method name. An explicit interface accessor is
                    // emitted under its interface-qualified name, so this string must match the
                    // interface's namespace, its name and the accessor exactly. A rename anywhere
                    // in that path compiles but makes CreateDelegate throw an ArgumentException at
                    // run time. The bound method is this same getter, which runs again on the STA
                    // thread, where InvokeRequired is false, so it takes the local path.
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<bool> callWrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.get_ConfirmAutomaticPageSwitch");
                    return m_STAInvoker.Call<bool>(callWrapper);
                }
                // The flag marks the read as an automation call for as long as the using block
                // lasts. Disposal clears that state even when the property throws.
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // This resolves to the public override, not to this explicit member, because
                    // an explicit implementation cannot be reached by simple name. There is no
                    // recursion here.
                    return ConfirmAutomaticPageSwitch;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The delegate type must match the set accessor's signature: one bool
                    // parameter and no result. A mismatch also fails only at run time, inside
                    // CreateDelegate.
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool> callWrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.set_ConfirmAutomaticPageSwitch");
                    m_STAInvoker.Call<bool>(callWrapper, value);
                    // Return so that the lock check and the assignment below run once, on the STA
                    // thread only.
                    return;
                }
                // The flag is raised before the lock check, so an exception from the check also
                // leaves through the using block and clears the flag.
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data;
                    // The lock is published process-wide as AppDomain data under this key. It
                    // blocks only when the entry is an object array of exactly two elements whose
                    // first element is the bool false. A missing entry, an array of another length
                    // or a first element of true lets the change through.
                    if ((null != (data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[])) &&
                        (2 == data.Length) && (data[0] is bool) && (false == (bool)data[0]))
                    {
                        // The second element must also be a string for the change to be blocked.
                        // For example, { false, "locked" } throws with the message "locked", while
                        // { false, null }, { false, 5 } and { true, "locked" } all go on to set
                        // the value.
                        string explanation = data[1] as string;
                        if (null != explanation)
                        {
                            throw new InvalidOperationException(explanation);
                        }
                    }
                    // The assignment happens only after the lock check and inside the flag scope,
                    // so the write runs as an automation call. Getters never consult the lock.
                    ConfirmAutomaticPageSwitch = value;
                }
            }
        }

        /// <summary>
        /// Returns the value of the <see cref="GeneralSettingsBase.VerifyPageConsistency">
        /// VerifyPageConsistency</see> property.
        /// </summary>
        /// <value>
        /// The value of the <see cref="GeneralSettingsBase.VerifyPageConsistency">
        /// VerifyPageConsistency</see> property.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The calibration platform manager forbids configuration changes.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// A platform or a platform tool is active.
        /// </para>
        /// </exception>
        bool IPmCalibrationPlatformGeneralSettings.VerifyPageConsistency
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The name string must be the qualified name of this getter. A name copied
                    // from another bool member would bind that member's accessor without any
                    // error, because the delegate type still matches.
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<bool> callWrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.get_VerifyPageConsistency");
                    return m_STAInvoker.Call<bool>(callWrapper);
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return VerifyPageConsistency;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // As above, this string must name this member's set accessor. The delegate
                    // type must fit a void method taking a bool.
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool> callWrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.set_VerifyPageConsistency");
                    m_STAInvoker.Call<bool>(callWrapper, value);
                    return;
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data;
                    // This is the same configuration lock as for ConfirmAutomaticPageSwitch, with
                    // the same rule for which entries block.
                    if ((null != (data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[])) &&
                        (2 == data.Length) && (data[0] is bool) && (false == (bool)data[0]))
                    {
                        string explanation = data[1] as string;
                        if (null != explanation)
                        {
                            throw new InvalidOperationException(explanation);
                        }
                    }
                    // The value is assigned only when the lock entry does not block.
                    VerifyPageConsistency = value;
                }
            }
        }

        /// <summary>
        /// Returns the value of the <see cref="GeneralSettingsBase.InitialPage">
        /// InitialPage</see> property.
        /// </summary>
        /// <value>
        /// The value of the <see cref="GeneralSettingsBase.InitialPage">
        /// InitialPage</see> property.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The calibration platform manager forbids configuration changes.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// A platform or a platform tool is active.
        /// </para>
        /// </exception>
        InitialPageType IPmCalibrationPlatformGeneralSettings.InitialPage
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The delegate type carries InitialPageType. A bool wrapper here would fail in
                    // CreateDelegate because the return types differ.
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<InitialPageType> callWrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapper<InitialPageType>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<InitialPageType>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.get_InitialPage");
                    return m_STAInvoker.Call<InitialPageType>(callWrapper);
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return InitialPage;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The parameter type of the wrapper must be InitialPageType to fit the set
                    // accessor.
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<InitialPageType> callWrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<InitialPageType>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<InitialPageType>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.set_InitialPage");
                    m_STAInvoker.Call<InitialPageType>(callWrapper, value);
                    return;
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data;
                    // This is the same lock as the other setters. It is checked before the
                    // page-concept rule of the public setter.
                    if ((null != (data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[])) &&
                        (2 == data.Length) && (data[0] is bool) && (false == (bool)data[0]))
                    {
                        string explanation = data[1] as string;
                        if (null != explanation)
                        {
                            throw new InvalidOperationException(explanation);
                        }
                    }
                    // Going through the public InitialPage setter means the Variants rule still
                    // applies after the lock has passed. A non-Variants platform can therefore
                    // refuse or coerce the value even when configuration is allowed.
                    InitialPage = value;
                }
            }
        }

        /// <summary>
        /// Returns the value of the <see cref="GeneralSettingsBase.CrossRead">
        /// CrossRead</see> property.
        /// </summary>
        /// <value>
        /// The value of the <see cref="GeneralSettingsBase.CrossRead">
        /// CrossRead</see> property.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The calibration platform manager forbids configuration changes.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// A platform or a platform tool is active.
        /// </para>
        /// </exception>
        bool IPmCalibrationPlatformGeneralSettings.CrossRead
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // This string must name the CrossRead getter; other bool accessors would bind
                    // just as silently.
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<bool> callWrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.get_CrossRead");
                    return m_STAInvoker.Call<bool>(callWrapper);
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return CrossRead;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // This string must name the CrossRead setter.
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool> callWrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.set_CrossRead");
                    m_STAInvoker.Call<bool>(callWrapper, value);
                    return;
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data;
                    // This is the same configuration lock as the other setters.
                    if ((null != (data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[])) &&
                        (2 == data.Length) && (data[0] is bool) && (false == (bool)data[0]))
                    {
                        string explanation = data[1] as string;
                        if (null != explanation)
                        {
                            throw new InvalidOperationException(explanation);
                        }
                    }
                    CrossRead = value;
                }
            }
        }

        /// <summary>
        /// Returns the value of the <see cref="GeneralSettingsBase.DisplayStatusInformation">
        /// DisplayStatusInformation</see> property.
        /// </summary>
        /// <value>
        /// The value of the <see cref="GeneralSettingsBase.DisplayStatusInformation">
        /// DisplayStatusInformation</see> property.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The calibration platform manager forbids configuration changes.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// A platform or a platform tool is active.
        /// </para>
        /// </exception>
        bool IPmCalibrationPlatformGeneralSettings.DisplayStatusInformation
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // This string must name the DisplayStatusInformation getter.
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<bool> callWrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.get_DisplayStatusInformation");
                    return m_STAInvoker.Call<bool>(callWrapper);
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return DisplayStatusInformation;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // This string must name the DisplayStatusInformation setter.
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool> callWrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.set_DisplayStatusInformation");
                    m_STAInvoker.Call<bool>(callWrapper, value);
                    return;
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data;
                    // This is the same configuration lock as the other setters.
                    if ((null != (data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[])) &&
                        (2 == data.Length) && (data[0] is bool) && (false == (bool)data[0]))
                    {
                        string explanation = data[1] as string;
                        if (null != explanation)
                        {
                            throw new InvalidOperationException(explanation);
                        }
                    }
                    DisplayStatusInformation = value;
                }
            }
        }

        /// <summary>
        /// Returns the value of the <see cref="GeneralSettingsBase.ResumeOnlineCalibrationBehavior">
        /// ResumeOnlineCalibrationBehavior</see> property.
        /// </summary>
        /// <value>
        /// The value of the <see cref="GeneralSettingsBase.ResumeOnlineCalibrationBehavior">
        /// ResumeOnlineCalibrationBehavior</see> property.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The calibration platform manager forbids configuration changes.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// A platform or a platform tool is active.
        /// </para>
        /// </exception>
        OnlineCalibrationBehavior IPmCalibrationPlatformGeneralSettings.ResumeOnlineCalibrationBehavior
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The delegate type carries OnlineCalibrationBehavior and must match this
                    // getter's return type.
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<OnlineCalibrationBehavior> callWrapper =
                        (torneTec.Common.Automation.STAInvoker.STACallWrapper<OnlineCalibrationBehavior>)Delegate.CreateDelegate(
                            typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<OnlineCalibrationBehavior>), this,
                            "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.get_ResumeOnlineCalibrationBehavior");
                    return m_STAInvoker.Call<OnlineCalibrationBehavior>(callWrapper);
                }
                else
                {
                    // This if/else form behaves the same as the early return used by the members
                    // above: the local read runs only on the STA thread.
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        return ResumeOnlineCalibrationBehavior;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // This string must name the ResumeOnlineCalibrationBehavior setter. The Start
                    // member has the same delegate type, so swapping the two names would compile
                    // and bind without error.
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<OnlineCalibrationBehavior> callWrapper =
                        (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<OnlineCalibrationBehavior>)Delegate.CreateDelegate(
                            typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<OnlineCalibrationBehavior>), this,
                            "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.set_ResumeOnlineCalibrationBehavior");
                    // No return is needed here; the else branch keeps the lock check and
                    // assignment off this path.
                    m_STAInvoker.Call<OnlineCalibrationBehavior>(callWrapper, value);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        object[] data;
                        // This is the same configuration lock as the other setters.
                        if ((null != (data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[])) &&
                            (2 == data.Length) && (data[0] is bool) && (false == (bool)data[0]))
                        {
                            string explanation = data[1] as string;
                            if (null != explanation)
                            {
                                throw new InvalidOperationException(explanation);
                            }
                        }
                        ResumeOnlineCalibrationBehavior = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of the <see cref="GeneralSettingsBase.AutomaticReconnectBehavior">
        /// AutomaticReconnectBehavior</see> property.
        /// </summary>
        /// <value>
        /// The value of the <see cref="GeneralSettingsBase.AutomaticReconnectBehavior">
        /// AutomaticReconnectBehavior</see> property.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The calibration platform manager forbids configuration changes.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// A platform or a platform tool is active.
        /// </para>
        /// </exception>
        AutomaticReconnectBehavior IPmCalibrationPlatformGeneralSettings.AutomaticReconnectBehavior
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The delegate type carries AutomaticReconnectBehavior and must match this
                    // getter's return type.
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<AutomaticReconnectBehavior> callWrapper =
                        (torneTec.Common.Automation.STAInvoker.STACallWrapper<AutomaticReconnectBehavior>)Delegate.CreateDelegate(
                            typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<AutomaticReconnectBehavior>), this,
                            "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.get_AutomaticReconnectBehavior");
                    return m_STAInvoker.Call<AutomaticReconnectBehavior>(callWrapper);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        return AutomaticReconnectBehavior;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // This string must name the AutomaticReconnectBehavior setter.
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<AutomaticReconnectBehavior> callWrapper =
                        (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<AutomaticReconnectBehavior>)Delegate.CreateDelegate(
                            typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<AutomaticReconnectBehavior>), this,
                            "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.set_AutomaticReconnectBehavior");
                    m_STAInvoker.Call<AutomaticReconnectBehavior>(callWrapper, value);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        object[] data;
                        // This is the same configuration lock as the other setters.
                        if ((null != (data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[])) &&
                            (2 == data.Length) && (data[0] is bool) && (false == (bool)data[0]))
                        {
                            string explanation = data[1] as string;
                            if (null != explanation)
                            {
                                throw new InvalidOperationException(explanation);
                            }
                        }
                        AutomaticReconnectBehavior = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of the <see cref="GeneralSettingsBase.StartOnlineCalibrationBehavior">
        /// StartOnlineCalibrationBehavior</see> property.
        /// </summary>
        /// <value>
        /// The value of the <see cref="GeneralSettingsBase.StartOnlineCalibrationBehavior">
        /// StartOnlineCalibrationBehavior</see> property.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The calibration platform manager forbids configuration changes.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// A platform or a platform tool is active.
        /// </para>
        /// </exception>
        OnlineCalibrationBehavior IPmCalibrationPlatformGeneralSettings.StartOnlineCalibrationBehavior
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // This string must name the StartOnlineCalibrationBehavior getter and not the
                    // Resume one, which has the same delegate type.
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<OnlineCalibrationBehavior> callWrapper =
                        (torneTec.Common.Automation.STAInvoker.STACallWrapper<OnlineCalibrationBehavior>)Delegate.CreateDelegate(
                            typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<OnlineCalibrationBehavior>), this,
                            "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.get_StartOnlineCalibrationBehavior");
                    return m_STAInvoker.Call<OnlineCalibrationBehavior>(callWrapper);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        return StartOnlineCalibrationBehavior;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // This string must name the StartOnlineCalibrationBehavior setter.
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<OnlineCalibrationBehavior> callWrapper =
                        (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<OnlineCalibrationBehavior>)Delegate.CreateDelegate(
                            typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<OnlineCalibrationBehavior>), this,
                            "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformGeneralSettings.set_StartOnlineCalibrationBehavior");
                    m_STAInvoker.Call<OnlineCalibrationBehavior>(callWrapper, value);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        object[] data;
                        // This is the same configuration lock as the other setters.
                        if ((null != (data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[])) &&
                            (2 == data.Length) && (data[0] is bool) && (false == (bool)data[0]))
                        {
                            string explanation = data[1] as string;
                            if (null != explanation)
                            {
                                throw new InvalidOperationException(explanation);
                            }
                        }
                        StartOnlineCalibrationBehavior = value;
                    }
                }
            }
        }

        /// <summary>
        /// Specifies whether this system supports the specified
        /// <see cref="GeneralSettingsBase.ResumeOnlineCalibrationBehavior">
        /// ResumeOnlineCalibrationBehavior</see> of the calibration platform.
        /// </summary>
        /// <param name="behavior">
        /// The online calibration behavior whose support is determined.
        /// </param>
        /// <returns>
        /// <b>True</b> if the specified behavior is supported, otherwise <b>false</b>.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// The specified behavior is unknown.
        /// </exception>
        /// <seealso cref="GeneralSettingsBase.ResumeOnlineCalibrationBehavior">
        /// ResumeOnlineCalibrationBehavior</seealso>
        bool IPmCalibrationPlatformGeneralSettings.SupportsResumeOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // Unlike the property accessors, this builds the delegate from a method group, so
                // the compiler checks the target. The cast to the interface selects this explicit
                // method, which runs again on the STA thread.
                torneTec.Common.Automation.STAInvoker.STACallWrapper<bool, OnlineCalibrationBehavior> callWrapper =
                    new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool, OnlineCalibrationBehavior>(
                        ((IPmCalibrationPlatformGeneralSettings)this).SupportsResumeOnlineCalibrationBehavior);
                // The behavior argument is handed on to the re-entered call unchanged.
                return m_STAInvoker.Call<bool, OnlineCalibrationBehavior>(callWrapper, behavior);
            }
            else
            {
                // This is a query, so no configuration lock is checked; it runs only inside the
                // automation flag.
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // This calls the class's own SupportsResumeOnlineCalibrationBehavior, not this
                    // interface method, so there is no recursion.
                    return SupportsResumeOnlineCalibrationBehavior(behavior);
                }
            }
        }

        /// <summary>
        /// Specifies whether this system supports the specified
        /// <see cref="GeneralSettingsBase.StartOnlineCalibrationBehavior">
        /// StartOnlineCalibrationBehavior</see> of the calibration platform.
        /// </summary>
        /// <param name="behavior">
        /// The online calibration behavior whose support is determined.
        /// </param>
        /// <returns>
        /// <b>True</b> if the specified behavior is supported, otherwise <b>false</b>.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// The specified behavior is unknown.
        /// </exception>
        /// <seealso cref="GeneralSettingsBase.StartOnlineCalibrationBehavior">
        /// StartOnlineCalibrationBehavior</seealso>
        bool IPmCalibrationPlatformGeneralSettings.SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // This is the same method-group binding as for the Resume query, cast to the
                // interface so the explicit Start method is re-entered.
                torneTec.Common.Automation.STAInvoker.STACallWrapper<bool, OnlineCalibrationBehavior> callWrapper =
                    new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool, OnlineCalibrationBehavior>(
                        ((IPmCalibrationPlatformGeneralSettings)this).SupportsStartOnlineCalibrationBehavior);
                return m_STAInvoker.Call<bool, OnlineCalibrationBehavior>(callWrapper, behavior);
            }
            else
            {
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // This calls the class's own SupportsStartOnlineCalibrationBehavior; like the
                    // Resume query it takes no configuration lock.
                    return SupportsStartOnlineCalibrationBehavior(behavior);
                }
            }
        }
        #endregion
    }
}
