// Stand-in for the host's service access (torneTec.Common.ServiceProvider, ServiceProviderInterfaces,
// Types.Utilities, TypeFactories), its feature manager service (it refuses every feature), the experiment and platform-name
// services, the reentrancy lock of verify and check-error and the measurement-only mode of a platform.
using System;
using System.Collections.Generic;

namespace torneTec.Common.ServiceProviderInterfaces
{
    public interface ISpServiceProvider
    {
        object GetService(Guid serviceId);
    }
}

namespace torneTec.Common.ServiceProvider
{
    using torneTec.Common.FeatureManager;
    using torneTec.Common.ServiceProviderInterfaces;

    /// <summary>
    /// The process-wide service registry: every instance reads the same services. The feature manager
    /// service is the host's own and cannot be replaced.
    /// </summary>
    public class ServiceProvider : ISpServiceProvider
    {
        public static ServiceProvider Instance { get; } = new ServiceProvider();

        private static readonly Dictionary<Type, object> s_Services = new Dictionary<Type, object>
        {
            { typeof(IDSFeatureManager), new RefusingFeatureManager() },
        };

        /// <summary>The service registered under the interface of that id; an interface without an id has no service.</summary>
        public object GetService(Guid serviceId)
        {
            lock (s_Services)
            {
                foreach (KeyValuePair<Type, object> service in s_Services)
                {
                    if (serviceId != Guid.Empty && service.Key.GUID == serviceId)
                    {
                        return service.Value;
                    }
                }

                return null;
            }
        }

        public T GetService<T>() where T : class
        {
            lock (s_Services)
            {
                return s_Services.TryGetValue(typeof(T), out object service) ? service as T : null;
            }
        }

        public void RegisterService<TInterface, TService>(TService service) where TService : TInterface
        {
            lock (s_Services)
            {
                if (typeof(TInterface) != typeof(IDSFeatureManager))
                {
                    s_Services[typeof(TInterface)] = service;
                }
            }
        }

        /// <summary>No licence here: every feature is refused.</summary>
        private sealed class RefusingFeatureManager : IDSFeatureManager
        {
            public bool IsFeatureEnabled(string identifier) { return false; }
        }
    }

    public class ServiceProviderClass : ServiceProvider { }
}

namespace torneTec.Common.Types.Utilities
{
    /// <summary>The host's services by interface, as registered with the service provider.</summary>
    public static class ServiceAccess
    {
        public static T GetService<T>() where T : class { return new torneTec.Common.ServiceProvider.ServiceProvider().GetService<T>(); }
    }
}

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces.TypeFactories
{
    public static class ObjectFactoryTypeNames
    {
        public const string ServiceProvider = "ServiceProvider";
    }

    public static class Factory
    {
        public static T CreateObjectQualified<T>(string typeName) where T : class
        {
            return typeName == ObjectFactoryTypeNames.ServiceProvider ? new torneTec.Common.ServiceProvider.ServiceProviderClass() as T : null;
        }
    }
}

namespace torneTec.Common.FeatureManager
{
    /// <summary>The host's licence feature manager.</summary>
    public interface IDSFeatureManager
    {
        bool IsFeatureEnabled(string identifier);
    }
}

namespace torneTec.Common.PlatformServices
{
    public delegate void PlatformRenamedHandler(string id, string oldDisplayName, string newDisplayName);

    [System.Runtime.InteropServices.Guid("8835157a-2ad8-41d5-a9cf-515a1f719cae")]
    public interface IPlatformNameProvider { }

    public interface IPlatformNameProviderEvents
    {
        event PlatformRenamedHandler PlatformRenamed;
    }
}

namespace torneTec.ProjectExperimentInternalLib5
{
    public class ProjectExperimentEventArgs : EventArgs { }

    public interface IProjectExperimentSupportEvents
    {
        event EventHandler<ProjectExperimentEventArgs> OnExperimentClosing;
        event EventHandler<ProjectExperimentEventArgs> OnExperimentClosed;
        event EventHandler<ProjectExperimentEventArgs> OnExperimentOpened;
    }

    public interface IProjectExperimentHelper
    {
        bool IsPlatformInExperiment(object platform);
        object GetCorrespondingPlatformItem(object platform, bool create);
    }
}

namespace torneTec.ControlDesk.ReentrancyLib.Sync
{
    /// <summary>Keeps verify and check-error of all platforms from overlapping.</summary>
    public sealed class ReentrancyLock : IDisposable
    {
        private static readonly object s_VerifyAndCheckError = new object();
        private readonly object m_Lock;

        private ReentrancyLock(object lockObject)
        {
            m_Lock = lockObject;
            IsLockHeld = System.Threading.Monitor.TryEnter(m_Lock);
        }

        public bool IsLockHeld { get; private set; }

        public static ReentrancyLock TryGetVerifyAndCheckErrorLock() { return new ReentrancyLock(s_VerifyAndCheckError); }

        public void Dispose()
        {
            if (IsLockHeld)
            {
                IsLockHeld = false;
                System.Threading.Monitor.Exit(m_Lock);
            }
        }
    }
}

namespace torneTec.ControlDesk.Devices.Calibration
{
    public interface ISupportMeasurementOnly
    {
        bool MeasurementOnlyModeEnabled { get; set; }
    }
}
