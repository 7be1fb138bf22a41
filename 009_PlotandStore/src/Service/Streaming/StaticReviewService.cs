/*
 * Opens a stored trial for static review on the plotter and handles its transforms, saving and
 * teardown. LoadTrialAsync must come first: it builds the static context that Save, SaveAndExit
 * and Exit use, displays it, and starts forwarding the plotter's export-between-markers event.
 * CleanUp detaches that forwarding and clears the plotter, while Exit or SaveAndExit dispose the
 * context.
 */
using SolmeLix.Bridge;
using EldaDex.API;
using EldaDex.API.StaticContext;
using EldaDex.API.StaticContext.Plotted;
using EldaDex.Events.EventMarkers;
using EldaDex.FileManagement.WritingContexts;
using EldaDex.Plotter;
using EldaDex.Utility;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Plot_and_Store.ViewModel.Plots;
using System.Windows.Controls;
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;
using Evrelix.Plotter;
using EldaDex.API.Transforms;
using EldaDex.API.Transforms.StaticTransformHelper;
using EldaDex.Models;

namespace Plot_and_Store.Service.Streaming;

public class StaticReviewService
{
    private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
    private readonly RepositoryManager _repoManager;
    private readonly MasterBridge _bridge;

    private IStaticContext _context;

    /// <summary>
    /// This is a public delegate field rather than an event, so outside code can invoke it or
    /// replace every handler with a single assignment.
    /// </summary>
    public EventHandler<MasterBridgeEventMarkersEventArgs>? ExportBetweenEventMarkersEvent;

    public StaticReviewService(
        IDynamicDbContextFactory<FileManagementContext> contextFactory,
        RepositoryManager repoManager,
        MasterBridge bridge)
    {
        _contextFactory = contextFactory;
        _repoManager = repoManager;
        _bridge = bridge;
    }

    public async Task<(TrialInfoViewModel TrialInfoViewModel, StaticReviewTrialStorage MasterBridgeTrial)> LoadTrialAsync(int trialId)
    {
        var trialStorage = await StaticReviewTrialStorage.GetStorage(_contextFactory, _repoManager, trialId);
        var bridgeTrial = trialStorage.Trial;
        try
        {
            var contextConfig = new PlottedStaticContextConfiguration(trialStorage);
            _context = await _bridge.CreateStaticContextAsync(contextConfig);

            await _context.ConfigureAsync();
            await _context.DisplayAsync();
            _bridge.Plotter.ExportBetweenEventMarkersEvent += ExportBetweenEventMarkers;

            // The timer length is the collection length cast to int, which drops any fraction.
            return (new TrialInfoViewModel(bridgeTrial.TrialName)
            {
                StreamTimer = new StreamTimerViewModel((int) bridgeTrial.CollectionLength)
            }, trialStorage);
        }
        catch (Exception e)
        {
            // On any failure the trial is disposed and the error is rethrown wrapped, so the
            // caller never receives the storage.
            bridgeTrial.Dispose();
            throw new Exception("Loading trial failed", e);
        }
    }

    private void ExportBetweenEventMarkers(object? sender, MasterBridgeEventMarkersEventArgs e)
    {
        ExportBetweenEventMarkersEvent?.Invoke(sender, e);
    }

    public UserControl GetPlotControlBar()
    {
        return _bridge.Plotter.GetPlotControlPanel();
    }

    public Control GetPlotOverview()
    {
        return _bridge.Plotter.GetChartOverview();
    }

    public async Task TryDisarmPipelineAsync()
    {
        // Disarming happens only when the API is initialized and the pipeline is Locked; in any
        // other state this does nothing.
        if(_bridge.APIInitalized && _bridge.ApiPipelineBridge.EvrelixPipeline.CurrentState == SolmeLix.Pipelines.Pipeline.ProcessState.Locked)
            await _bridge.ApiPipelineBridge.DisarmAsync();
    }

    public void ApplyRmsToEmgChannels(StaticReviewTrialStorage storage,
        double rmsWindowSize = 0.25)
    {
        // Both transforms act on every EMG channel of the trial in the given storage, with a
        // window of 0.25 unless another value is passed.
        var processor = new TrialMultiStaticTransformProcessor(storage);
        var emgChannels = storage.Trial.GetEmgChannels();
        processor.RunRmsAndApplyToTrial(emgChannels, rmsWindowSize);
    }

    public void NormalizeEmgChannels(StaticReviewTrialStorage storage,
        double rmsWindowSize = 0.25)
    {
        var processor = new TrialMultiStaticTransformProcessor(storage);
        var emgChannels = storage.Trial.GetEmgChannels();
        processor.RunNormalizationAndApplyToTrial(emgChannels, rmsWindowSize: rmsWindowSize);
    }

    public async Task Save()
    {
        await _context.SaveAsync();
    }

    public async Task SaveAndExit()
    {
        // Saving comes before disposing. After either exit method, the next LoadTrialAsync
        // replaces the context.
        await _context.SaveAsync();
        await _context.DisposeAsync();
    }

    public async Task Exit()
    {
        await _context.DisposeAsync();
    }

    public void CleanUp()
    {
        _bridge.Plotter.CleanUp();
        _bridge.Plotter.ExportBetweenEventMarkersEvent -= ExportBetweenEventMarkers;
    }
}
