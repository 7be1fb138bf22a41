// Stand-in for the device SDK (namespaces SolmeLix.Exceptions, SolmeLix.LocalMemory.*,
// SolmeLix.DataSources.FirmwareVersions.*, SolmeLix.Utils.TrignoCentro): exceptions, base-station
// storage (triggers kept as JSON at the path given) and firmware lists. Plain: the stand-in ships
// no firmware.
namespace SolmeLix.Exceptions
{
    public class FirmwareUpdateFailedException : Exception
    {
        public FirmwareUpdateFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class BaseFirmwareOutOfDateException : Exception
    {
    }

    public class BaseDetectionFailedException : Exception
    {
    }

    public class NoDFUModeException : Exception
    {
    }
}

namespace SolmeLix.LocalMemory.Triggers
{
    public class CentroTriggerConfiguration
    {
        public SolmeLix.Utils.InputTrigger InputTrigger { get; set; }

        public SolmeLix.Utils.OutputTrigger StartOutputTrigger { get; set; }

        public SolmeLix.Utils.OutputTrigger StopOutputTrigger { get; set; }

        public SolmeLix.Utils.BeaconSync BeaconSync { get; set; }

        public bool IsEventButton1Enabled { get; set; }

        public bool IsEventButton2Enabled { get; set; }

        public bool IsStartInputTriggerEnabled { get; set; }

        public bool IsStopInputTriggerEnabled { get; set; }

        public bool IsOutputTriggerEnabled { get; set; }
    }
}

namespace SolmeLix.LocalMemory.Configuration.Trigger
{
    /// <summary>
    /// Stores the trigger configuration as JSON at the given path; with no file there, Read gives
    /// a configuration holding no triggers.
    /// </summary>
    public class TriggerStorage
    {
        public TriggerStorage(string path)
        {
            Path = path;
        }

        private string Path { get; }

        public SolmeLix.LocalMemory.Triggers.CentroTriggerConfiguration Read() => File.Exists(Path)
            ? System.Text.Json.JsonSerializer.Deserialize<SolmeLix.LocalMemory.Triggers.CentroTriggerConfiguration>(File.ReadAllText(Path))
            : new SolmeLix.LocalMemory.Triggers.CentroTriggerConfiguration();

        public void Write(SolmeLix.LocalMemory.Triggers.CentroTriggerConfiguration configuration) =>
            File.WriteAllText(Path, System.Text.Json.JsonSerializer.Serialize(configuration));
    }
}

namespace SolmeLix.DataSources.FirmwareVersions
{
    public class FirmwareVersion
    {
        public string Version { get; set; }

        public override string ToString() => Version;
    }
}

namespace SolmeLix.DataSources.FirmwareVersions.LiteFirmwareVersions
{
    public class LiteFirmwareVersion : SolmeLix.DataSources.FirmwareVersions.FirmwareVersion
    {
    }

    public static class LiteFirmwareVersions
    {
        public static List<LiteFirmwareVersion> GetAvailableLiteFirmwareVersions() => new List<LiteFirmwareVersion>();
    }
}

namespace SolmeLix.DataSources.FirmwareVersions.LinkFirmwareVersions
{
    public class LinkFirmwareVersion : SolmeLix.DataSources.FirmwareVersions.FirmwareVersion
    {
    }

    public static class LinkFirmwareVersions
    {
        public static List<LinkFirmwareVersion> GetAvailableLinkFirmwareVersions() => new List<LinkFirmwareVersion>();
    }
}

namespace SolmeLix.DataSources.FirmwareVersions.CentroFirmwareVersions
{
    public class CentroFirmwareVersionSet : SolmeLix.DataSources.FirmwareVersions.FirmwareVersion
    {
    }

    public static class CentroFirmwareVersions
    {
        public static List<CentroFirmwareVersionSet> GetAvailableCentroFirmwareVersionSets() => new List<CentroFirmwareVersionSet>();
    }
}

namespace SolmeLix.Utils.TrignoCentro
{
    public class WiredAnalogInputSettings
    {
        public NumberOfChannelsAndSampleRate NumberOfChannels { get; set; }

        public List<(InputMux InputMux, InputGain InputGain, OutputGain OutputGain)> Channels { get; } = new();

        public enum InputGain
        {
            _10, _5, _1, _0_8, _0_66, _0_5, _0_2, _0_1, _0_09, _0_08, _0_055, _0_02
        }

        public enum OutputGain
        {
            V1, V1_25, V1_375
        }

        public enum InputMux
        {
            Channel1, Channel2, ShortNoninvertingAndInvertingInputsTogetherOnFEM,
            FEMsInternalTestMultiplierAVssByDefault, ShortADCInputsInternally,
            ShortADCOutputsInternallyAndConnectToANIP
        }

        public enum NumberOfChannelsAndSampleRate
        {
            Channel_0_0_KHz_FrameSize_07, Channel_1_0222_KHz_FrameSize_08, Channel_2_02222_KHz_FrameSize_09,
            Channel_4_02222_KHz_FrameSize_10, Channel_6_032222_KHz_FrameSize_11
        }
    }
}
