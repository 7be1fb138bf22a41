using SolmeLix.Events;

namespace EldaDex.API.Events;

/// <summary>
/// Once a prescribed number of frames have been skipped, immediately invokes the event.
/// </summary>
/// <param name="numFramesToSkip">
/// The prescribed number of frames to skip.
/// </param>
/// <param name="frameThroughput">
/// The anticipated number of frames that will be received per invocation.
/// </param>
/// <param name="raiseDataReady">
/// The method to invoke after the prescribed number of frames have been skipped.
/// </param>
internal class DelayedDataReadyEventRaiser(int numFramesToSkip, int frameThroughput, EventHandler<ComponentDataReadyEventArgs> raiseDataReady)
{
    private readonly int _numFramesToSkip = numFramesToSkip;
    private readonly int _frameThroughput = frameThroughput;
    private readonly EventHandler<ComponentDataReadyEventArgs> _raiseDataReady = raiseDataReady;

    /// <summary>
    /// Counts frames consumed so far; it grows by the throughput per call, so it can overshoot the
    /// target.
    /// </summary>
    protected int _numFramesSkipped = 0;

    protected virtual void RaiseDataReady(object sender, ComponentDataReadyEventArgs e)
    {
        _raiseDataReady.Invoke(sender, e);
    }

    protected virtual void UpdateTimer()
    {
        _numFramesSkipped += _frameThroughput;
    }

    /// <summary>
    /// The frame batch that reaches or passes the target is itself dropped; data is passed on only
    /// from the next call onward.
    /// </summary>
    public void OnCollectionDataReady(object sender, ComponentDataReadyEventArgs e)
    {
        // A skip count of zero or less passes every call straight through.
        if (_numFramesSkipped >= _numFramesToSkip)
            RaiseDataReady(sender, e);
        else
            UpdateTimer();
    }
}

/// <summary>
/// Once a prescribed number of frames have been skipped, immediately invokes an event.
/// Until the prescribed delay has elapsed, produces output via a progress reporter as time passes.
/// </summary>
/// <param name="progressReporter">
/// The reporter which will output how much longer until the prescribed delay has elapsed.
/// </param>
/// <param name="numFramesToSkip">
/// The number of frames to skip.
/// </param>
/// <param name="frameThroughput">
/// The number of frames to expect per invocation.
/// </param>
/// <param name="raiseDataReady">
/// The method to be invoked once the prescribed number of frames have been skipped.
/// </param>
internal class ProgressReportingDelayedDataReadyEventRaiser(IProgress<int> progressReporter, int numFramesToSkip, int frameThroughput, EventHandler<ComponentDataReadyEventArgs> raiseDataReady)
    : DelayedDataReadyEventRaiser(numFramesToSkip, frameThroughput, raiseDataReady)
{
    /// <summary>
    /// The amount of time, in seconds, that each frame of Trigno data represents.
    /// </summary>
    private const double TRIGNO_FRAME_LENGTH_MS = 13.5 / 1000.0;

    private readonly IProgress<int> _progressReporter = progressReporter;
    /// <summary>
    /// Whole seconds, truncated: 1000 frames at 0.0135 s each is 13.5 s, reported as 13.
    /// </summary>
    private readonly int _delaySeconds = (int)(numFramesToSkip * TRIGNO_FRAME_LENGTH_MS);
    /// <summary>
    /// Starting below any possible value makes the first update always report.
    /// </summary>
    private int _previousWholeSecond = int.MinValue;
    private bool _hasReportedTimerFinishing = false;

    protected override void RaiseDataReady(object sender, ComponentDataReadyEventArgs e)
    {
        if (!_hasReportedTimerFinishing)
        {
            // int.MinValue is the signal that the delay is over, sent only once, before the first
            // forwarded data.
            _progressReporter.Report(int.MinValue);
            _hasReportedTimerFinishing = true;
        }

        base.RaiseDataReady(sender, e);
    }

    protected override void UpdateTimer()
    {
        base.UpdateTimer();

        var elapsedSeconds = (int)(_numFramesSkipped * TRIGNO_FRAME_LENGTH_MS);
        // Reports only when a new whole second is reached, so the remaining time counts down once
        // per second rather than once per call.
        if (_previousWholeSecond < elapsedSeconds)
        {
            _previousWholeSecond = elapsedSeconds;
            _progressReporter.Report(_delaySeconds - _previousWholeSecond);
        }
    }
}
