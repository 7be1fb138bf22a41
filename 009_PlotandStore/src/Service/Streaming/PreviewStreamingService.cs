/*
 * Runs a preview stream that has no trial and no database behind it; the stream context comes from
 * a PreviewDataStreamTrialConfigModel and a context configuration without trial initialization
 * data. Otherwise the lifecycle matches the recording service. Start creates start and stop
 * contexts on one stream context and relays their events through weak handlers. A non-null stop
 * context blocks a second start until DisposeStreamContextAsync clears both fields.
 * DisarmPipelineAsync goes straight to the API bridge and neither checks nor changes the stream
 * state.
 */
using SolmeLix.Events;
using EldaDex.API;
using EldaDex.API.StreamContext;
using EldaDex.API.StreamContext.DataStream;
using EldaDex.Plotter;
using Plot_and_Store.Model.Streaming;
using Plot_and_Store.Service.Streaming.Context;
using Plot_and_Store.ViewModel.Plots;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.Service.Streaming
{
    public class PreviewStreamingService
    {
        private readonly ApiPipelineBridge _apiBridge;
        private readonly PlotterBridge _plotter;

        private StreamStartContext _startStreamContext;
        private StreamStopContext _stopStreamContext;

        public event EventHandler StreamStarted;
        public event EventHandler<CollectionCompleteEvent> StreamCompleted;

        public PreviewStreamingService(ApiPipelineBridge apiBridge, PlotterBridge plotter)
        {
            _apiBridge = apiBridge;
            _plotter = plotter;
        }

        public async Task<StreamTimerViewModel> StartStreamAsync()
        {
            if (_stopStreamContext != null)
            {
                throw new InvalidOperationException("Previous stream has not been disposed, cannot start new stream.");
            }

            var config = new PreviewDataStreamTrialConfigModel();
            // Null is passed where the recording service supplies its trial initialization
            // context, so no trial is attached to this stream.
            var streamContextConfig = new DataStreamContextConfiguration(null);
            // The explicit type argument makes the preview config model be treated as
            // IDataStreamTrialConfiguration.
            var streamContext = await _apiBridge.CreateStreamContextAsync<IDataStreamTrialConfiguration>(
                streamContextConfig, config);

            _startStreamContext = new StreamStartContext(streamContext, _apiBridge);
            // Subscribed before starting so the started event is not missed; weak registration
            // keeps the contexts from holding this service.
            WeakEventManager<StreamStartContext, EventArgs>.AddHandler(_startStreamContext, "StreamStarted", OnStreamStarted);

            _stopStreamContext = new StreamStopContext(streamContext, _apiBridge);
            WeakEventManager<StreamStopContext, CollectionCompleteEvent>.AddHandler(_stopStreamContext, "StreamCompleted", OnStreamCompleted);

            await _startStreamContext.StartStreamAsync();

            return new StreamTimerViewModel(_apiBridge);
        }

        public UserControl GetPlotControlBar() => _plotter.GetPlotControlPanel();

        public async Task StopStreamAsync()
        {
            if (_stopStreamContext == null)
            {
                throw new InvalidOperationException("There is no stream currently running, cannot stop stream");
            }

            await _stopStreamContext.StopStreamAsync();
        }

        /// <summary>
        /// Has no stream guard, so it can be called whether or not a stream context currently
        /// exists.
        /// </summary>
        public async Task DisarmPipelineAsync()
        {
            await _apiBridge.DisarmAsync();
        }

        /// <summary>
        /// With no database to save, only the stream context is disposed. Clearing the fields
        /// afterwards is what allows StartStreamAsync to run again.
        /// </summary>
        public async Task DisposeStreamContextAsync()
        {
            if (_stopStreamContext == null)
            {
                throw new InvalidOperationException("There is no stream context, cannot dispose");
            }

            await _stopStreamContext.DisposeAsync();
            _startStreamContext = null;
            _stopStreamContext = null;
        }

        /// <summary>
        /// One-shot relay: unsubscribes first, then forwards the sender and arguments to
        /// StreamStarted.
        /// </summary>
        private void OnStreamStarted(object sender, EventArgs e)
        {
            WeakEventManager<StreamStartContext, EventArgs>.RemoveHandler(_startStreamContext, "StreamStarted", OnStreamStarted);
            StreamStarted?.Invoke(sender, e);
        }

        /// <summary>
        /// One-shot relay for completion, forwarding the collection-complete data to
        /// StreamCompleted.
        /// </summary>
        private void OnStreamCompleted(object sender, CollectionCompleteEvent e)
        {
            WeakEventManager<StreamStopContext, CollectionCompleteEvent>.RemoveHandler(_stopStreamContext, "StreamCompleted", OnStreamCompleted);
            StreamCompleted?.Invoke(sender, e);
        }
    }
}
