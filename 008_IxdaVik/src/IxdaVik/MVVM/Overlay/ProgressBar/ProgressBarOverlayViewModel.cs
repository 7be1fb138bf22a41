/*
 * Runs a long task behind an overlay, shows its progress, and then asks the overlay host to close
 * it. Load starts the subclass task on the thread pool with a progress sink. The sink turns each
 * ProgressReport into a rounded percentage, an elapsed time and a coarse remaining-time text,
 * while a one-second timer ticks the shared service. The Stop command cancels a token source that
 * the task shares. ETACalculator separately estimates the remaining time from a sliding window of
 * progress samples.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using IxdaVik.MVVM.EventArguments;
using Microsoft.Extensions.Logging;
using ProgressBarService = Evrelix.WpfToolkit.MVVM.Overlay.ProgressBar.ProgressBarService;

namespace IxdaVik.MVVM.Overlay.ProgressBar;

public abstract class ProgressBarOverlayViewModel: PropertyChangedBase, IOverlayContent
{
    private readonly ILogger<ProgressBarOverlayViewModel> _logger;
    private readonly ProgressBarService _service;
    private readonly DelegateCommand _stopCommand;
    private double _percentComplete;
    private TimeSpan _timeElapsed;
    private string _estimatedTimeRemaining;
    public bool _continueClosing;

    /// <summary>
    /// The running task and the Stop command share this source; Stop cancels it and CanStop reads
    /// its state.
    /// </summary>
    protected readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
    protected string _overlayName = "";
    private string _progressBarMessage = "";
    /// <summary>
    /// Milliseconds to wait after a successful task before the close request, so the final progress
    /// stays on screen.
    /// </summary>
    protected virtual int PostTaskDelay { get; } = 2*1000;

    public event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;

    public ProgressBarOverlayViewModel(
        ILogger<ProgressBarOverlayViewModel> logger, ProgressBarService service)
    {
        _logger = logger;
        _service = service;
        _stopCommand = new DelegateCommand(OnStop, CanStop);
    }

    public double PercentComplete
    {
        get => _percentComplete;
        private set => SetProperty(ref _percentComplete, value);
    }

    public TimeSpan TimeElapsed
    {
        get => _timeElapsed;
        private set => SetProperty(ref _timeElapsed, value);
    }

    public string EstimatedTimeRemaining
    {
        get => _estimatedTimeRemaining;
        private set => SetProperty(ref _estimatedTimeRemaining, value);
    }
    
    public virtual string OverlayName
    {
        get => _overlayName;
        set => SetProperty(ref _overlayName, value);
    }
    
    public virtual bool ContinueClosing
    {
        get => _continueClosing;
        set => SetProperty(ref _continueClosing, value);
    }

    public virtual string ProgressBarMessage
    {
        get => _progressBarMessage;
        set => SetProperty(ref _progressBarMessage, value);
    }
    
    public bool IsStoppingTask => _cancellationTokenSource.IsCancellationRequested;

    public ICommand StopCommand => _stopCommand;
    
    public virtual bool ShowStopButton => true;

    public virtual void Load()
    {
        // This separate source stops only the elapsed-time loop, apart from the user-facing Stop
        // token.
        var cts = new CancellationTokenSource();
        var cancelToken = cts.Token;
        Task updateTime = null;
        // Because the work runs on the thread pool, the close request is raised off the calling
        // thread.
        Task.Run(async () =>
        {
            var progressTask = StartProgressTask(
                new ProgressUpdater<ProgressReport>(HandleProgressUpdate), 
                _cancellationTokenSource.Token);

            updateTime = UpdateElapsedTime(cancelToken);

            // With a null task, the wait and the delay are skipped and the close request follows
            // at once.
            if (progressTask != null)
            {
                await progressTask;
                cts.Cancel();
                // Awaiting the timer loop lets its last tick finish before the close request.
                await Task.WhenAll(updateTime, Task.Delay(PostTaskDelay));
            }

            var nextOverlay = GetNextOverlay();

            CloseRequested?.Invoke(this,
                new OverlayCloseRequestedEventArgs(nextOverlay));
        }).ExecuteSafeAsync(async ex =>
        {
            // The handler receives the run's exception, stops and awaits the timer loop, and
            // closes into the subclass's error overlay.
            _logger.LogWarning(ex, "Failed to run task.");
            cts.Cancel();
            // updateTime is still null if the failure came before the timer loop was started.
            if(updateTime != null) { await updateTime; }

            var nextOverlay = GetErrorOverlay(ex);

            CloseRequested?.Invoke(this,
                new OverlayCloseRequestedEventArgs(nextOverlay));
        });
    }
    
    protected abstract Task StartProgressTask(IProgress<ProgressReport> reportProgress, CancellationToken cancellationToken);
    protected abstract IOverlayContent GetErrorOverlay(Exception ex);

    /// <summary>
    /// Returning null makes the overlay simply close after success.
    /// </summary>
    protected virtual IOverlayContent GetNextOverlay()
    {
        return null;
    }

    public virtual Task<bool> CanCloseViewAsync()
    {
        return Task.FromResult(true);
    }

    protected async Task UpdateElapsedTime(CancellationToken cancellationToken)
    {
        // Ticks once a second until the token is cancelled; the cancellation surfaces as
        // OperationCanceledException, which ends the loop without logging.
        PeriodicTimer timer = new(TimeSpan.FromSeconds(1));
        
        try
        {
            while (await timer.WaitForNextTickAsync(cancellationToken))
            {
                // With a null service, the ticks do nothing.
                _service?.UpdateTimer();
            }
        }
        catch (OperationCanceledException)
        {
            //No Logging Needed
        }
        finally
        {
            timer.Dispose();
        }
}

    /// <summary>
    /// Disables Stop once cancellation has been requested.
    /// </summary>
    protected virtual bool CanStop(object obj)
    {
        return !IsStoppingTask;
    }

    private void OnStop(object obj)
    {
        _cancellationTokenSource.Cancel();
        // Re-evaluates CanStop so the button disables, then raises IsStoppingTask, since
        // cancelling the token notifies no binding.
        _stopCommand?.InvokeCanExecuteChanged();
        RaisePropertyChanged(nameof(IsStoppingTask));
    }

    /// <summary>
    /// Minimal IProgress that runs the callback synchronously on the reporting thread, without the
    /// context posting that Progress&lt;T&gt; does.
    /// </summary>
    private class ProgressUpdater<T> : IProgress<T>
    {
        private readonly Action<T> _onProgressUpdate;

        public ProgressUpdater(Action<T> onProgressUpdate)
        {
            _onProgressUpdate = onProgressUpdate;
        }

        public void Report(T value)
        {
            _onProgressUpdate.Invoke(value);
        }
    }

    protected void HandleProgressUpdate(ProgressReport progress)
    {
        double CalculatePercent(int numProcessed, int totalToBeProcessed)
        {
            // Zero of zero counts as done, so it gives 100; 3 of 8 gives 37.5.
            return numProcessed == 0 && totalToBeProcessed == 0
                ? 100
                : ((numProcessed * 100.0) / totalToBeProcessed);
        }

        var fraction = CalculatePercent(progress.NumProcessed, progress.TotalToBeProcessed);
        // Math.Round rounds half to even, so 37.5 gives 38 but 12.5 gives 12; the cap holds a
        // report with more processed than expected at 100.
        PercentComplete = Math.Min((int)Math.Round(fraction), 100);

        TimeElapsed = RoundToNearestSecond(progress.ElapsedTime);
        EstimatedTimeRemaining = ConvertToEstimateString(
                progress.EstimatedRemainingProcessingTime);
    }

    /// <summary>
    /// Picks the largest nonzero unit among hours, minutes and seconds and uses the plural text
    /// above one. For example, 1 h 20 m shows ~1 with the hour text, and 3 m 40 s shows ~3 minutes.
    /// The Days component is not looked at, and a zero span shows ~1 second.
    /// </summary>
    private static string ConvertToEstimateString(TimeSpan timeSpan)
    {
        int appropriateTime = 1;
        string appropriateMeasure = Evrelix.WpfToolkit.Properties.Resources.Second;

        if (timeSpan.Hours > 0)
        {
            appropriateTime = timeSpan.Hours;
            appropriateMeasure = appropriateTime > 1 ? Evrelix.WpfToolkit.Properties.Resources.Hours : Evrelix.WpfToolkit.Properties.Resources.Hour;
        }
        else if (timeSpan.Minutes > 0)
        {
            appropriateTime = timeSpan.Minutes;
            appropriateMeasure = appropriateTime > 1 ? Evrelix.WpfToolkit.Properties.Resources.Minutes : Evrelix.WpfToolkit.Properties.Resources.Minute;
        }
        else if(timeSpan.Seconds > 0)
        {
            appropriateTime = timeSpan.Seconds;
            appropriateMeasure = appropriateTime > 1
                ? Evrelix.WpfToolkit.Properties.Resources.Seconds
                : Evrelix.WpfToolkit.Properties.Resources.Second;
        }

        return $"~{appropriateTime} {appropriateMeasure}";
    }

    private static TimeSpan RoundToNearestSecond(TimeSpan timeSpan)
    {
        // 4.6 s becomes 5 s; an exact half rounds to even, so 4.5 s becomes 4 s.
        return TimeSpan.FromSeconds(Math.Round(timeSpan.TotalSeconds));
    }
}

/// <summary>
/// Snapshot that a task passes to its progress sink: the counts drive the percentage, and the
/// remaining span drives the estimate text.
/// </summary>
public class ProgressReport
{
    public ProgressReport(TimeSpan estimatedRemainingProcessingTime, TimeSpan elapsedTime, int numProcessed, int totalToBeProcessed)
    {
        EstimatedRemainingProcessingTime = estimatedRemainingProcessingTime;
        ElapsedTime = elapsedTime;
        NumProcessed = numProcessed;
        TotalToBeProcessed = totalToBeProcessed;
    }

    public TimeSpan EstimatedRemainingProcessingTime { get; }
    public TimeSpan ElapsedTime { get; }
    public int NumProcessed { get; }
    public int TotalToBeProcessed { get; }
}

/// <summary>
/// Estimates the remaining time by linear extrapolation between the oldest and newest samples of a
/// sliding window. Each sample pairs elapsed stopwatch ticks with progress given as a fraction from
/// 0 to 1.
/// </summary>
public class ETACalculator
{
    /// <summary>
    /// Number of queued samples needed before an estimate is returned.
    /// </summary>
    private readonly int _minimumData;
    /// <summary>
    /// Queue length above which samples are dropped from the front.
    /// </summary>
    private readonly int _windowSize;
    private readonly Stopwatch _timer;
    private readonly object _updateLock = new object();
    private readonly Queue<ProgressItem> _queue;
    private ProgressItem _current;
    /// <summary>
    /// The window start: it is set by the first sample and then by every dequeue, so after trimming
    /// it is the sample removed last, just before the queue's head.
    /// </summary>
    private ProgressItem _oldest;
    
    public ETACalculator(int minimumData, int windowSize)
    {
        _minimumData = minimumData;
        _windowSize = windowSize;
        _queue = new Queue<ProgressItem>(minimumData * 2);
        _timer = Stopwatch.StartNew();
    }

    public TimeSpan ElapsedTime => _timer.Elapsed;
    public TimeSpan EstimatedTimeRemaining
    {
        get
        {
            var start = _oldest;
            var end = _current;
            // TimeSpan.MaxValue stands for unknown: too few samples, or no progress across the
            // window.
            if (_queue.Count < _minimumData || start.Progress == end.Progress)
            {
                return TimeSpan.MaxValue;
            }

            // If progress rose from 0.2 to 0.5 over 30 s, the remaining 0.5 takes 0.5 × 30 / 0.3 =
            // 50 s; dividing ticks by Stopwatch.Frequency turns them into seconds.
            return TimeSpan.FromSeconds((1.0 - end.Progress) * (end.ElapsedTicks - start.ElapsedTicks) /
                                        (end.Progress - start.Progress) / Stopwatch.Frequency);
        }
    }

    /// <summary>
    /// Clears the queued samples and restarts the clock from zero.
    /// </summary>
    public void Reset()
    {
        _queue.Clear();
        _timer.Reset();
        _timer.Start();
    }

    private void ClearExpired()
    {
        while (_queue.Count > _windowSize)
        {
            _oldest = _queue.Dequeue();
        }
    }

    public void Update(double progress)
    {
        lock (_updateLock)
        {
            // A repeated progress value is ignored, so the queue holds only points where progress
            // moved.
            if (_current != null && _current.Progress == progress) { return; }

            // Trimming runs before the new sample is added. With windowSize 2, after samples a to
            // e the queue holds c, d and e, and _oldest is b.
            ClearExpired();
            var elapsedTicks = _timer.ElapsedTicks;
            _current = new ProgressItem(elapsedTicks, progress);
            _queue.Enqueue(_current);
            // The very first sample is also the window start.
            if (_queue.Count == 1)
            {
                _oldest = _current;
            }
        }
    }

    private class ProgressItem
    {
        public ProgressItem(long key, double value)
        {
            ElapsedTicks = key;
            Progress = value;
        }

        public long ElapsedTicks { get; }
        public double Progress { get; }
    }
}
