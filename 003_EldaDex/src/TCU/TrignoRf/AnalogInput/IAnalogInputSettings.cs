/*
 * Tracks whether analog inputs are enabled, raises an event when that changes, and applies the
 * settings.
 */
using System;

namespace EldaDex.TCU.TrignoRf.AnalogInput;

internal interface IAnalogInputSettings
{
    event EventHandler AreAnalogInputsEnabledChanged;
    bool AreAnalogInputsEnabled { get; }
    void ApplyAnalogInputSettings();
}
