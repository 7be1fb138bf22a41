/*
 * Drives three breathing-circle storyboards from the control's resources and keeps them in step
 * with the wall clock. The constructor begins each storyboard on its circle, loads the same
 * resource keys into fields, and then starts a 100 ms timer on the UI dispatcher. Each tick of
 * that timer seeks every storyboard to the same point in a 3000 ms cycle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace IxdaVik.UserControls
{
    /// <summary>
    /// Interaction logic for CalibrationAnimationBeta.xaml
    /// </summary>
    public partial class CalibrationAnimationBeta : UserControl
    {
        private DispatcherTimer timer;
        private Storyboard breathingStoryboard1;
        private Storyboard breathingStoryboard2;
        private Storyboard breathingStoryboard3;

        public CalibrationAnimationBeta()
        {
            InitializeComponent();
            // Begin is called with the controllable flag set, which allows the storyboards to be
            // sought later; the timer is started last, so Timer_Tick never runs before the three
            // fields are filled.
            StartbreathingAnimation();
            breathingStoryboard1 = (Storyboard)Resources["BreathingStoryboard1"];
            breathingStoryboard2 = (Storyboard)Resources["BreathingStoryboard2"];
            breathingStoryboard3 = (Storyboard)Resources["BreathingStoryboard3"];
            InitializeTimer();
        }

        private void InitializeTimer()
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Calculate current time offset based on the duration of the storyboard
            double elapsedMilliseconds = DateTime.Now.TimeOfDay.TotalMilliseconds % 3000; // assuming 3000ms (3 seconds) duration for the storyboard
            // Worked example: at 45,001,250 ms into the day the remainder is 1,250, progress is
            // about 0.4167, and all three storyboards are sought to 1,250 ms; multiplying progress
            // back by 3000 gives the remainder itself.
            double progress = elapsedMilliseconds / 3000; // Calculate progress as a value between 0 and 1

            // Seek to a specific time in the storyboard
            breathingStoryboard1.SeekAlignedToLastTick(TimeSpan.FromMilliseconds(progress * 3000));
            breathingStoryboard2.SeekAlignedToLastTick(TimeSpan.FromMilliseconds(progress * 3000));
            breathingStoryboard3.SeekAlignedToLastTick(TimeSpan.FromMilliseconds(progress * 3000));
        }

        private void StartbreathingAnimation()
        {
            ((Storyboard)FindResource("BreathingStoryboard1")).Begin(BreathingCircle1, true);
            ((Storyboard)FindResource("BreathingStoryboard2")).Begin(BreathingCircle2, true);
            ((Storyboard)FindResource("BreathingStoryboard3")).Begin(BreathingCircle3, true);
        }
    }
}
