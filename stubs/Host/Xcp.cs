// Stand-in for the host's XCP pieces: the XCP raster providers of the variable framework
// (torneTec.Common.VariableFramework.RasterService.Provider.*), the context-change sequence of the
// sequence controller (torneTec.ControlDeskSequenceController), the LED cell of the property grid and the
// XCP device's time stamp values. Small working replacements or declarations.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.Common.MessageHandler
{
    public interface IMessageHandler { }
}

namespace torneTec.Common.VariableFramework.VariableDescriptionModel
{
    /// <summary>The part of a variable description that a raster provider reads.</summary>
    public interface IVariableDescriptionContainerPart
    {
        IVariableDescriptionContainer Container { get; }
    }
}

namespace torneTec.Common.VariableFramework.IFDataAccess.Implementation
{
    public class IfDataAccessFactory { }
}

namespace torneTec.Common.VariableFramework.RasterService.Provider.Xcp.TransportLayer
{
    public enum TransportLayer { Can, Ethernet }

    public interface ITransportLayerInfo
    {
        TransportLayer Layer { get; }
        string Name { get; }
    }

    public class TransportLayerInfo : ITransportLayerInfo
    {
        public TransportLayerInfo(TransportLayer layer, string name) { Layer = layer; Name = name; }

        public TransportLayer Layer { get; }
        public string Name { get; }
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Provider.Xcp
{
    using torneTec.Common.MessageHandler;
    using torneTec.Common.VariableFramework.IFDataAccess.Implementation;
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
    using torneTec.Common.VariableFramework.RasterService.Provider.Xcp.TransportLayer;
    using torneTec.Common.VariableFramework.VariableDescriptionModel;

    /// <summary>The rasters of the XCP slave over its current transport layer.</summary>
    public class XcpRasterProvider : IRasterProvider
    {
        public XcpRasterProvider(IVariableDescriptionContainerPart variableDescription, IfDataAccessFactory ifDataAccessFactory, IMessageHandler messageHandler, ITransportLayerInfo transportLayerInfo)
        {
            TransportLayerInfo = transportLayerInfo;
        }

        public ITransportLayerInfo TransportLayerInfo { get; private set; }

        public void SetTransportLayer(ITransportLayerInfo transportLayerInfo) { TransportLayerInfo = transportLayerInfo; }
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Provider.OnChange
{
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
    using torneTec.Common.VariableFramework.VariableDescriptionModel;

    public class OnChangeRasterProvider : IRasterProvider
    {
        public OnChangeRasterProvider(IVariableDescriptionContainer container) { }
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Provider.HardwarePolling
{
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
    using torneTec.Common.VariableFramework.VariableDescriptionModel;

    public static class HardwarePollingRasterProviderFactory
    {
        public static IRasterProvider CreateDefaultProvider(IVariableDescriptionContainer container) { return new HardwarePollingRasterProvider(); }

        private sealed class HardwarePollingRasterProvider : IRasterProvider { }
    }
}

namespace torneTec.ControlDeskSequenceController.Enums
{
    public enum SequenceTypes { ContextChangeTransportLayer }
}

namespace torneTec.ControlDeskSequenceController.Interfaces
{
    using torneTec.Common.VariableFramework.RasterService.Interfaces.Consumer;
    using torneTec.ControlDeskSequenceController.Enums;

    public interface ICSCResult
    {
        bool Success { get; }
    }

    public interface ICSCSequence
    {
        ICSCContext CreateInitialContext();
        ICSCResult Run(ICSCContext context);
    }

    public interface ICSCContextChangeTransportLayer : ICSCContext
    {
        object VariableDescription { get; set; }
        string PlatformId { get; set; }
        IRasterService RasterService { get; set; }
        string OldTransportLayerName { get; set; }
        string NewTransportLayerName { get; set; }
    }

    /// <summary>
    /// Runs a sequence as the steps its caller hands it, one per sequence type; a run succeeds when no
    /// step stopped the sequence.
    /// </summary>
    public class SequenceController : ISequenceController
    {
        public Dictionary<SequenceTypes, Action<ICSCContext>> Steps { get; } = new Dictionary<SequenceTypes, Action<ICSCContext>>();

        public ICSCContext CurrentContext { get; private set; }

        public ICSCSequence GetSequence(SequenceTypes type) { return new Sequence(this, type); }

        private sealed class Sequence : ICSCSequence, ICSCResult
        {
            private readonly SequenceController m_Controller;
            private readonly SequenceTypes m_Type;

            public Sequence(SequenceController controller, SequenceTypes type) { m_Controller = controller; m_Type = type; }

            public bool Success { get; private set; }

            public ICSCContext CreateInitialContext() { return new ChangeTransportLayerContext(); }

            public ICSCResult Run(ICSCContext context)
            {
                m_Controller.CurrentContext = context;
                foreach (var step in m_Controller.Steps.TryGetValue(m_Type, out var action) ? action.GetInvocationList() : new Delegate[0])
                {
                    if (context.ContinueSequence)
                    {
                        ((Action<ICSCContext>)step)(context);
                    }
                }
                Success = context.ContinueSequence;
                m_Controller.CurrentContext = null;
                return this;
            }
        }

        private sealed class ChangeTransportLayerContext : ICSCContextChangeTransportLayer
        {
            public bool ContinueSequence { get; set; } = true;
            public ICSCMessages Messages { get { return null; } }
            public object VariableDescription { get; set; }
            public string PlatformId { get; set; }
            public IRasterService RasterService { get; set; }
            public string OldTransportLayerName { get; set; }
            public string NewTransportLayerName { get; set; }
        }
    }
}

namespace torneTec.Visualization.PropertyGrid
{
    public enum CellAlignment { Left, LeftBottom, CenterMiddle }

    public enum ImageTextRelation { Left, ImageAndText, ImageAboveText }

    /// <summary>A value shown in the grid as a row of LEDs with captions.</summary>
    public interface ILedDisplay
    {
        int Count { get; }
        Color GetColor(int index);
        string GetString(int index);
        CellAlignment CellAlignment { get; }
        ImageTextRelation ImageTextRelation { get; }
    }

    /// <summary>A list shown in the grid by its items.</summary>
    public interface IPropertyGridBaseList
    {
        int Count { get; }
        object Item(int index);
        Type ListItemType { get; }
    }

    /// <summary>Grid cell drawing the LEDs of an <see cref="ILedDisplay"/> value, each followed by its caption.</summary>
    public class OwnerDrawLedCell
    {
        public const int LedSize = 14;

        public void Paint(Graphics graphics, Rectangle bounds, ILedDisplay value)
        {
            int x = bounds.X;
            for (int i = 0; i < value.Count; i++)
            {
                DrawLed(new PaintEventArgs(graphics, new Rectangle(x, bounds.Y, LedSize, LedSize)), value.GetColor(i));
                x += LedSize + 2;
                string text = value.GetString(i);
                graphics.DrawString(text, SystemFonts.DefaultFont, Brushes.Black, x, bounds.Y);
                x += (int)graphics.MeasureString(text, SystemFonts.DefaultFont).Width + 4;
            }
        }

        public virtual void DrawLed(PaintEventArgs e, Color ledColor)
        {
            using (var brush = new SolidBrush(ledColor))
            {
                e.Graphics.FillEllipse(brush, e.ClipRectangle);
            }
        }
    }
}

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP
{
    public enum TimeStampResolution { NS, US, MS, SEC0, SEC1, SEC2, SEC3, SEC4, SEC5, SEC6, SEC7, RESERVED, FS }

    public enum TimeStampSize { XCP_TS_SIZE_OFF, XCP_TS_SIZE_1, XCP_TS_SIZE_2, XCP_TS_SIZE_4 = 4 }
}
