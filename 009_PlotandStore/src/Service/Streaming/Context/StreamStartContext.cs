/*
 * Starts a stream context and raises StreamStarted once, when the pipeline first reports
 * collection data.
 */
using EldaDex.API;
using EldaDex.API.StreamContext;
using SolmeLix.Events;

namespace Plot_and_Store.Service.Streaming.Context;

internal class StreamStartContext
{
    public event EventHandler? StreamStarted;

    private readonly IStreamContext _streamContext;
    private readonly ApiPipelineBridge _apiBridge;

    public StreamStartContext(IStreamContext streamContext, ApiPipelineBridge apiBridge)
    {
        _streamContext = streamContext;
        _apiBridge = apiBridge;
    }

    public async Task StartStreamAsync()
    {
        // The handler is attached before configuring and starting, so the first data-ready event
        // cannot be missed; it detaches itself after firing once.
        _apiBridge.CollectionDataReady += OnCollectionDataReady;
        await _streamContext.ConfigureAsync();
        await _streamContext.StartAsync();
    }

    private void OnCollectionDataReady(object? sender, ComponentDataReadyEventArgs e)
    {
        StreamStarted?.Invoke(this, e);
        _apiBridge.CollectionDataReady -= OnCollectionDataReady;
    }
}
