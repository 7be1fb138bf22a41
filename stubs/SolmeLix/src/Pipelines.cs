// Stand-in for the device SDK (namespace SolmeLix.Pipelines): the pipeline and its controller.
// A pipeline is only made from a data source whose key and licence are verified; the stand-in
// cannot verify any, so AddPipeline refuses every data source and no pipeline exists.
using SolmeLix.Configurations;
using SolmeLix.Configurations.DataSource;
using SolmeLix.Contracts;
using SolmeLix.Events;
using SolmeLix.EvrelixDevices;
using SolmeLix.Utils.TrignoConfiguration;

namespace SolmeLix.Pipelines
{
    public class PipelineController
    {
        private int _frameThroughput = 1;

        public static PipelineController Instance { get; } = new PipelineController();

        public List<Pipeline> PipelineIds { get; } = new List<Pipeline>();

        /// <summary>
        /// Refuses the data source: its key and licence cannot be verified.
        /// </summary>
        public void AddPipeline(DataSource dataSource)
        {
            throw new UnauthorizedAccessException($"The licence of data source '{dataSource?.Name}' could not be verified.");
        }

        public void RemovePipeline(int index)
        {
            PipelineIds.RemoveAt(index);
        }

        public int GetFrameThroughput() => _frameThroughput;

        public void SetFrameThroughput(int frameThroughput) => _frameThroughput = frameThroughput;
    }

    public class MemorySettings
    {
        public bool IsBaseMemoryReadOnly { get; set; }
    }

    public class Pipeline
    {
        public enum ProcessState
        {
            IDLE, READY_TO_STREAM, STREAMING, Streaming = STREAMING, Locked
        }

        private readonly List<SourceType> _sourceTypes = new List<SourceType>();
        private List<SourceType> _activeDataSources = new List<SourceType>();

        public event EventHandler<ComponentDataReadyEventArgs> CollectionDataReady;
        public event EventHandler<CollectionCompleteEvent> CollectionComplete;
        public event EventHandler<CollectionStartedEvent> CollectionStarted;

        public ITrignoRfManager TrignoRfManager { get; }
        public ITrignoLinkManager TrignoLinkManager { get; }
        public IManager TrignoSimulatedManager { get; }
        public ITransformManager TransformManager { get; }

        public Dictionary<SourceType, List<Dictionary<string, string>>> DataSourceInfo { get; } = new Dictionary<SourceType, List<Dictionary<string, string>>>();

        public MemorySettings MemorySettings { get; } = new MemorySettings();

        public ProcessState CurrentState { get; private set; } = ProcessState.IDLE;

        public double RunTime { get; set; }

        public int UserStreamDelay { get; set; }

        public SourceType[] GetDataSourceTypes() => _sourceTypes.ToArray();

        public List<SourceType> GetActiveDataSources() => _activeDataSources;

        public void SetActiveDataSources(List<SourceType> sourceTypes) => _activeDataSources = sourceTypes;

        public void SetActiveDataSources(SourceType sourceType) => _activeDataSources = new List<SourceType> { sourceType };

        public Task<bool> ApplyInputConfigurations(TrignoDsConfig config) => Task.FromResult(false);

        public Task<bool> ApplyOutputConfigurations(OutputConfig config) => Task.FromResult(false);

        public TrignoDsConfig GetDsConfig() => new TrignoDsConfig();

        public bool ChangeFrequencySet(FREQUENCY_SETS frequencySet) => false;

        public bool EraseAllMemory() => false;

        public Task<bool> Start() => Task.FromResult(false);

        public Task<bool> Stop() => Task.FromResult(false);

        public Task<bool> Scan() => Task.FromResult(false);

        public Task DisarmPipeline() => Task.CompletedTask;
    }
}
