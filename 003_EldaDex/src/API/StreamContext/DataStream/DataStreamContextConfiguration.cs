/*
 * Builds a new DataStreamContext on each call, with a fresh stream clock, bridge subscription
 * manager and event marker, metrics table and plot configuration managers. Only the trial
 * initialization context is shared between the contexts it creates. GetContext is an explicit
 * interface implementation, so it can be called only through IStreamContextConfiguration.
 */
using System;
using System.Threading.Tasks;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using EldaDex.API.Utility;
using EldaDex.Events.DataReady;
using EldaDex.Events.EventMarkers;
using EldaDex.Events.MetricsTable;
using EldaDex.Events.PlotConfiguration;
using EldaDex.Utility;

namespace EldaDex.API.StreamContext.DataStream;

public class DataStreamContextConfiguration : IStreamContextConfiguration<IDataStreamTrialConfiguration>
{
    private readonly ITrialInitializationContext _trialInitContext;
    
    public DataStreamContextConfiguration(ITrialInitializationContext trialInitContext)
    {
        _trialInitContext = trialInitContext;
    }
    
    async Task<IInternalStreamContext> IStreamContextConfiguration<IDataStreamTrialConfiguration>.GetContext(IDataStreamTrialConfiguration trialConfig,
        Pipeline pipeline,
        ApiPipelineBridge apiBridge,
        ModuleCollection moduleCollection,
        EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler)
    {
        // This await completes synchronously, so the context is built without yielding.
        await Task.CompletedTask;
        var streamClock = new StreamClock(pipeline, apiBridge);
        // The bridge subscription manager is passed on so the shpf writer can later subscribe to
        // bridge data.
        var bridgeDataReadySubManager = new BridgeDataReadySubscriptionManager(apiBridge);
        var eventMarkerManager = new EventMarkerManager();
        var metricsTableManager = new MetricsTableManager();
        var plotConfigurationManager = new PlotConfigurationManager();
        
        var chart = new DataStreamContext(pipeline,
            apiBridge,
            moduleCollection,
            trialConfig, 
            _trialInitContext,
            dataReadyEventHandler,
            bridgeDataReadySubManager,
            streamClock,
            eventMarkerManager,
            metricsTableManager,
            plotConfigurationManager);

        return chart;
    }
}
