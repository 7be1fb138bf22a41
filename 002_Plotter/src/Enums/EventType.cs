/*
 * Lists event categories; Misc is an alias sharing General's value of 1.
 */
namespace Plotter.Enums;

public enum EventType
{
    Unknown = 0,
    General,
    Trigger,
    HeatMapMarker,
    Misc = General,
    Message = 4,
    Cue,
    Api
}
