/*
 * Trigger view model for a setup without triggers. All three switches are get-only and stay false,
 * and each call returns a disabled configurer.
 */
using EldaDex.API.Triggers;
using IxdaVik.BaseClasses;

namespace Plot_and_Store.ViewModel.Triggers
{
    internal class TrignoLiteTriggersViewModel : PropertyChangedBase,
        ITriggersViewModel
    {
        public bool IsStartInputTriggerEnabled { get; }
        public bool IsStopInputTriggerEnabled { get; }
        public bool IsOutputTriggerEnabled { get; }
        public bool IsDelayedStream { private get; set; }
        public bool IsTimedStream { private get; set; }

        public ITriggerConfigurer GetTriggerConfigurer() =>
            new DisabledTriggerConfigurer();
    }
}
