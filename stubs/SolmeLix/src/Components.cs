// Stand-in for the device SDK (namespace SolmeLix.Components): sensor components as a pipeline's
// managers report them. With no pipeline none is ever made.
using SolmeLix.Channels;
using SolmeLix.Utils;

namespace SolmeLix.Components
{
    public class Component
    {
        public Guid Id { get; set; }

        public string FriendlyName { get; set; }

        public string InternalName { get; set; }

        public bool IsSelected { get; set; }

        public SelectionState State { get; set; }

        public List<Channel> TrignoChannels { get; set; } = new List<Channel>();
    }

    public enum EvrelixComponentTypes
    {
        IV = 1,
        Sniff = 2
    }
}

namespace SolmeLix.Components.TrignoRf
{
    public class WiredAnalogInputComponent : SensorTrignoRf
    {
    }

    public class SensorTrignoRf : SolmeLix.Components.Component
    {
        public SensorProperties Properties { get; set; } = new SensorProperties();

        public SensorConfiguration Configuration { get; set; } = new SensorConfiguration();

        public int PairNumber { get; set; }

        /// <summary>
        /// Makes the named mode (one of Configuration.SampleModes) the sensor's mode.
        /// </summary>
        public void SelectSampleMode(string mode)
        {
            Configuration.ModeString = mode;
            Configuration.SampleMode = Configuration.SampleModes.IndexOf(mode);
        }
    }

    public class SensorProperties
    {
        public int Sid { get; set; }

        public string Fw { get; set; }

        public int Type { get; set; }

        public float BatteryPercent { get; set; }

        public int PowerOnCount { get; set; }

        public int PowerOnTimeSeconds { get; set; }
    }

    public class SensorConfiguration
    {
        public List<string> SampleModes { get; set; } = new List<string>();

        public int SampleMode { get; set; }

        public string ModeString { get; set; }

        public byte DIOSettings { get; set; }

        public int Bandwidth { get; set; }
    }
}

namespace SolmeLix.Components.TrignoLink
{
    public class SensorTrignoLink : SolmeLix.Components.Component
    {
        public int Type { get; set; }

        public int DeviceIndex { get; set; }

        public List<SolmeLix.Channels.Link.ChannelLink> LinkChannels { get; set; } = new List<SolmeLix.Channels.Link.ChannelLink>();
    }
}

namespace SolmeLix.Components.Simulated
{
    public class SensorSim : SolmeLix.Components.Component
    {
    }
}

namespace SolmeLix.Components.TrignoLink
{
    public class SensorTrignoLinkANT : SensorTrignoLink
    {
        public ulong SensorNumber { get; set; }

        public SolmeLix.Utils.TrignoConfiguration.ANT_DEVICE_TYPE DeviceType { get; set; }
    }

    public class SensorTrignoLinkBT : SensorTrignoLink
    {
        public ulong MACAddress { get; set; }

        public SolmeLix.Utils.TrignoConfiguration.BT_DEVICE_TYPE DeviceType { get; set; }
    }

    public class SensorTrignoLinkMoxyBT : SensorTrignoLinkBT
    {
        public enum UPDATE_TYPE
        {
            HALFHZ_NONO, TWOHZ_NONO, HALFHZ_SMO, ONEHZ_SMO
        }

        public int StickerNumber { get; set; }

        public UPDATE_TYPE UpdateType { get; set; }
    }

    public class SensorTrignoLinkMoticon : SensorTrignoLinkBT
    {
        public string Mode { get; set; }

        public List<string> Modes { get; set; } = new List<string>();
    }

    public class SensorTrignoLinkVO2 : SensorTrignoLinkBT
    {
        public string CalibrationVolume { get; set; }

        public List<string> CalibrationVolumes { get; set; } = new List<string>();

        public string MaskSize { get; set; }

        public List<string> MaskSizes { get; set; } = new List<string>();

        public string VentSize { get; set; }

        public List<string> VentSizes { get; set; } = new List<string>();

        public float Weight { get; set; }
    }
}
