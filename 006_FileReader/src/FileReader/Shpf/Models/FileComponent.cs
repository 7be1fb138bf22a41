/*
 * Pairs a component's immutable metadata with the FileChannel objects it owns. The metadata is
 * exposed through read-only properties, and the channels both as the concrete list and as
 * IFileChannel. The nested TrialComponentBuilder collects metadata through the decorated builder
 * interface. SetChannelBuilders turns each channel informer into a TrialChannelBuilder, and Build
 * freezes both parts into a FileComponent.
 */
using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Enums;
using FileReader.Shpf.Models.FileData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileReader.Shpf.Models
{
    public class FileComponent : FileReader.Interface.IFileComponent
    {

        public ShpfComponentData ComponentData { get; }

        public List<FileChannel> Channels { get; }

        private FileComponent(ShpfComponentData data, IEnumerable<FileChannel> channels)
        {
            ComponentData = data;
            // Copies the sequence into a new list. This also runs any deferred projection passed
            // in, such as the per-channel Build calls from TrialComponentBuilder.Build.
            Channels = channels.ToList();
        }

        public Guid Guid => ComponentData.Guid;

        public int SensorId => ComponentData.SensorId;

        public int Type => ComponentData.Type;

        public int ModeId => ComponentData.ModeId;

        public int SensorNumber => ComponentData.SensorNumber;

        public ComponentSource Source => ComponentData.Source;

        public byte DIOSettings => ComponentData.DIOSettings;

        public string Name => ComponentData.Name;

        public string Firmware => ComponentData.Firmware;

        /// <summary>
        /// Returns the same list object as Channels, typed as the interface.
        /// </summary>
        public IEnumerable<IFileChannel> FileChannels => Channels;

        public class TrialComponentBuilder : OptInComponentDecorator
        {
            public ShpfComponentData.ShpfComponentDataBuilder componentBuilder = new ShpfComponentData.ShpfComponentDataBuilder();
            protected override IShpfComponentBuilder DecoratedComponentBuilder 
            {
                get { return componentBuilder; }
            }
            public List<FileChannel.TrialChannelBuilder> _trialChannelsBuilders = new List<FileChannel.TrialChannelBuilder>();
            /// <summary>
            /// Replaces, rather than appends to, any earlier channel builders. Each informer writes
            /// its values into a fresh TrialChannelBuilder through Inform, and ToList makes that
            /// copying happen now rather than at Build.
            /// </summary>
            public override void SetChannelBuilders(IEnumerable<IShpfInformer<IShpfChannelBuilder>> channelBuilders)
            {
                _trialChannelsBuilders = channelBuilders.Select(
                    informer => {
                        var builder = new FileChannel.TrialChannelBuilder();
                        informer.Inform(builder);
                        return builder;
                    }).ToList();
            }
            /// <summary>
            /// Channels keep the order in which the informers were supplied; without a
            /// SetChannelBuilders call the component has no channels.
            /// </summary>
            public FileComponent Build()
            {
                return new FileComponent(
                    componentBuilder.BuildImmutable(),
                    _trialChannelsBuilders.Select(c => c.Build()));
            }
        }

    }
}
