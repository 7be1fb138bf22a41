/*
 * Stops a stream context and waits for the pipeline's collection-complete event, then saves and
 * disposes the context. DisposeAsync throws until that event has arrived, and StopStreamAsync
 * throws once it has.
 */
using EldaDex.API;
using EldaDex.API.StreamContext;
using SolmeLix.Events;

namespace Plot_and_Store.Service.Streaming.Context;

internal class StreamStopContext
{
    public event EventHandler<CollectionCompleteEvent>? StreamCompleted;

    private readonly IStreamContext _streamContext;
    private readonly ApiPipelineBridge _apiBridge;

    private bool _isStreaming = true;

    public StreamStopContext(IStreamContext streamContext, ApiPipelineBridge apiBridge)
    {
        _streamContext = streamContext;
        _apiBridge = apiBridge;

        // Subscribing in the constructor means completion is seen even if it arrives before
        // StopStreamAsync is called.
        _apiBridge.CollectionComplete += OnCollectionComplete;
    }

    public async Task StopStreamAsync()
    {
        if (!_isStreaming)
        {
            throw new InvalidOperationException("Cannot stop a stream after it has already finished");
        }

        // The stop request is sent first, and the wait below then lasts until OnCollectionComplete
        // clears the flag.
        await _streamContext.StopAsync();
        await Task.Run(() =>
        {
            while (_isStreaming) { } // block Thread until stream has completed, but do not block UI thread
        });
       
    }

    private void OnCollectionComplete(object? sender, CollectionCompleteEvent e)
    {
        _apiBridge.CollectionComplete -=OnCollectionComplete;
        // Clearing the flag releases the wait in StopStreamAsync and allows DisposeAsync.
        _isStreaming = false;
        StreamCompleted?.Invoke(this, e);
    }

    public async Task DisposeAsync()
    {
        if (_isStreaming)
        {
            throw new InvalidOperationException(
                "Cannot dispose of the stop stream context while the stream is still running");
        }

        await _streamContext.SaveAsync();
        await _streamContext.DisposeAsync();
    }

}
