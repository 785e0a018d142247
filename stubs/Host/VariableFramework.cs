// Stand-in for the host's variable framework: variable descriptions, raster services and the legacy raster
// service registry, and the device-side interfaces a platform offers for them
// (torneTec.Common.VariableFramework, torneTec.Common.BasicVarDesc, torneTec.LegacyRasterService,
// torneTec.ControlDesk.Devices.*, torneTec.Common.VariableServicesInterfaces) and the flight recorder upload
// (torneTec.CmnDSMDMInterfacesLib).
using System;
using System.Collections.Generic;

namespace torneTec.Common.BasicVarDesc
{
    public interface IVDVariableDescription { }
}

namespace torneTec.Common.VariableFramework.VariableDescriptionModel
{
    public interface IVariableDescriptionContainer { }
}

namespace torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer
{
    public interface IRasterService { }
}

namespace torneTec.Common.VariableFramework.RasterService.Interfaces.Provider
{
    public interface IRasterProvider { }
}

namespace torneTec.Common.VariableFramework.RasterService.Core
{
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer;
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;

    /// <summary>A raster service over the rasters of its providers.</summary>
    public class RasterService : IRasterService
    {
        public RasterService(IEnumerable<IRasterProvider> rasterProviders) { RasterProviders = rasterProviders; }

        public IEnumerable<IRasterProvider> RasterProviders { get; }
    }
}

namespace torneTec.ControlDesk.VariablesManagementInterfaces
{
    [System.Runtime.InteropServices.Guid("32735a61-05d2-4aa2-8256-11ace6fad10a")]
    public interface IVariablesManagement { }
}

namespace torneTec.LegacyRasterService.Interfaces
{
    using torneTec.Common.BasicVarDesc;
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer;

    public interface ILegacyRasterService { }

    public interface ILegacyRasterServiceConfigurator
    {
        void Add(IVDVariableDescription variableDescription, IRasterService rasterService);
        void Remove(IVDVariableDescription variableDescription);
    }
}

namespace torneTec.LegacyRasterService
{
    using torneTec.Common.BasicVarDesc;
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer;
    using torneTec.LegacyRasterService.Interfaces;

    /// <summary>The raster services of the variable descriptions.</summary>
    public class LegacyRasterService : ILegacyRasterService, ILegacyRasterServiceConfigurator
    {
        public LegacyRasterService(torneTec.ControlDesk.VariablesManagementInterfaces.IVariablesManagement variablesManagement) { }

        private readonly Dictionary<IVDVariableDescription, IRasterService> m_RasterServices = new Dictionary<IVDVariableDescription, IRasterService>();

        public IReadOnlyDictionary<IVDVariableDescription, IRasterService> RasterServices => m_RasterServices;

        public void Add(IVDVariableDescription variableDescription, IRasterService rasterService) { m_RasterServices[variableDescription] = rasterService; }

        public void Remove(IVDVariableDescription variableDescription) { m_RasterServices.Remove(variableDescription); }
    }
}

namespace torneTec.Common.VariableServicesInterfaces
{
    [System.Runtime.InteropServices.Guid("f44fbdb9-131f-44fb-901b-01eb26e1a2bb")]
    public interface IVsVariableServicesManager
    {
        IVsVariablesManagement VariablesManagement { get; }
    }

    public interface IVsVariablesManagement
    {
        IVsVariableDescriptions GetVariableDescriptionsForPlatform(string experimentName);
    }

    public interface IVsVariableDescriptions
    {
        int Count { get; }
        object AutomationObject { get; }
        IVsVariableDescription Item(int index);
    }

    public interface IVsVariableDescription
    {
        object AutomationObject { get; }
        IVsVariableDescriptionState VariableDescription { get; }
    }

    public interface IVsVariableDescriptionState
    {
        int Active { get; }
    }
}

namespace torneTec.ControlDesk.Devices.Raster
{
    public interface IRasterServiceProvider { }
}

namespace torneTec.ControlDesk.Devices.NavigatorItem
{
    public interface IVariableDescriptionNavigatorItemProvider { }

    public interface IDSNavigatorItem7 { }
}

namespace torneTec.ControlDesk.Devices.VariableDescription
{
    public interface ISupportingVariableDescription { }
}

namespace torneTec.ControlDesk.Devices.Connect
{
    public interface IConnectCapabilities { }
}

namespace torneTec.CmnDSMDMInterfacesLib
{
    /// <summary>Uploads the flight recorder data of a board.</summary>
    [System.Runtime.InteropServices.Guid("3fa4ef08-670c-4177-8db0-f218fa918ed5")]
    public interface IDSMeasurementFlightRecorderUpload
    {
        void Upload(string boardName, string clientIP);
    }
}
