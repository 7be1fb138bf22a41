/*
 * Draws an animated trace on LiveTrace_Canvas by turning a fixed list of points into line segments
 * that grow one after another. The trace is drawn twice, in two greens at different speeds, and
 * one shared storyboard repeats forever. The constructor must fill the points before it calls
 * InitAnimation.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows;

namespace BrariRel.View.UserControls.Loading
{
    public partial class LoadingSensorAnimation : UserControl
    {
        #region Fields
        private Storyboard sb1 = null;
        #endregion Fields

        /// <summary>
        /// Trace vertices in canvas units. Y grows downward, so y 5 is a peak and y 25 a dip around
        /// the baseline of 15.
        /// </summary>
        private readonly List<Point> LT_Points = new List<Point>();

        #region Constructor

        public LoadingSensorAnimation()
        {
            this.InitializeComponent();

            // Initialize Live Trace Animation
            this.LT_Points.Add(new Point(5, 15));
            this.LT_Points.Add(new Point(15, 15));
            this.LT_Points.Add(new Point(20, 5));
            this.LT_Points.Add(new Point(25, 25));
            this.LT_Points.Add(new Point(30, 15));
            this.LT_Points.Add(new Point(35, 15));
            this.LT_Points.Add(new Point(40, 5));
            this.LT_Points.Add(new Point(45, 25));
            this.LT_Points.Add(new Point(50, 15));
            this.LT_Points.Add(new Point(55, 15));
            this.LT_Points.Add(new Point(60, 5));
            this.LT_Points.Add(new Point(65, 25));
            this.LT_Points.Add(new Point(70, 15));
            this.LT_Points.Add(new Point(90, 15));
            this.InitAnimation();


        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Each call adds another 26 lines to the canvas and starts a new storyboard.
        /// </summary>
        public void InitAnimation()
        {
            this.sb1 = new Storyboard();
            // Segment i starts at i * delay ms. The light trace therefore ends its last segment at
            // 3000 + 200 = 3200 ms and the dark one at 3600 + 300 = 3900 ms, which is one cycle.
            // The dark lines are added later, so they sit on top.
            this.AnimatePoints(this.LT_Points, Brushes.LightGreen, LiveTrace_Canvas, 200, 250, this.sb1);
            this.AnimatePoints(this.LT_Points, Brushes.DarkGreen, LiveTrace_Canvas, 300, 300, this.sb1);

            this.sb1.Begin(this);
        }
        private void AnimatePoints(List<Point> points, Brush brush, Canvas canvas, int duration, int delay, Storyboard sb)
        {
            for (int i = 0; i < points.Count - 1; i++)
            {
                var line = new Line
                {
                    Stroke = brush,
                    StrokeThickness = 1
                };

                var start = points[i];
                var end = points[i + 1];

                line.X1 = start.X;
                line.Y1 = start.Y;

                // The end starts at the start point, so a segment stays invisible until its
                // animation moves X2 and Y2 to the end point. On each repeat, the lines fall back
                // to this zero length.
                line.X2 = start.X;
                line.Y2 = start.Y;

                canvas.Children.Add(line);

                var animationX = new DoubleAnimation(end.X, new Duration(TimeSpan.FromMilliseconds(duration)));
                var animationY = new DoubleAnimation(end.Y, new Duration(TimeSpan.FromMilliseconds(duration)));

                animationX.BeginTime = TimeSpan.FromMilliseconds(i * delay);
                animationY.BeginTime = TimeSpan.FromMilliseconds(i * delay);

                sb.Children.Add(animationX);
                sb.Children.Add(animationY);
                sb.RepeatBehavior = RepeatBehavior.Forever;

                Storyboard.SetTarget(animationX, line);
                Storyboard.SetTarget(animationY, line);

                Storyboard.SetTargetProperty(animationX, new PropertyPath(Line.X2Property));
                Storyboard.SetTargetProperty(animationY, new PropertyPath(Line.Y2Property));
            }
        }
        #endregion Methods
    }

}
