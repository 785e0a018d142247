/*
 * Creates raster services from a set of providers and registers each one with the legacy
 * configurator under its variable description. Removal unregisters by that same description.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.VariableFramework.RasterService.Core;
using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
using torneTec.LegacyRasterService.Interfaces;

namespace torneTec.PlatformObjects.RasterServices
{
    public class RasterServiceProvider
    {
        private readonly ILegacyRasterServiceConfigurator legacyRasterService;

        public RasterServiceProvider(ILegacyRasterServiceConfigurator legacyRasterService)
        {
            // A null configurator fails at construction with ArgumentException, so the other
            // methods can use the field without checks.
            this.legacyRasterService = legacyRasterService ?? throw new ArgumentException();
        }

        public torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer.IRasterService CreateRasterService(IVDVariableDescription variableDescription, IEnumerable<IRasterProvider> rasterProviders)
        {
            var rasterService = new RasterService(rasterProviders);
            // The service is registered before it is returned, so the caller holds the same
            // instance the configurator keeps.
            this.legacyRasterService.Add(variableDescription, rasterService);
            return rasterService;
        }

        public void RemoveRasterService(IVDVariableDescription variableDescription)
        {
            this.legacyRasterService.Remove(variableDescription);
        }
    }
}
