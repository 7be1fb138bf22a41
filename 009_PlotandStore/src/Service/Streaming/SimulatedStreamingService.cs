/*
 * Replays a stored trial through the API pipeline as a simulated stream. Calls go
 * StartStreamAsync, then StopStreamAsync, then DisposeStreamContextAsync, and a new start is
 * refused until the last one has cleared the stop context. Start and stop each go through a
 * context object whose one-shot events are forwarded here as StreamStarted and StreamCompleted.
 * These use weak handlers, so those contexts do not keep this service alive.
 */
using SolmeLix.Events;
using EldaDex.API;
using EldaDex.API.StreamContext;
using EldaDex.API.StreamContext.SimulatedStream;
using EldaDex.Plotter;
using EldaDex.Utility;
using Microsoft.EntityFrameworkCore;
using Plot_and_Store.Model.Streaming;
using Plot_and_Store.Service.Streaming.Context;
using Plot_and_Store.ViewModel.Plots;
using System.Windows;
using System.Windows.Controls;
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;

namespace Plot_and_Store.Service.Streaming;

public class SimulatedStreamingService
{
    public event EventHandler? StreamStarted;

    public event EventHandler<CollectionCompleteEvent>? StreamCompleted;

    private readonly ApiPipelineBridge _apiBridge;

    private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;

    private readonly PlotterBridge _plotter;

    private readonly RepositoryManager _repoManager;

    private readonly int _trialId;

    /// <summary>
    /// Both are set together by StartStreamAsync and cleared together by DisposeStreamContextAsync;
    /// a non-null _stopStreamContext means a stream is running or not yet disposed.
    /// </summary>
    private StreamStartContext? _startStreamContext;
    private StreamStopContext? _stopStreamContext;

    public SimulatedStreamingService(ApiPipelineBridge apiBridge, IDynamicDbContextFactory<FileManagementContext> contextFactory, PlotterBridge plotter, RepositoryManager repoManager, int trialId)
    {
        _apiBridge = apiBridge;
        _contextFactory = contextFactory;
        _plotter = plotter;
        _repoManager = repoManager;
        _trialId = trialId;
    }

    public async Task<TrialInfoViewModel> StartStreamAsync()
    {
        if (_stopStreamContext != null)
        {
            throw new InvalidOperationException("Previous stream has not been disposed, cannot start new stream.");
        }

        var trial = await DbMasterBridgeTrialFactory.CreateInstanceAsync(_contextFactory, _repoManager, _trialId);

        var streamContextConfig = new SimulatedStreamContextConfiguration(trial);
        var trialConfig = new SimulatedStreamTrialConfigModel();
        var streamContext = await _apiBridge.CreateStreamContextAsync(streamContextConfig, trialConfig);

        _startStreamContext = new StreamStartContext(streamContext, _apiBridge);
        WeakEventManager<StreamStartContext, EventArgs>.AddHandler(_startStreamContext, nameof(StreamStartContext.StreamStarted), OnStreamStarted);

        // The stop context subscribes to collection completion as it is built, before the stream
        // starts.
        _stopStreamContext = new StreamStopContext(streamContext, _apiBridge);
        WeakEventManager<StreamStopContext, CollectionCompleteEvent>.AddHandler(_stopStreamContext, nameof(StreamStopContext.StreamCompleted), OnStreamCompleted);

        await _startStreamContext.StartStreamAsync();

        using var dbContext = _contextFactory.CreateDbContext();
        // A separate short-lived context reads the trial name; SingleAsync throws if the id has no
        // row.
        var md = await dbContext.Trials.SingleAsync(t => t.TrialId == _trialId);

        return new TrialInfoViewModel(md.Name)
        {
            StreamTimer = new StreamTimerViewModel(_apiBridge),
        };
    }

    public UserControl GetPlotControlBar()
    {
        return _plotter.GetPlotControlPanel();
    }

    public async Task StopStreamAsync()
    {
        if (_stopStreamContext == null)
        {
            throw new InvalidOperationException("There is no stream currently running, cannot stop stream");
        }
        // This returns only after the pipeline reports collection complete.
        await _stopStreamContext.StopStreamAsync();
    }

    public async Task DisarmPipelineAsync()
    {
        await _apiBridge.DisarmAsync();
    }

    public async Task<int> DisposeStreamContextAsync()
    {
        if (_stopStreamContext == null)
        {
            throw new InvalidOperationException("There is no stream context, cannot dispose");
        }
        // This throws if the stream has not completed, which leaves both contexts in place.
        await _stopStreamContext.DisposeAsync();
        _startStreamContext = null;
        _stopStreamContext = null;
        return _trialId;
    }

    private void OnStreamStarted(object? sender, EventArgs e)
    {
        // Each forwarding handler detaches itself after its first call. The sender passed on is
        // the inner context, not this service.
        WeakEventManager<StreamStartContext, EventArgs>.RemoveHandler(_startStreamContext!, nameof(StreamStartContext.StreamStarted), OnStreamStarted);
        StreamStarted?.Invoke(sender, e);
    }

    private void OnStreamCompleted(object? sender, CollectionCompleteEvent e)
    {
        WeakEventManager<StreamStopContext, CollectionCompleteEvent>.RemoveHandler(_stopStreamContext!, nameof(StreamStopContext.StreamCompleted), OnStreamCompleted);
        StreamCompleted?.Invoke(sender, e);
    }
}
