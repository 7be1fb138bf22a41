/*
 * Maps event marker types read from event marker files to the plotter's event types, covering
 * Misc, Message, Cue and Trigger.
 */
using IxdaVik.Enums;
using FileReader.EventMarker.Enums;

namespace EldaDex.FileManagement.EnumConverters;
public class EventTypeConverter : EnumHelper<FileReader.EventMarker.Enums.EventType, global::Plotter.Enums.EventType>
{
    /// <summary>
    /// Misc is the default on both sides and is also paired with itself in the table, so the two
    /// defaults correspond.
    /// </summary>
    protected override FileReader.EventMarker.Enums.EventType DefaultEnumValue => FileReader.EventMarker.Enums.EventType.Misc;
    protected override global::Plotter.Enums.EventType DefaultOtherValue => global::Plotter.Enums.EventType.Misc;
    protected override Dictionary<FileReader.EventMarker.Enums.EventType, global::Plotter.Enums.EventType> Conversions { get; } = new()
    {
        { FileReader.EventMarker.Enums.EventType.Misc, global::Plotter.Enums.EventType.Misc },
        { FileReader.EventMarker.Enums.EventType.Message, global::Plotter.Enums.EventType.Message },
        { FileReader.EventMarker.Enums.EventType.Cue, global::Plotter.Enums.EventType.Cue },
        { FileReader.EventMarker.Enums.EventType.Trigger, global::Plotter.Enums.EventType.Trigger }
    };
}
