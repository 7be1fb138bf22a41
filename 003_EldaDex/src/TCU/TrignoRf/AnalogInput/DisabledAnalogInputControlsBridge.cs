/*
 * Analog input settings for a setup without analog inputs: they always report disabled, never
 * raise their change event, and applying does nothing.
 */
using System;
using TrignoControlUtility_API.Bridge.TrignoRf.AnalogInput;

namespace EldaDex.TCU.TrignoRf.AnalogInput
{
    internal class DisabledAnalogInputControlsBridge : IAnalogInputSettings
    {
        public bool AreAnalogInputsEnabled { get; } = false;
        public event EventHandler AreAnalogInputsEnabledChanged;

        public void ApplyAnalogInputSettings() { }
    }
}
