/*
 * Runs one recorded data-collection stream at a time. StartStreamAsync opens a database context,
 * builds trial initialization data from the trial name, tags and comments, creates a stream
 * context through the API bridge and starts it. Start and stop contexts wrap that one stream
 * context, and their events are relayed through weak handlers to this service's StreamStarted and
 * StreamCompleted. The expected order is start, stop, then DisposeStreamContextAsync, which saves
 * and disposes the database context and clears the per-stream fields so that another stream can
 * start.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;
using SolmeLix.Events;
using EldaDex.API;
using EldaDex.API.StreamContext;
using EldaDex.API.StreamContext.DataStream;
using EldaDex.Plotter;
using Microsoft.EntityFrameworkCore;
using Plot_and_Store.Model.Streaming;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Service.Streaming.Context;
using Plot_and_Store.ViewModel.Plots;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.Service.Streaming
{
    public class DataCollectionService
    {
        private readonly ApiPipelineBridge _apiBridge;
        private readonly RepositoryManager _repoManager;
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
        private readonly PlotterBridge _plotter;

        /// <summary>
        /// Per-stream state, set by StartStreamAsync and cleared together by
        /// DisposeStreamContextAsync; a non-null _stopStreamContext is what every guard in this
        /// class tests.
        /// </summary>
        private FileManagementContext _context;
        private TrialInitializationContext _trialInitContext;
        private StreamStartContext _startStreamContext;
        private StreamStopContext _stopStreamContext;

        public event EventHandler StreamStarted;
        public event EventHandler<CollectionCompleteEvent> StreamCompleted;

        public DataCollectionService(ApiPipelineBridge apiBridge,
            RepositoryManager repoManager,
            IDynamicDbContextFactory<FileManagementContext> contextFactory,
            PlotterBridge plotter)
        {
            _apiBridge = apiBridge;
            _repoManager = repoManager;
            _contextFactory = contextFactory;
            _plotter = plotter;
        }

        public async Task<StreamTimerViewModel> StartStreamAsync(
            string trialName,
            IDataStreamTrialConfiguration trialConfig,
            IEnumerable<TagDto> tags,
            string comments)
        {
            // The stop context is cleared only on dispose, so a stream that has been stopped but
            // not disposed still blocks a new start.
            if(_stopStreamContext != null)
            {
                throw new InvalidOperationException("Previous stream has not been disposed, cannot start new stream.");
            }

            // A new database context for each stream; it stays open for the whole run so that
            // changes made through it are saved when DisposeStreamContextAsync runs.
            _context = _contextFactory.CreateDbContext();
            _trialInitContext = await TrialInitializationContext.CreateInstanceAsync(
                _repoManager, _context, trialName, tags, comments);

            var streamContextConfig = new DataStreamContextConfiguration(_trialInitContext);
            var streamContext = await _apiBridge.CreateStreamContextAsync(
                streamContextConfig, trialConfig);

            _startStreamContext = new StreamStartContext(streamContext, _apiBridge);
            // Handlers are attached before the stream starts, so the started event cannot fire
            // unobserved; the weak registration means the contexts do not keep this service alive.
            WeakEventManager<StreamStartContext, EventArgs>.AddHandler(_startStreamContext, "StreamStarted", OnStreamStarted);

            _stopStreamContext = new StreamStopContext(streamContext, _apiBridge);
            WeakEventManager<StreamStopContext, CollectionCompleteEvent>.AddHandler(_stopStreamContext, "StreamCompleted", OnStreamCompleted);

            // Awaits the start itself; StreamStarted may be raised separately, through
            // OnStreamStarted.
            await _startStreamContext.StartStreamAsync();

            return new StreamTimerViewModel(_apiBridge);
        }

        public UserControl GetPlotControlBar() => _plotter.GetPlotControlPanel();

        public async Task StopStreamAsync()
        {
            if(_stopStreamContext == null)
            {
                throw new InvalidOperationException("There is no stream currently running, cannot stop stream");
            }

            await _stopStreamContext.StopStreamAsync();
        }

        /// <summary>
        /// Disposes the stream context, then saves pending changes, then disposes the database
        /// context. If any of these awaits throws, the fields are not cleared and the guard keeps
        /// refusing new starts.
        /// </summary>
        public async Task<int> DisposeStreamContextAsync()
        {
            if(_stopStreamContext == null)
            {
                throw new InvalidOperationException("There is no stream context, cannot dispose");
            }

            await _stopStreamContext.DisposeAsync();
            await _context.SaveChangesAsync();
            await _context.DisposeAsync();
            // Read before the fields are nulled; a null Trial gives -1, so a caller can tell that
            // no trial id is available.
            var trialId = _trialInitContext.Trial?.TrialId ?? -1;
            _context = null;
            _trialInitContext = null;
            _startStreamContext = null;
            _stopStreamContext = null;
            return trialId;
        }

        /// <summary>
        /// Removes itself first so the relay fires only once per stream, then forwards the original
        /// sender and arguments.
        /// </summary>
        private void OnStreamStarted(object sender, EventArgs e)
        {
            WeakEventManager<StreamStartContext, EventArgs>.RemoveHandler(_startStreamContext, "StreamStarted", OnStreamStarted);
            StreamStarted?.Invoke(sender, e);
        }

        /// <summary>
        /// Same one-shot relay as OnStreamStarted, carrying the collection-complete data to
        /// subscribers of StreamCompleted.
        /// </summary>
        private void OnStreamCompleted(object sender, CollectionCompleteEvent e)
        {
            WeakEventManager<StreamStopContext, CollectionCompleteEvent>.RemoveHandler(_stopStreamContext, "StreamCompleted", OnStreamCompleted);
            StreamCompleted?.Invoke(sender, e);
        }
    }
}
