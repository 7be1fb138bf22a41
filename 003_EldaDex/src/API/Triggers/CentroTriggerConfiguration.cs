/*
 * A mutable holder grouping one input trigger, start and stop output triggers, beacon sync and
 * five enable flags. Every trigger starts as its disabled default and every flag starts as false.
 */
namespace EldaDex.API.Triggers;

public class CentroTriggerConfiguration
{
    public CentroInputTrigger InputTrigger { get; set; } = new();
    public CentroOutputTrigger StartOutputTrigger { get; set; } = new();
    public CentroOutputTrigger StopOutputTrigger { get; set; } = new();
    public CentroBeaconSync BeaconSync { get; set; } = new();
    public bool IsEventButton1Enabled { get; set; } = false;
    public bool IsEventButton2Enabled { get; set; } = false;
    public bool IsStartInputTriggerEnabled { get; set; } = false;
    public bool IsStopInputTriggerEnabled { get; set; } = false;
    public bool IsOutputTriggerEnabled { get; set; } = false;
}
