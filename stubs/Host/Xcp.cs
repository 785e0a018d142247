// Stand-in for the host's XCP pieces: the raster providers of the variable framework and what they are
// made from (torneTec.Common.VariableFramework.*), the LED cell and the list of the property grid and the
// XCP device's time stamp values. Small working replacements or declarations.
using System;
using System.Drawing;
using System.Windows.Forms;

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
