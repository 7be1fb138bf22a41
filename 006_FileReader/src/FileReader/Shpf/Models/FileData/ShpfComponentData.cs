/*
 * Holds one component's values in an immutable struct that is filled through the nested mutable
 * builder. The builder's properties can be set in any order, and BuildImmutable then takes a
 * snapshot of them. The builder implements IShpfComponentBuilder, so it can stand in a chain of
 * component builders, but its channel hook keeps nothing.
 */
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Enums;

namespace FileReader.Shpf.Models.FileData;

/// <summary>
/// The values that describe one component (sensor) of a trial, without its channels.
/// </summary>
public readonly struct ShpfComponentData
{
    public ShpfComponentData(Guid guid, int sensorId, int type, int modeId, int sensorNumber, ComponentSource source, byte dioSettings, string name, string firmware)
    {
        Guid = guid;
        SensorId = sensorId;
        Type = type;
        ModeId = modeId;
        SensorNumber = sensorNumber;
        Source = source;
        DIOSettings = dioSettings;
        Name = name;
        Firmware = firmware;
    }

    public Guid Guid { get; }
    public int SensorId { get; }
    public int Type { get; }
    public int ModeId { get; }
    public int SensorNumber { get; }
    public ComponentSource Source { get; }
    public byte DIOSettings { get; }
    public string Name { get; }
    public string Firmware { get; }

    /// <summary>
    /// Collects the component values; the channels are taken by the builders that decorate this
    /// one.
    /// </summary>
    public class ShpfComponentDataBuilder : IShpfComponentBuilder
    {
        public Guid Guid { get; set; }
        public int SensorId { get; set; }
        public int Type { get; set; }
        public int ModeId { get; set; }
        public int SensorNumber { get; set; }
        public ComponentSource Source { get; set; }
        public byte DIOSettings { get; set; }
        /// <summary>
        /// Name and Firmware start as empty strings, so a builder whose caller never sets them
        /// builds a component with empty text rather than null.
        /// </summary>
        public string Name { get; set; } = "";
        public string Firmware { get; set; } = "";

        public void SetChannelBuilders(IEnumerable<IShpfInformer<IShpfChannelBuilder>> channelBuilders)
        {
        }

        public ShpfComponentData BuildImmutable()
        {
            // Copies the current values into a new readonly struct, so setting the builder's
            // properties afterwards does not change components that were already built.
            return new ShpfComponentData(Guid, SensorId, Type, ModeId, SensorNumber, Source, DIOSettings, Name, Firmware);
        }
    }
}
