/*
 * Holds one component's header fields and its ordered channel models, and passes them to a
 * component builder through Inform. Channels are created one at a time by AddChannelInformers, so
 * their order follows the order of those calls, and that order later sets each channel's local
 * number when Guids are assigned.
 */
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Enums;
using System;
using System.Collections.Generic;

namespace FileReader.Shpf.Builder.ModelBuilders
{
    public class ShpfComponentV7 : IShpfInformer<IShpfComponentBuilder>
    {
        public Guid Guid { get; set; }
        public int SensorId { get; set; }
        public int Type { get; set; }
        public int ModeNumber { get; set; }
        public int SensorNumber { get; set; }
        public string Name { get; set; } = "";
        public string FirmwareVersion { get; set; } = "";
        public int ChannelCount { get; set; }
        public ComponentSource Source { get; set; }
        public byte DIOSettings { get; set; }

        public List<ShpfChannelV7> Channels { get; set; } = new();

        /// <summary>
        /// Appends the new channel before returning it, so the caller fills in a model that is
        /// already in Channels.
        /// </summary>
        public IShpfInformer<IShpfChannelBuilder> AddChannelInformers()
        {
            var newChannelModel = new ShpfChannelV7();
            Channels.Add(newChannelModel);
            return newChannelModel;
        }

        public void Inform(IShpfComponentBuilder value)
        {
            value.Guid = Guid;
            value.SensorId = SensorId;
            value.Type = Type;
            value.ModeId = ModeNumber;
            value.SensorNumber = SensorNumber;
            value.Source = Source;
            value.DIOSettings = DIOSettings;
            value.Name = Name;
            value.Firmware = FirmwareVersion;
            value.SetChannelBuilders(Channels);
        }
    }
}
