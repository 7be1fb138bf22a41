/*
 * Holds the current streaming state and calls a callback whenever it changes. ReturnToIdle drives
 * any state back to Idle, stopping the stream if needed and waiting on transitional states that
 * another thread is expected to move on.
 */
namespace Plot_and_Store.ViewModel.Plots;

internal class StreamStateTracker
{
    private readonly Action _onStreamingStateUpdated;
    private StreamState _currentState;

    public StreamStateTracker(Action onStreamingStateUpdated)
    {
        _onStreamingStateUpdated = onStreamingStateUpdated;
    }

    public StreamState CurrentState
    {
        get => _currentState;
        set
        {
            if (_currentState != value)
            {
                _currentState = value;
                // Setting the same value again does not run the callback.
                _onStreamingStateUpdated.Invoke();
            }
        }
    }

    /// <summary>
    /// Example: from StartingStream it waits until that state changes. If the new state is
    /// Streaming it calls stopStream, and if the state is then StoppingStream it waits again. Any
    /// other state after a step ends the method.
    /// </summary>
    public async Task ReturnToIdle(Func<Task> stopStream)
    {
        if (CurrentState == StreamState.Idle)
        {
            return;
        }
        if (CurrentState == StreamState.StartingStream)
        {
            // need to wait for the start stream event to get the actual state
            await WaitForStateToChangeFrom(StreamState.StartingStream);
        }
        if (CurrentState == StreamState.Streaming)
        {
            await stopStream();
        }
        if (CurrentState == StreamState.StoppingStream)
        {
            await WaitForStateToChangeFrom(StreamState.StoppingStream);
        }

    }

    public async Task WaitForStateToChangeFrom(StreamState currentState)
    {
        // wait for the state to change
        await Task.Run(() =>
        {
            // Spins on a thread-pool thread until another thread assigns a different CurrentState.
            while (CurrentState == currentState)
            {
            }
        });
    }
}
