/*
 * Tracks elapsed streaming time for display. The bridge constructor counts incoming data frames
 * and turns them into whole seconds, raising a change on the UI thread only when a new second is
 * reached. The int constructor shows a fixed time and subscribes to nothing. Dispose unsubscribes
 * from the bridge.
 */
using System.Windows;
using SolmeLix.Events;
using EldaDex.API;
using IxdaVik.BaseClasses;

namespace Plot_and_Store.ViewModel.Plots;

public class StreamTimerViewModel : PropertyChangedBase, IDisposable
{
    /// <summary>
    /// Seconds per frame, 0.0135. Each data event adds throughput times this value.
    /// </summary>
    private const double TRIGNO_FRAME_LENGTH_MS = 13.5 / 1000; //13.5 milli-seconds per frame   
    private readonly int _frameThroughput;
    private readonly ApiPipelineBridge? _apiBridge;
    private double _currentStreamLength;
    private int _previousWholeSecond;
    public bool recording = false;

    public StreamTimerViewModel(ApiPipelineBridge apiBridge)
    {
        _apiBridge = apiBridge;
        try
        {
            _frameThroughput = _apiBridge.FrameThroughput;
            recording = true;
        }
        catch (NullReferenceException)
        {
            // Fallback throughput when reading FrameThroughput throws. In that case recording
            // stays false.
            _frameThroughput = 2; // Assume it is a Base to use lowest frame throughput possible
        }
        _apiBridge.CollectionDataReady += OnCollectionDataReady;
    }

    public StreamTimerViewModel(int streamTimeInSeconds)
    {
        _previousWholeSecond = streamTimeInSeconds;
    }

    /// <summary>
    /// The constant "c" format turns 75 whole seconds into "00:01:15".
    /// </summary>
    public string StreamTimeLength => $"{TimeSpan.FromSeconds(_previousWholeSecond):c}";

    #region Event Handlers

    private void OnCollectionDataReady(object? sender, ComponentDataReadyEventArgs e)
    {
        // With a throughput of 2, each event adds 0.027 s. After 37 events the total is 0.999,
        // which truncates to 0. At 38 events it is 1.026, so the displayed time becomes 1 s.
        _currentStreamLength += _frameThroughput * TRIGNO_FRAME_LENGTH_MS;
        var calculatedStreamLengthInSeconds = (int)_currentStreamLength;
        // If the whole seconds have changed, raise a property changed event; avoids raising it too often
        if (_previousWholeSecond >= calculatedStreamLengthInSeconds) return;
        _previousWholeSecond = calculatedStreamLengthInSeconds;
        // Force this to occur on the right thread
        Application.Current.Dispatcher.Invoke((() => RaisePropertyChanged(nameof(StreamTimeLength))), System.Windows.Threading.DispatcherPriority.Send);
    }

    #endregion Event Handlers

    #region Dispose

    private bool disposedValue;

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                // Null for the fixed-time constructor, which never subscribed.
                if (_apiBridge is not null)
                    _apiBridge.CollectionDataReady -= OnCollectionDataReady;
            }
            disposedValue = true;
        }
    }
    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    #endregion Dispose
}
