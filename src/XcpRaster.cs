/*
 * Wraps the raster providers of one XCP-connected variable description: an XCP provider, an
 * on-change provider and a default hardware-polling provider, all created over the same variable
 * container. The XCP provider alone depends on the transport layer, and SwitchTransportLayer
 * updates it when the context names a new layer.
 */
using System.Collections.Generic;
using torneTec.Common.MessageHandler;
using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
using torneTec.Common.VariableFramework.RasterService.Provider;
using torneTec.Common.VariableFramework.RasterService.Provider.OnChange;
using torneTec.Common.VariableFramework.RasterService.Provider.Xcp;
using torneTec.Common.VariableFramework.RasterService.Provider.Xcp.TransportLayer;
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.ControlDeskSequenceController.Interfaces;
using torneTec.ExceptionLogger;

namespace torneTec.PlatformObjects
{
    public class XcpRaster
    {
        readonly XcpRasterProvider xcpRasterProvider;
        /// <summary>
        /// The layer captured at construction; each later switch reuses it together with the new
        /// name from the context.
        /// </summary>
        readonly TransportLayer transportLayer;

        public XcpRaster(IMessageHandler messageHandler, IVariableDescriptionContainerPart variableDescription,ITransportLayerInfo transportLayerInfo)
        {
            
            xcpRasterProvider = new XcpRasterProvider(variableDescription, new torneTec.Common.VariableFramework.IFDataAccess.Implementation.IfDataAccessFactory(), messageHandler, transportLayerInfo);
            transportLayer =transportLayerInfo.Layer;

            // Fixed order: XCP, on-change, then hardware polling. The array is built once, so the
            // property always returns the same three instances.
            RasterProvider = new IRasterProvider[] { xcpRasterProvider ,
                 new OnChangeRasterProvider(variableDescription.Container),
                 torneTec.Common.VariableFramework.RasterService.Provider.HardwarePolling.HardwarePollingRasterProviderFactory.CreateDefaultProvider(variableDescription.Container)};
           
        }
            

        public IEnumerable<IRasterProvider> RasterProvider { get; }

        public void SwitchTransportLayer(ICSCContextChangeTransportLayer context)
        {
            // Only the XCP provider is updated; the other two providers do not depend on the
            // transport layer.
            xcpRasterProvider.SetTransportLayer(new TransportLayerInfo(transportLayer, context.NewTransportLayerName));
        }
    }
}
