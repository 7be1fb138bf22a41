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
        internal DataSource(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        public string Key { get; set; }

        public string License { get; set; }
    }

    /// <summary>
    /// The caller gives each data source its key and licence; the stand-in writes no debug output.
    /// </summary>
    public class DeviceSourcePortable
    {
        public DeviceSourcePortable(string key, string license)
        {
        }

        public void SetDebugOutputStream(Action<string, object[]> output)
        {
        }

        public DataSource GetDataSource(SourceType[] types, string name) => new DataSource(name);
    }
}
