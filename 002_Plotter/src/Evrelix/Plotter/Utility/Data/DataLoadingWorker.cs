/*
 * Keeps a sliding window of concatenated frames loaded into the plot as the user scrolls. Callers
 * queue visible time ranges, and a BackgroundWorker loop drains the queue, keeping only the latest
 * range. It then checks whether that range has reached the outer band of the loaded window. If so,
 * it computes a new window centered on the view and passes a deferred list of load steps to
 * ProgressChanged. ProgressChanged runs those steps with progress reporting, while a locked flag
 * keeps the worker loop idle. The nested DataLoader turns an old and a new window into clear,
 * unload, load and prepend or append steps against PlotDataManager.
 */
using Microsoft.Extensions.Logging;
using System.ComponentModel;
using System.Diagnostics;
using Frame = System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<(double time, double val)>>;

namespace Evrelix.Plotter.Utility.Data;

internal class DataLoadingWorker : IHandleVisibleRangeChanges
{
    private const int MAX_CANCELLATION_WAIT_TIME_MS = 5 * 1000;
    private const int CANCELLATION_CHECK_SLEEP_TIME_MS = 250;
    /// <summary>
    /// 5000 / 250 gives 20 as the poll limit used while waiting for cancellation.
    /// </summary>
    private const int MAX_CANCELLATION_CHECKS = MAX_CANCELLATION_WAIT_TIME_MS / CANCELLATION_CHECK_SLEEP_TIME_MS;

    private readonly int _dataRangeSizeFrames;
    /// <summary>
    /// Fraction of the window, kept in [0, 0.49], whose width at each end forms the band that
    /// triggers a reload.
    /// </summary>
    private readonly double _loadThresholdPercent;

    private readonly ILogger<DataLoadingWorker> _logger;
    private readonly BackgroundWorker _worker = new() { WorkerSupportsCancellation = true, WorkerReportsProgress = true };
    private readonly IDataLoadingProgressUpdater _progressUpdater;
    private readonly DataLoader _dataLoader;
    private readonly FrameTimeToIndexConverter _frameTimeToIndexConverter;
    private readonly int _minConcatenatedFrameIndex;
    private readonly int _maxConcatenatedFrameIndex;
    /// <summary>
    /// Ranges are pushed by HandleVisibleRangeChanged and drained by the worker thread; the queue
    /// itself is the lock object for every access.
    /// </summary>
    private readonly Queue<Range> _visibleRangeChanges = new();
    private readonly object _isMainThreadLoadingDataLock = new();

    /// <summary>
    /// Set by the worker just before it reports a load, and cleared by OnProgressChanged once the
    /// steps finish; guarded by _isMainThreadLoadingDataLock so the worker loop can poll it.
    /// </summary>
    private bool _isMainThreadLoadingData;
    /// <summary>
    /// Inclusive frame window currently loaded; it is (-1, -1) until StartWorker sets the first
    /// window.
    /// </summary>
    private Range _dataRange = new(-1, -1);

    public DataLoadingWorker(
        ILogger<DataLoadingWorker> logger,
        IDataLoadingProgressUpdater progressUpdater,
        PlotDataManager plotDataManager,
        IDataProvider dataProvider,
        FrameTimeToIndexConverter frameTimeToIndexConverter,
        int dataRangeSizeFrames,
        double loadThresholdPercent)
    {
        // A value of 0.5 or more would put the lower band edge at or above the upper one, so any
        // view would trigger a reload; e.g. 0.7 is clamped to 0.49 and logged.
        if(loadThresholdPercent is < 0 or >= 0.5)
        {
            var originalValue = loadThresholdPercent;
            loadThresholdPercent = Math.Clamp(loadThresholdPercent, 0, 0.49);
            logger.LogWarning("{argumentName} '{argumentValue}' outside of expected range [0, 0.5). Value set to '{newValue}'.", nameof(loadThresholdPercent), originalValue, loadThresholdPercent);
        }

        _logger = logger;
        _progressUpdater = progressUpdater;
        _dataLoader = new DataLoader(plotDataManager, dataProvider);
        _frameTimeToIndexConverter = frameTimeToIndexConverter;
        _dataRangeSizeFrames = dataRangeSizeFrames;
        _loadThresholdPercent = loadThresholdPercent;
        _maxConcatenatedFrameIndex = dataProvider.TotalNumConcatenatedFrames - 1;

        _worker.DoWork += OnDoWork;
        _worker.ProgressChanged += OnProgressChanged;
    }

    public void StartWorker()
    {
        _worker.RunWorkerAsync();

        // The first window starts at the lowest index, is clamped at the last frame, and is loaded
        // synchronously on the calling thread.
        var rangeEndIndex = GetBoundedFrameIndex(_minConcatenatedFrameIndex + _dataRangeSizeFrames);
        _dataRange = new Range(_minConcatenatedFrameIndex, rangeEndIndex);
        _dataLoader.LoadInitialData(_dataRange);
    }

