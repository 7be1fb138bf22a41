using IxdaVik.MVVM.Overlay.ProgressBar;
using Evrelix.WpfToolkit.MVVM.Overlay.ProgressBar;

namespace Plot_and_Store.Service.FirmwareUpdate;


abstract class FirmwareUpdateService : ProgressBarService
{
    /// <summary>
    /// Shared across all instances. LinkFirmwareUpdateService sets it to 50 in its constructor.
    /// </summary>
    internal static int MaxNumTicks { get; set; }

    public abstract class FirmwareUpdateStatusTracker : StatusTracker
    {
        public FirmwareUpdateStatusTracker(IProgress<ProgressReport> progressReporter) : base(progressReporter) { }

        public override void Update(bool finished = false)
        {
            if (finished)
            {
                AmountComplete = AmountTotal;
                _etaCalculator.Update(1);
            }
            else
            {
                // Each step advances one tick but stops at floor(99% of AmountTotal), so only a
                // finished update shows full. With 50 ticks the cap is 49.
                AmountComplete = Math.Min(++AmountComplete, (int)Math.Floor(AmountTotal * 0.99));

                _etaCalculator.Update((AmountComplete * 1.0) / (AmountTotal * 1.0));
            }

            TryReportProgress();
        }
    }
}
