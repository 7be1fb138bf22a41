/*
 * Extends SciChart's point marker base with static helpers that draw event markers on a render
 * context. Global markers get a rounded badge with a shortened label near the viewport bottom and,
 * optionally, a caret under it. Channel-specific markers get a plain label near the top.
 * RoundedRectangle turns a rounded rectangle into polygon points for FillPolygon, and
 * CreatePenAndBrush derives the drawing objects from the marker's color string and selection
 * state.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Plotter.Model;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Drawing.Common;

namespace Plotter.ViewModel.Markers
{
    public class LinePointMarker : BasePointMarker
    {
        /// <summary>
        /// Labels longer than this are cut to three characters plus an ellipsis, so "Pressure"
        /// becomes "Pre..." while a six-character label is shown whole.
        /// </summary>
        private const int _textLength = 6;
        private static void DrawLabel(IRenderContext2D context, IPlotterEventMarker eventMarker, IBrush2D pen, double xValue, bool axisMarkersVisibility, bool axisCaretVisibility)
        {
            // Draw Global Markers
            if (axisMarkersVisibility && eventMarker.IsGlobal)
            {
                // Build Text
                string markerLabel = eventMarker.Label;
                string shortenedText = markerLabel.Length > _textLength ? (markerLabel.Remove(3) + "...") : markerLabel;

                // Determine width of badge and text
                double width = context.MeasureText(shortenedText, 12, new FontFamily("Segoe UI"), System.Windows.FontWeights.SemiBold, System.Windows.FontStyles.Normal).Width / 2;
                // Width is half the measured text width, floored at 7 so very short labels still
                // get a visible badge. Text 30 wide gives 15, so the badge spans xValue minus 17.5
                // to plus 17.5 with padding.
                width = width < 7 ? 7 : width; // Set to min width

                double size = 2.5;
                double padding = 2.5;
                // When the caret is drawn, badge and text move 6 up to clear the caret, which
                // occupies the band 2 to 6 above the viewport bottom.
                double caretOffset = axisCaretVisibility ? -6 : 0;

                // Draw rounded rectangle for highlight
                List<Point> rectPoints = RoundedRectangle(new Point(xValue + width + padding, context.ViewportSize.Height - 20 + caretOffset), new Point(xValue - width - padding, context.ViewportSize.Height + caretOffset), size);
                context.FillPolygon(pen, rectPoints);

                // Draw global marker text
                Color color = (string)Application.Current.Resources["Theme"] == "LightMode" ? Colors.White : Colors.Black;
                context.DrawText(new Point(xValue - width, context.ViewportSize.Height - 18 + caretOffset), shortenedText, 12, new FontFamily("Segoe UI"), System.Windows.FontWeights.SemiBold, System.Windows.FontStyles.Normal, color);

                // Draw axis caret
                if (axisCaretVisibility)
                {
                    DrawAxisCaret(context, pen, xValue);
                }
            }
        }

        /// <summary>
        /// Fills a triangle with its tip at xValue, 2 above the bottom, and an 8-wide base 6 above
        /// the bottom; the last point repeats the first to close the outline.
        /// </summary>
        private static void DrawAxisCaret(IRenderContext2D context, IBrush2D pen, double xValue)
        {
            // Draw triangle
            List<Point> points = new List<Point>()
            {
                new Point(xValue-4, context.ViewportSize.Height - 6),
                new Point(xValue, context.ViewportSize.Height - 2),
                new Point(xValue+4, context.ViewportSize.Height - 6),
                new Point(xValue-4, context.ViewportSize.Height - 6)
            };
            context.FillPolygon(pen, points);
        }
        private static void DrawChannelSpecificMarkerLabel(IRenderContext2D context, IPlotterEventMarker eventMarker, double xValue, Color color, bool showChannelSpecificMarkerNames)
        {
            // Needs both a non-global marker and the caller's flag; the label starts 5 right of
            // the marker line at the top of the viewport.
            if (!eventMarker.IsGlobal & showChannelSpecificMarkerNames)
            {
                string markerLabel = eventMarker.Label;
                string shortenedText = markerLabel.Length > _textLength ? (markerLabel.Remove(3) + "...") : markerLabel;
                context.DrawText(new Point(xValue + 5, 5), shortenedText, 12, new FontFamily("Segoe UI"), System.Windows.FontWeights.SemiBold, System.Windows.FontStyles.Normal, color);
            }
        }
        private static List<Point> RoundedRectangle(Point p1, Point p2, double cornerRadius)
        {
            // Rect normalizes the two corners, so their order does not matter. Flattening with a
            // 0.01 tolerance turns the rounded corners into line segments, which is why only line
            // and polyline segments are collected.
            PathGeometry pathGeometry = new RectangleGeometry(new Rect(p1, p2), cornerRadius, cornerRadius).GetFlattenedPathGeometry(0.01, ToleranceType.Absolute);
            List<Point> points = new List<Point>();

            foreach (PathFigure figure in pathGeometry.Figures)
            {
                points.Add(figure.StartPoint);

                foreach (PathSegment segment in figure.Segments)
                {
                    if (segment is LineSegment ls)
                    {
                        points.Add(ls.Point);
                    }
                    else if (segment is PolyLineSegment pls)
                    {
                        points.AddRange(pls.Points);
                    }
                }
            }

            return points;
        }

        private static (IPen2D xCursorPen, IBrush2D xCursorBrush, Color xCursorColor) CreatePenAndBrush(IRenderContext2D context, IPlotterEventMarker eventMarker)
        {
            Color xCursorColor;
            IPen2D xCursorPen;
            IBrush2D xCursorBrush;

            // Selected markers keep the full color with a 2-wide pen. Unselected ones swap the
            // first two hex digits after '#' for a theme-dependent alpha, which expects
            // "#AARRGGBB" strings, so in LightMode "#FF112233" becomes "#E6112233"; an unparseable
            // string makes ColorConverter throw.
            if (eventMarker.IsSelected)
            {
                xCursorColor = (Color)ColorConverter.ConvertFromString(eventMarker.Color);
                xCursorPen = context.CreatePen(xCursorColor, antiAliasing: false, strokeThickness: 2);
                xCursorBrush = context.CreateBrush(xCursorColor);
            }
            else
            {
                string alphaChannel = (string)Application.Current.Resources["Theme"] == "LightMode" ? "#E6" : "#B2";
                string markerColor = eventMarker.Color;
                xCursorColor = (Color)ColorConverter.ConvertFromString(alphaChannel + markerColor.Substring(3, markerColor.Length - 3));
                xCursorPen = context.CreatePen(xCursorColor, antiAliasing: false, strokeThickness: 1);
                xCursorBrush = context.CreateBrush(xCursorColor);
            }

            return (xCursorPen, xCursorBrush, xCursorColor);
        }
    }
}