    /// <summary>
    /// Converts the view's start and end times into concatenated frame indices and queues them; the
    /// worker later uses only the newest entry.
    /// </summary>
    public void HandleVisibleRangeChanged(double start, double end)
    {
        lock(_visibleRangeChanges)
        {
            var range = new Range(
                _frameTimeToIndexConverter.GetConcatenatedFrameIndex(start),
                _frameTimeToIndexConverter.GetConcatenatedFrameIndex(end));

            _visibleRangeChanges.Enqueue(range);
        }
    }

    public async Task StopWorkerAsync()
    {
        _worker.CancelAsync();
        // Polling runs on a pool thread so the awaiting caller is not blocked by the sleeps.
        await Task.Run(TryWaitForWorkerToFinish);
    }

    /// <summary>
    /// Polls CancellationPending every 250 ms. The post-increment check passes values 0 through 20,
    /// so the exception comes on the 22nd poll, roughly 5.5 s in.
    /// </summary>
    private void TryWaitForWorkerToFinish()
    {
        var numCancelationChecks = 0;
        while(_worker.CancellationPending)
        {
            Thread.Sleep(CANCELLATION_CHECK_SLEEP_TIME_MS);
            if(numCancelationChecks++ > MAX_CANCELLATION_CHECKS)
                throw new InvalidOperationException($"Could not stop '{nameof(DataLoadingWorker)}'");
        }
    }

    /// <summary>
    /// Worker-thread loop: while no cancellation is requested, it waits out any load in progress
    /// and then tries one queued range. An exception in a pass is logged and the loop carries on.
    /// Setting e.Cancel marks the run as cancelled once the loop exits.
    /// </summary>
    private void OnDoWork(object? sender, DoWorkEventArgs e)
    {
        while(!_worker.CancellationPending)
        {
            try
            {
                // Holds off until OnProgressChanged clears the flag, so only one set of load steps
                // is in flight at a time.
                while(IsMainThreadLoadingData())
                {
                    Thread.Sleep(CANCELLATION_CHECK_SLEEP_TIME_MS);
                }

                TryProcessVisibleRangeChange();
            }
            catch(Exception exception)
            {
                _logger.LogWarning(exception, "Encountered error processing visible range change");
            }
        }

        e.Cancel = true;
    }

    private bool IsMainThreadLoadingData()
    {
        lock(_isMainThreadLoadingDataLock)
        {
            return _isMainThreadLoadingData;
        }
    }

    private void TryProcessVisibleRangeChange()
    {
        var visibleRange = TryGetMostRecentVisibleRangeChange();
        if(visibleRange == null)
            return;

        var mostRecentVisibleRange = visibleRange;
        // Stops if the view is still inside the inner part of the loaded window.
        if(!IsWithinDataLoadingThreshold(mostRecentVisibleRange))
            return;

        var newRange = GetBoundedRangeCenteredOn(mostRecentVisibleRange);
        // A centered window identical to the loaded one, e.g. when clamped at either end of the
        // data, needs no work.
        if(newRange.Equals(_dataRange))
            return;

        // Some plot data may still be appended after a new range is generated and the Monte Carlo thread appends a data point. This will slow down loading and can throw exceptions.
        // The current fix is to give time for the appending data to finish and check if there's any new visible range changes. If there's a new visible range change, then ignore
        // since the old range will no longer be relevant.
        Thread.Sleep(500);
        // If more ranges arrived during the wait, this one is dropped and the next pass handles
        // the newest.
        lock(_visibleRangeChanges)
        {
            if(_visibleRangeChanges.Count > 0)
                return;
        }

        // These bands are only logged. E.g. window [325, 524] has size 200; with 0.25 the band is
        // 50, so the lower edge is 375 and the upper edge is 474. The visible end time is the
        // start of the frame after End, minus 1 µs.
        var loadThreshold = (int)Math.Ceiling(newRange.Size * _loadThresholdPercent);
        var upperLoadThreshold = newRange.End - loadThreshold;
        var lowerLoadThreshold = newRange.Start + loadThreshold;
        _logger.LogInformation("\r\n\tLower Load Threshold: {lower}({lowerTime}s)" +
            "\r\n\tUpper Load Threshold: {upper}({upperTime}s)" +
            "\r\n\tVisible Range: {range}[{lowerVisibleTime}, {upperVisibleTime}]",
            lowerLoadThreshold, _frameTimeToIndexConverter.GetFrameStartTime(lowerLoadThreshold),
            upperLoadThreshold, _frameTimeToIndexConverter.GetFrameStartTime(upperLoadThreshold),
            mostRecentVisibleRange, _frameTimeToIndexConverter.GetFrameStartTime(mostRecentVisibleRange.Start), _frameTimeToIndexConverter.GetFrameStartTime(mostRecentVisibleRange.End + 1) - 0.000001);

        // The flag is set before _dataRange changes and the report is sent, so the worker loop
        // idles until the steps have run.
        lock(_isMainThreadLoadingDataLock)
        {
            _isMainThreadLoadingData = true;
        }
        // prevRange is captured for the closure because _dataRange already holds the new window by
        // the time the steps are generated.
        var prevRange = _dataRange;
        _dataRange = newRange;
        // Step generation is deferred so DataLoader runs inside OnProgressChanged.
        // BackgroundWorker raises that event through the synchronization context that was current
        // when RunWorkerAsync was called.
        Func<IEnumerable<Action>> actionGenerator = () =>
        {
            return _dataLoader.GetDataLoadingActions(prevRange, newRange);
        };
        _worker.ReportProgress(-1, actionGenerator);
    }

