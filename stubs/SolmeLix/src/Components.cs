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

    public static class EvrelixComponentTypes
    {
        public const string IV = "IV";
        public const string Sniff = "Sniff";
    }
}

namespace SolmeLix.Components.TrignoRf
{
    public class SensorTrignoRf : SolmeLix.Components.Component
    {
    }
}

namespace SolmeLix.Components.TrignoLink
{
    public class SensorTrignoLink : SolmeLix.Components.Component
    {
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
    }

    public class SensorTrignoLinkBT : SensorTrignoLink
    {
    }

    public class SensorTrignoLinkMoxyBT : SensorTrignoLinkBT
    {
    }

    public class SensorTrignoLinkMoticon : SensorTrignoLink
    {
    }

    public class SensorTrignoLinkVO2 : SensorTrignoLink
    {
    }
}
