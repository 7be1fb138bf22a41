// Stand-in for the SciChart chart library (not served here): the 2D render context interfaces of
// SciChart.Drawing.Common. Nothing implements them here: the stand-in draws nothing.
namespace SciChart.Drawing.Common
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    public interface IBrush2D : IDisposable
    {
    }

    public interface IPen2D : IDisposable
    {
    }

    public interface IRenderContext2D : IDisposable
    {
        Size ViewportSize { get; }
        IPen2D CreatePen(Color color, bool antiAliasing, float strokeThickness, double opacity = 1, double[] strokeDashArray = null, PenLineCap strokeEndLineCap = PenLineCap.Round);
        IBrush2D CreateBrush(Color color, double opacity = 1, bool? alphaBlend = null);
        void FillPolygon(IBrush2D brush, IEnumerable<Point> points);
        Size MeasureText(string text, float fontSize, FontFamily fontFamily, FontWeight fontWeight, FontStyle fontStyle);
        void DrawText(Point point, string text, float fontSize, FontFamily fontFamily, FontWeight fontWeight, FontStyle fontStyle, Color foreColor);
    }
}

namespace SciChart.Drawing.VisualXcceleratorRasterizer
{
    public enum DirectXMode { Disabled, DirectX9 }
}