    /// <summary>
    /// Builds a window of _dataRangeSizeFrames frames centered on the visible range, shifted to fit
    /// the valid indices at either end. E.g. visible [400, 449] (size 50) with 200 frames gives
    /// start 400 + 25 - 100 = 325 and end 524. With max 999 and visible [980, 999], start is 890
    /// and end 1089 exceeds max, so end becomes 999 and start 800.
    /// </summary>
    private Range GetBoundedRangeCenteredOn(Range range)
    {
        // Create a range centered around the visible range.
        var numRangeFramesSubOne = _dataRangeSizeFrames - 1;
        var start = range.Start + (range.Size / 2) - (_dataRangeSizeFrames / 2);
        var end = start + numRangeFramesSubOne;

        // If the range goes outside of the acceptable data range, adjust it accordingly.
        if(start < _minConcatenatedFrameIndex)
        {
            // The end is clamped too, in case the data holds fewer frames than the window.
            start = _minConcatenatedFrameIndex;
            end = GetBoundedFrameIndex(start + numRangeFramesSubOne);
        }
        else if(end > _maxConcatenatedFrameIndex)
        {
            end = _maxConcatenatedFrameIndex;
            start = GetBoundedFrameIndex(end - numRangeFramesSubOne);
        }

        return new Range(start, end);
    }

    /// <summary>
    /// Returns true when the visible range touches either edge band of the loaded window. E.g.
    /// window [0, 99] with 0.25 gives a band of 25, an upper edge of 74 and a lower edge of 25.
    /// Visible [30, 60] returns false, while [60, 80] returns true because 80 is not below 74. A
    /// visible range equal to the window never triggers a reload.
    /// </summary>
    private bool IsWithinDataLoadingThreshold(Range visibleRange)
    {
        if(_dataRange.Equals(visibleRange))
            return false;

        // Check if the visible range reaches into the lower or upper data loading threshold.
        var loadThreshold = (int)Math.Ceiling(_dataRange.Size * _loadThresholdPercent);
        var upperLoadThreshold = _dataRange.End - loadThreshold;
        var isBeyondUpperLoadThreshold = !(visibleRange.Start < upperLoadThreshold && visibleRange.End < upperLoadThreshold);
        var lowerLoadThreshold = _dataRange.Start + loadThreshold;
        var isBeyondLowerLoadThreshold = !(visibleRange.Start > lowerLoadThreshold && visibleRange.End > lowerLoadThreshold);
        return isBeyondUpperLoadThreshold || isBeyondLowerLoadThreshold;
    }

    /// <summary>
    /// Returns null on an empty queue; otherwise it empties the queue under the lock and returns
    /// the last entry.
    /// </summary>
    private Range? TryGetMostRecentVisibleRangeChange()
    {
        lock(_visibleRangeChanges)
        {
            if(_visibleRangeChanges.Count == 0)
                return null;

            while(_visibleRangeChanges.Count > 1)
            {
                // Skip until the most recent visible range change to avoid unnecessary processing in the background.
                // e.g. User scrolls from left to right at a fast pace, resulting in a huge backlog of visible range actions.
                _visibleRangeChanges.Dequeue();
            }

            return _visibleRangeChanges.Dequeue();
        }
    }

