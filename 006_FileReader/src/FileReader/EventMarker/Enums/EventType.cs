namespace FileReader.EventMarker.Enums;

/// <summary>
/// The types of events a marker can represent
/// </summary>
public enum EventType
{
    /// <summary>
    /// Unknown is the default value (0), so a marker whose type is never set reads as Unknown.
    /// </summary>
    Unknown,
    General,
    
    /// <summary>
    /// The marker was triggered by EvrelixWare
    /// </summary>
    Trigger,
    Misc = General,
    Point = General,
    UserCreated = General,
    Message = 3,
    Cue,
    ThresholdEvent
}
