// Stand-in for the device SDK (namespace SolmeLix.EvrelixDevices): the device source that opens
// data sources for the program's SDK key and licence. The stand-in cannot verify a key, so the
// data sources it gives are refused when a pipeline takes them (see PipelineController.AddPipeline).
namespace SolmeLix.EvrelixDevices
{
    public enum SourceType
    {
        UNDEFINED, SIMULATED, BT, MULTI_PROTOCOL_LINK, RF, Administrative, BaseStation, Devboard,
        DummyDataSource, aTivesDataSource,
        // The callers name the RF source (its base station) and the Link source in several ways.
        TRIGNO_RF = RF, CentroDevice = RF, EvrelixTrignoBase = RF, EvrelixTrignoRf = RF, Lite = RF,
        RFDevice = RF, Rf = RF, Trigno = RF, TrignoBaseStation = RF, TrignoRfDataSource = RF,
        TRIGNO_LINK = MULTI_PROTOCOL_LINK, Link = MULTI_PROTOCOL_LINK,
        TrignoLinkDataSource = MULTI_PROTOCOL_LINK, TrignoLinkStation = MULTI_PROTOCOL_LINK
    }

    /// <summary>
    /// A data source as handed out by <see cref="DeviceSourcePortable"/>, carrying the key and
    /// licence it is to be opened with.
    /// </summary>
    public class DataSource
    {
        internal DataSource(SourceType[] types, string name)
        {
            Types = types;
            Name = name;
        }

        public SourceType[] Types { get; }

        public string Name { get; }

        public string Key { get; set; }

        public string License { get; set; }
    }

    public class DeviceSourcePortable
    {
        private readonly string _key;
        private readonly string _license;
        private Action<string, object[]> _debugOutput;

        public DeviceSourcePortable(string key, string license)
        {
            _key = key;
            _license = license;
        }

        public void SetDebugOutputStream(Action<string, object[]> output)
        {
            _debugOutput = output;
        }

        public DataSource GetDataSource(SourceType[] types, string name)
        {
            _debugOutput?.Invoke("Data source requested: {0}", new object[] { name });
            return new DataSource(types, name) { Key = _key, License = _license };
        }
    }
}
