/*
 * Drawing logic for the live-trace button icon. The constructor fills LT_Points with a polyline: a
 * baseline at y = 12 with two spikes up to 4 and down to 18, ending in an arrow-head triple that
 * is added twice. AnimatePoints turns a point list into line segments that grow one after another
 * on a canvas, driven by a repeating storyboard. InitAnimation creates and starts sb1.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Plotter.View.UserControls
{
    /// <summary>
    /// Interaction logic for LiveTraceButton_Component.xaml
    /// </summary>
    public partial class LiveTraceButton_Component : UserControl
    {
        /// <summary>
        /// Holds 17 points, so passing it to AnimatePoints gives 16 segments and 32 animations.
        /// </summary>
        readonly List<Point> LT_Points = new();
        Storyboard sb1;

        public LiveTraceButton_Component()
        {
            InitializeComponent();

            LT_Points.Add(new Point(4, 12));
            LT_Points.Add(new Point(12, 12));
            LT_Points.Add(new Point(16, 4));
            LT_Points.Add(new Point(20, 18));
            LT_Points.Add(new Point(24, 12));
            LT_Points.Add(new Point(28, 12));
            LT_Points.Add(new Point(32, 4));
            LT_Points.Add(new Point(36, 18));
            LT_Points.Add(new Point(40, 12));
            LT_Points.Add(new Point(44, 12));
            LT_Points.Add(new Point(50, 12));

            LT_Points.Add(new Point(48, 16));
            LT_Points.Add(new Point(48, 8));
            LT_Points.Add(new Point(52, 12));

            LT_Points.Add(new Point(48, 16));
            LT_Points.Add(new Point(48, 8));
            LT_Points.Add(new Point(52, 12));
        }

        public void InitAnimation()
        {
            // Each call replaces sb1 with a new storyboard.
            sb1 = new Storyboard();
            sb1.Begin(this);
        }

        /// <summary>
        /// Each consecutive pair of points becomes one Line that starts with zero length at the
        /// first point. Its end is then animated to the second point over duration milliseconds.
        /// Segment i starts at i × delay, so with delay 100 the fourth segment (i = 3) starts at
        /// 300 ms. A list with fewer than two points adds nothing.
        /// </summary>
        void AnimatePoints(List<Point> points, Brush brush, Canvas canvas, int duration, int delay, Storyboard sb)
        {
            for (int i = 0; i < points.Count - 1; i++)
            {
                Line sl = new Line
                {
                    Stroke = brush,
                    StrokeThickness = 0.5
                };

                sl.X1 = points[i].X;
                sl.Y1 = points[i].Y;
                sl.X2 = points[i].X;
                sl.Y2 = points[i].Y;

                // The line must be on the canvas to be visible; the storyboard targets this
                // instance directly.
                canvas.Children.Add(sl);

                // setup animations
                DoubleAnimation aX = new DoubleAnimation(points[i + 1].X, new Duration(System.TimeSpan.FromMilliseconds(duration)));
                DoubleAnimation aY = new DoubleAnimation(points[i + 1].Y, new Duration(System.TimeSpan.FromMilliseconds(duration)));
                aX.BeginTime = System.TimeSpan.FromMilliseconds(i * delay);
                aY.BeginTime = System.TimeSpan.FromMilliseconds(i * delay);
                sb.Children.Add(aX);
                sb.Children.Add(aY);
                // Applies to the whole storyboard, so every segment restarts together once the
                // last animation finishes; setting it on each pass of the loop has the same effect
                // as setting it once.
                sb.RepeatBehavior = RepeatBehavior.Forever;

                Storyboard.SetTarget(aX, sl);
                Storyboard.SetTarget(aY, sl);
                Storyboard.SetTargetProperty(aX, new PropertyPath(Line.X2Property));
                Storyboard.SetTargetProperty(aY, new PropertyPath(Line.Y2Property));
            }
        }
    }
}
