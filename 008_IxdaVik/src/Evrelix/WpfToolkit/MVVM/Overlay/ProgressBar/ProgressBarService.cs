/*
 * Counts finished items in a job and reports rounded time-remaining estimates through an
 * IProgress<ProgressReport>. A subclass creates the tracker in InitiateStatusTracker, and
 * UpdateTimer forwards each tick to that tracker's Update. Update adds one item, passes the
 * completed fraction to the ETACalculator and reports the clamped, rounded estimate. Callers set
 * AmountTotal, call BeginProcessing to reset the calculator, call Update once per item, then call
 * FinishProcessing to get the elapsed time.
 */
using System;
using IxdaVik.MVVM.Overlay.ProgressBar;

namespace Evrelix.WpfToolkit.MVVM.Overlay.ProgressBar;

public abstract class ProgressBarService
{
    public StatusTracker ProgressBarStatusTracker;
    public abstract void InitiateStatusTracker(IProgress<ProgressReport> progressReporter);
    /// <summary>
    /// Does nothing while no tracker has been assigned.
    /// </summary>
    public void UpdateTimer() => ProgressBarStatusTracker?.Update();
    
    public abstract class StatusTracker
    {
        private readonly IProgress<ProgressReport> _progressReporter;
        protected TimeSpan _prevTimeEstimate;
        protected readonly ETACalculator _etaCalculator = new ETACalculator(2, 20);
        public StatusTracker(IProgress<ProgressReport> progressReporter)
        {
            _progressReporter = progressReporter;
        }

        public int AmountComplete { get; set; }

        public int AmountTotal { get; set; }

        public void BeginProcessing()
        {
            _etaCalculator.Reset();
        }

        public virtual void Update(bool finished = false)
        {
            // Each call counts exactly one more item, whatever the argument.
            AmountComplete++;
            // With 3 of 12 items done the fraction is 0.25; the double cast keeps integer division
            // from truncating it to 0.
            _etaCalculator.Update(AmountComplete / ((double)AmountTotal));
            TryReportProgress();
        }

        public TimeSpan FinishProcessing()
        {
            // Only an empty job gets a closing report here, with zero remaining; otherwise the
            // last report from Update stands.
            if (AmountTotal == 0)
            {
                ReportProgress(TimeSpan.FromSeconds(0), _etaCalculator.ElapsedTime, AmountComplete, AmountTotal);
            }
            return _etaCalculator.ElapsedTime;
        }

        protected virtual void TryReportProgress()
        {
            // Negative estimates are clamped to zero, which Round then turns into one second.
            var estimatedRemainingProcessingTime = _etaCalculator.EstimatedTimeRemaining >= TimeSpan.Zero ? _etaCalculator.EstimatedTimeRemaining : TimeSpan.Zero;
            _prevTimeEstimate = Round(estimatedRemainingProcessingTime);
            ReportProgress(_prevTimeEstimate, _etaCalculator.ElapsedTime, AmountComplete, AmountTotal);
        }

        protected void ReportProgress(TimeSpan estimatedRemainingProcessingTime, TimeSpan elapsedTime, int numProcessed, int totalToBeProcessed)
        {
            _progressReporter.Report(new ProgressReport(estimatedRemainingProcessingTime, elapsedTime, numProcessed, totalToBeProcessed));
        }

        /// <summary>
        /// Keeps one coarse unit: 1h25m becomes 1h, 4m10s becomes 5 minutes, 23s becomes 30
        /// seconds, and anything shorter becomes 1 second.
        /// </summary>
        protected static TimeSpan Round(TimeSpan time)
        {
            if (time.Hours > 0) return new TimeSpan(0, time.Hours, 0, 0);
            if (time.Minutes > 0) return new TimeSpan(0, 0, (int)Math.Ceiling(time.TotalMinutes), 0);
            if (time.Seconds > 0) return RoundUp(time, 10, t => t.Seconds, s => TimeSpan.FromSeconds(s));
            return new TimeSpan(0, 0, 0, 1);
        }

        protected static TimeSpan RoundUp(TimeSpan time, int roundToNearest, Func<TimeSpan, int> getValue, Func<int, TimeSpan> getTimeSpan)
        {
            // For 23 seconds with a step of 10: 23 / 10.0 = 2.3, ceiling 3, times 10 gives 30
            // seconds.
            int roundUpedSeconds = (int)Math.Ceiling((getValue.Invoke(time) / (roundToNearest * 1d)));
            return getTimeSpan.Invoke(roundUpedSeconds * roundToNearest);
        }
    }
}