    /// <summary>
    /// Runs the deferred steps, reporting progress twice per step, so 3 steps report 1 through 6 of
    /// 6. Each Task.Delay(500) yields back to the caller between steps. Errors end the progress
    /// display and are logged, and the finally block releases the worker loop.
    /// </summary>
    private async void OnProgressChanged(object? sender, ProgressChangedEventArgs e)
    {
        try
        {
            // A report without a step generator ends here; the finally block still clears the
            // loading flag.
            if(e.UserState is not Func<IEnumerable<Action>> actionGenerator)
                return;

            _progressUpdater.LoadingStarted();

            _logger.LogInformation("Loading new range {range}", e.UserState as Range);
            var timer = Stopwatch.StartNew();
            // DataLoader decides the steps here, on the thread that raises ProgressChanged.
            var actions = actionGenerator();
            var count = 0;
            var numUpdates = actions.Count() * 2;
            foreach (var action in actions)
            {
                _progressUpdater.ReportProgress(++count, numUpdates);
                await Task.Delay(500);
                action();
                _progressUpdater.ReportProgress(++count, numUpdates);
                await Task.Delay(500);
            }
            
            timer.Stop();
            _logger.LogInformation("Finished loading new range {range}: {totalTime:g}", e.UserState as Range, timer.Elapsed);
            await Task.Delay(500);
            _progressUpdater.LoadingFinished();
        }
        catch(Exception exception)
        {
            _progressUpdater.LoadingFinished();
            _logger.LogError(exception, "Failed to load plot data");
        }
        finally
        {
            lock(_isMainThreadLoadingDataLock)
            {
                _isMainThreadLoadingData = false;
            }
        }
    }

    private int GetBoundedFrameIndex(int frameIndex)
    {
        return Math.Clamp(frameIndex, _minConcatenatedFrameIndex, _maxConcatenatedFrameIndex);
    }

    /// <summary>
    /// Turns window changes into ordered steps against PlotDataManager and reads frames from the
    /// data provider by inclusive index range.
    /// </summary>
    private class DataLoader
    {
        private readonly PlotDataManager _plotDataManager;
        private readonly IDataProvider _dataProvider;

        public DataLoader(PlotDataManager plotDataManager, IDataProvider dataProvider)
        {
            _plotDataManager = plotDataManager;
            _dataProvider = dataProvider;
        }

        public void LoadInitialData(Range dataRange)
        {
            var data = LoadData(dataRange.Start, dataRange.End);
            _plotDataManager.AppendFrames(data);
        }

        /// <summary>
        /// Builds the steps without running them. Steps in a branch share a captured local: the
        /// load step fills it and the next step plots it, so they must run in list order. E.g. prev
        /// [100, 199] and new [150, 249]: unload outside [150, 249], then load 200 to 249 and
        /// append. New [300, 399] has no overlap, so the series are cleared and the whole window is
        /// reloaded.
        /// </summary>
        public IEnumerable<Action> GetDataLoadingActions(Range prevRange, Range newRange)
        {
            var actions = new List<Action>();

            // If the new range doesn't have any overlap with the previous range, just clear the data and reload.
            if(newRange.End <= prevRange.Start || newRange.Start >= prevRange.End)
            {
                IReadOnlyList<Frame>? data = null;
                actions.Add(_plotDataManager.ClearData);
                actions.Add(() => data = LoadData(newRange.Start, newRange.End));
                actions.Add(() => _plotDataManager.AppendFrames(data!));
            }
            else
            {
                // Remove unused frames.
                actions.Add(() => _plotDataManager.UnloadFramesOutsideOfRange(newRange.Start, newRange.End));

                // At most one side is loaded; when the window moved back, front frames are loaded
                // and the back check is skipped.
                var loadFrontFrames = prevRange.Start > newRange.Start;
                var loadBackFrames = prevRange.End < newRange.End;

                // Load front frames if needed.
                if(loadFrontFrames)
                {
                    IReadOnlyList<Frame>? frontData = null;
                    // The front part runs from the new start up to the frame before the old start.
                    actions.Add(() => frontData = LoadData(newRange.Start, prevRange.Start - 1));
                    actions.Add(() => _plotDataManager.PrependFrames(frontData!));
                }
                // Load back frames if needed.
                else if(loadBackFrames)
                {
                    IReadOnlyList<Frame>? backData = null;
                    actions.Add(() => backData = LoadData(prevRange.End + 1, newRange.End));
                    actions.Add(() => _plotDataManager.AppendFrames(backData!));
                }
            }

            return actions;
        }

        /// <summary>
        /// Converts the inclusive end to a count, e.g. frames 200 to 249 give 50.
        /// </summary>
        private IReadOnlyList<Frame> LoadData(int startFrameIndex, int endFrameIndex)
        {
            var numFrames = endFrameIndex - startFrameIndex + 1;
            return _dataProvider.GetFrames(startFrameIndex, numFrames);
        }
    }

    /// <summary>
    /// Inclusive frame index range with value equality, so windows can be compared with Equals and
    /// logged through ToString.
    /// </summary>
    private class Range
    {
        public Range(int start, int end)
        {
            Start = start;
            End = end;
        }

        public int Start { get; private set; }
        public int End { get; private set; }
        public int Size => End - Start + 1;

        public override bool Equals(object? obj)
        {
            return obj is Range other &&
                   Start == other.Start &&
                   End == other.End;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Start, End);
        }

        public override string ToString()
        {
            return $"[{Start}, {End}]";
        }
    }
}
