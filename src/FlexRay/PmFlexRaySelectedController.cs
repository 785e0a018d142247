/*
 * Holds a FlexRay selection that is either a live controller or an offline configuration; the
 * setters keep at most one of them non-null. COM clients use the explicit interface getters, which
 * move the call onto the STA thread through the invoker when needed, then read the public
 * properties inside an AutomationFlag scope. ToString reports whichever side is set.
 */
namespace torneTec.PlatformObjects.FlexRay
{
    using torneTec.Common.Automation;
    using torneTec.PlatformManagement.Automation;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    [ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true), ComDefaultInterface(typeof(IPmFlexRaySelectedController))]
    public class PmFlexRaySelectedController : IPmFlexRaySelectedController
    {
        private STAInvoker m_STAInvoker = new STAInvoker();

        IPmFlexRayOfflineConfiguration IPmFlexRaySelectedController.OfflineConfiguration
        {
            get
            {
                // Off the invoker's thread, the wrapped lambda calls this same getter again
                // through the invoker, and that call's result is returned.
                if (this.m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmFlexRayOfflineConfiguration> method =
                        new STAInvoker.STACallWrapper<IPmFlexRayOfflineConfiguration>(() => ((IPmFlexRaySelectedController)this).OfflineConfiguration);

                    return this.m_STAInvoker.Call<IPmFlexRayOfflineConfiguration>(method);
                }

                IPmFlexRayOfflineConfiguration offlineConfiguration;
                // The flag covers only the read of the public property; the using block disposes
                // it even if the read throws.
                using (new AutomationFlag(true))
                {
                    offlineConfiguration = this.OfflineConfiguration;
                }

                return offlineConfiguration;
            }
        }

        IPmFlexRayController IPmFlexRaySelectedController.Controller
        {
            get
            {
                // Same marshalling as the OfflineConfiguration getter above.
                if (this.m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmFlexRayController> method =
                        new STAInvoker.STACallWrapper<IPmFlexRayController>(() => ((IPmFlexRaySelectedController)this).Controller);

                    return this.m_STAInvoker.Call<IPmFlexRayController>(method);
                }

                IPmFlexRayController controller;
                using (new AutomationFlag(true))
                {
                    controller = this.Controller;
                }

                return controller;
            }
        }

        /// <summary>
        /// Both selections start null, so ToString yields the default resource string until a
        /// setter runs.
        /// </summary>
        public PmFlexRaySelectedController(DeviceExtensionBase basePlatform)
        {
            this.m_BasePlatform = basePlatform;
            this.m_Controller = null;
            this.m_OfflineConfiguration = null;
        }

        public override string ToString()
        {
            // The controller is checked first, but since the setters leave at most one side set,
            // order matters only for the null fallback.
            if (this.Controller != null)
            {
                return this.Controller.ToString();
            }
            if (this.OfflineConfiguration != null)
            {
                return this.OfflineConfiguration.ToString();
            }
            return Common.Resources.CommonResources.IDS_DEFAULT_VALUE;
        }

        private DeviceExtensionBase m_BasePlatform;
        private PmFlexRayController m_Controller;
        private PmFlexRayOfflineConfiguration m_OfflineConfiguration;

        public PmFlexRayController Controller
        {
            get
            {
                return this.m_Controller;
            }
            set
            {
                this.m_Controller = value;
                // Selecting a controller drops any offline configuration; assigning null here
                // clears both sides.
                this.m_OfflineConfiguration = null;
            }
        }

        public PmFlexRayOfflineConfiguration OfflineConfiguration
        {
            get
            {
                return this.m_OfflineConfiguration;
            }
            set
            {
                this.m_OfflineConfiguration = value;
                // Mirrors the Controller setter: an offline configuration replaces any selected
                // controller.
                this.m_Controller = null;
            }
        }
    }
}
