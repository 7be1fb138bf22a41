// Stand-in for the device SDK (namespaces SolmeLix.Configurations*): stream configurations handed
// to a pipeline. Plain: with no pipeline they configure nothing.
namespace SolmeLix.Configurations
{
    public class OutputConfig
    {
    }
}

namespace SolmeLix.Configurations.DataSource
{
    public class TrignoDsConfig
    {
        public SolmeLix.Utils.TrignoTrigger Trigger { get; } = new SolmeLix.Utils.TrignoTrigger();

        public void SetCentroTrigger(SolmeLix.Utils.InputTrigger inputTrigger, SolmeLix.Utils.OutputTrigger startOutputTrigger, SolmeLix.Utils.OutputTrigger stopOutputTrigger, bool isEventButton1Enabled, bool isEventButton2Enabled, SolmeLix.Utils.BeaconSync beaconSync)
        {
            Trigger.InTrigger = inputTrigger;
            Trigger.StartOutTrigger = startOutputTrigger;
            Trigger.StopOutTrigger = stopOutputTrigger;
            Trigger.EventButton1 = isEventButton1Enabled;
            Trigger.EventButton2 = isEventButton2Enabled;
            Trigger.BeaconSyncTrigger = beaconSync;
        }

        public void SetLegacyTrigger(bool startTrigger, bool stopTrigger, bool outputArmed)
        {
            Trigger.StartTrig = startTrigger;
            Trigger.StopTrig = stopTrigger;
            Trigger.OutputArmed = outputArmed;
        }
    }
}
