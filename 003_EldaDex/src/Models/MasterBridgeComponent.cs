/*
 * Wraps one sensor's immutable ShpfComponentData and its channel list, with the identity
 * properties read straight from that data. Static informers copy the fields of a Trigno Link or Rf
 * API sensor into a component builder. TrialComponentBuilder gathers those values and its Build
 * call creates the component. Selection runs both ways: setting IsSelected pushes the value to
 * every channel, and a channel's IsSelected change makes the component recompute a true, false or
 * null state from its logged channels.
 */
using EldaDex.Models.Interfaces;
using SolmeLix.Channels;
using SolmeLix.Components;
using SolmeLix.Components.TrignoLink;
using SolmeLix.Components.TrignoRf;
using IxdaVik.BaseClasses;
using FileReader.Interface;
using FileReader.Shpf.Builder;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Builder.ModelBuilders.Utility.FileWrapper;
using FileReader.Shpf.Enums;
using FileReader.Shpf.Models;
using FileReader.Shpf.Models.FileData;
using Plotter.Interface;
using Plotter.Model;
using static EldaDex.Models.MasterBridgeChannel;

namespace EldaDex.Models
{
    /// <summary>
    /// The primary data class of this application, holding all the relevant information for an unique sensor.
    /// </summary>
    public class MasterBridgeComponent : PropertyChangedBase, IMasterBridgeComponent
    {
        /// <summary>
        /// Shared by every Link informer and increased each time one of their lambdas runs, so the
        /// first Link component informed gets 0 and the next gets 1, even if the same informer is
        /// applied twice.
        /// </summary>
        private static int _uniqueSensorId = 0;

        /// <summary>
        /// The list of <see cref="MasterBridgeChannel"/> on this <see cref="MasterBridgeComponent"/>
        /// </summary>
        public IReadOnlyList<MasterBridgeChannel> Channels { get; }

        /// <summary>
        /// Every identity property below reads from this data, so those values only change if this
        /// field is replaced.
        /// </summary>
        private ShpfComponentData _componentData;


        public Guid Guid => _componentData.Guid;

        public int SensorId => _componentData.SensorId;

        public int Type => _componentData.Type;

        public int ModeId => _componentData.ModeId;

        public int SensorNumber => _componentData.SensorNumber;

        public ComponentSource Source => _componentData.Source;

        public byte DIOSettings => _componentData.DIOSettings;

        public string Name => _componentData.Name;

        public string Firmware => _componentData.Firmware;

        public IEnumerable<IFileChannel> FileChannels => Channels;

        /// <summary>
        /// Null means a mixed state where some logged channels are selected and others are not; a
        /// new component starts selected.
        /// </summary>
        bool? _isSelected = true;
        /// <summary>
        /// Indicates whether or not the sensor is selected in the UI
        /// </summary>
        public bool? IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value) return;
                if(_isSelected != value) SetProperty(ref _isSelected, value);

                // A null value is not pushed down to the channels, so the mixed state computed by
                // PropertyChangedHandler leaves each channel's own choice in place.
                if (_isSelected.HasValue)
                {
                    // Each channel change can raise PropertyChanged, which re-enters
                    // PropertyChangedHandler and recomputes this property from the channels as
                    // they are updated one by one.
                    UpdateChannels(_isSelected.Value);
                }
            }
        }

        /// <summary>
        /// Constructor for a new <see cref="MasterBridgeComponent"/> from a list of <see cref="MasterBridgeChannel"/>s and its respective data input<see cref="ShpfComponentData"/>
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="data"></param>
        /// <param name="isAnt"></param>
        public MasterBridgeComponent(List<MasterBridgeChannel> channels, ShpfComponentData data, bool isAnt)
        {
            _componentData = data;
            Channels = channels;
            // Subscribing here, after Channels is set, is what lets later channel selection
            // changes update the parent.
            AddPropertyChangedHandlerToChannels();
            IsANT = isAnt;
        }

        public static IShpfInformer<IShpfComponentBuilder> InformFromApiBuilder(SensorTrignoLink comp)
        {
            return new LamdaInformer<IShpfComponentBuilder>(builder =>
            {
                builder.Guid = comp.Id;
                builder.SensorId = _uniqueSensorId++;
                builder.Name = comp.FriendlyName;
                builder.ModeId = 0;
                builder.Source = ComponentSource.Link;
                builder.DIOSettings = 0xFF;
                builder.SensorNumber = 0;
                builder.Firmware = "fw";
                builder.Type = comp.Type;
                // Link channels are informed with type -1, while Rf channels pass the sensor's
                // Properties.Type.
                builder.SetChannelBuilders(SetUpChannels(comp.LinkChannels, -1, ChannelOrigin.Link));
            });
        }

        public static IShpfInformer<TrialComponentBuilder> InformFromApi(SensorTrignoLink comp)
        {
            return new LamdaInformer<TrialComponentBuilder>(builder =>
            {
                // basic component builder information grabbing
                InformFromApiBuilder(comp).Inform(builder);

                // The shared builder fields come from InformFromApiBuilder, so the only field
                // added for trials is whether the Link sensor is the ANT subtype.
                builder.IsANT = comp is SensorTrignoLinkANT;
            });
        }

        public static IShpfInformer<IShpfComponentBuilder> InformFromApi(SensorTrignoRf comp)
        {
            return new LamdaInformer<IShpfComponentBuilder>(builder =>
            {
                builder.Guid = comp.Id;
                builder.SensorId = comp.Properties.Sid;
                builder.Name = comp.FriendlyName;
                builder.ModeId = comp.Configuration.SampleMode;
                builder.Source = ComponentSource.Rf;
                builder.DIOSettings = comp.Configuration.DIOSettings;
                builder.SensorNumber = comp.PairNumber;
                builder.Firmware = comp.Properties.Fw;
                builder.Type = comp.Properties.Type;
                builder.SetChannelBuilders(SetUpChannels(comp.TrignoChannels, comp.Properties.Type, ChannelOrigin.Rf));
            });
        }

        /// <summary>
        /// Only enabled channels get an informer, and outputIndex counts enabled channels only. For
        /// example, enabled, disabled and enabled channels get indexes 0 and 1. The list is built
        /// at once rather than lazily.
        /// </summary>
        private static IEnumerable<IShpfInformer<IShpfChannelBuilder>> SetUpChannels(IEnumerable<Channel> channels, int type, ChannelOrigin origin)
        {
            List<IShpfInformer<IShpfChannelBuilder>> newChannelsList = new List<IShpfInformer<IShpfChannelBuilder>>();
            byte outputIndex = 0;
            foreach (var channel in channels.Where(c => c.IsEnabled))
            {
                newChannelsList.Add(MasterBridgeChannel.InformFromApi(channel, type, outputIndex, origin, false, 0d));
                outputIndex++;
            }

            return newChannelsList;
        }

        /// <summary>
        /// Adds the <see cref="PropertyChangedHandler(object, System.ComponentModel.PropertyChangedEventArgs)"/>
        /// to all of the <see cref="Channels"/>
        /// </summary>
        private void AddPropertyChangedHandlerToChannels()
        {
            foreach (MasterBridgeChannel channel in Channels)
            {
                channel.PropertyChanged += PropertyChangedHandler;
            }
        }

        /// <summary>
        /// Updates the <see cref="Channels"/> IsSelected field with a bool.
        /// </summary>
        /// <param name="val">The bool to update the <see cref="Channels"/> to.</param>
        private void UpdateChannels(bool val)
        {
            foreach (var ch in Channels) ch.IsSelected = val;
        }

        /// <summary>
        /// When a channel is updated this updates the parent accordingly.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                // Channels with LogThisChannel false are ignored. With three logged channels, two
                // selected gives null, none gives false and three gives true. If no channel is
                // logged, the count is 0 and the result is false.
                var selectedCount = Channels.Count(c => c.IsSelected && c.LogThisChannel);

                if (selectedCount == 0)
                {
                    IsSelected = false;
                }
                else if (selectedCount == Channels.Count(c => c.LogThisChannel))
                {
                    IsSelected = true;
                }
                else
                {
                    IsSelected = null;
                }
            }
        }

        /// <inheritdoc/>
        public void Inform(IShpfComponentBuilder value)
        {
            // Builder output is produced through FileComponentWrapper rather than by copying the
            // fields here.
            new FileComponentWrapper(this).Inform(value);
        }

        /// <summary>
        /// Component fields set through the decorator go to componentBuilder. Channel informers are
        /// turned into TrialChannelBuilders, and Build combines both into a new component.
        /// </summary>
        public class TrialComponentBuilder : OptInComponentDecorator
        {
            public ShpfComponentData.ShpfComponentDataBuilder componentBuilder = new ShpfComponentData.ShpfComponentDataBuilder();

            public bool IsANT { get; set; } = false;

            public List<TrialChannelBuilder> _trialChannelsBuilders = new List<TrialChannelBuilder>();

            protected override IShpfComponentBuilder DecoratedComponentBuilder => componentBuilder;

            public override void SetChannelBuilders(IEnumerable<IShpfInformer<IShpfChannelBuilder>> channelBuilders)
            {
                // Each call replaces any channel builders set before, and each informer's data is
                // moved into its own new TrialChannelBuilder.
                _trialChannelsBuilders = channelBuilders.Select(informer =>
                    BuilderUtility.InformationTransfer<IShpfChannelBuilder, TrialChannelBuilder>(informer, new TrialChannelBuilder())
                ).ToList();
            }

            public MasterBridgeComponent Build()
            {
                // Channels are built in the order their informers were given, which keeps the
                // output indexes from SetUpChannels in order.
                return new MasterBridgeComponent(_trialChannelsBuilders.Select(c => c.Build()).ToList(), componentBuilder.BuildImmutable(), IsANT);
            }
        }

        /// <summary>
        /// Set only by the constructor, from the builder's IsANT flag, which defaults to false.
        /// </summary>
        public bool IsANT { get; }

        // The following methods are here for compatability reasons with libraries that need MasterBridgeComponent to be IPlotterComponent

        List<IPlotterChannel> IPlotterComponent.Channels => Channels.Cast<IPlotterChannel>().ToList();

        /// <summary>
        /// The byte value comes straight from the numeric value of the ComponentSource enum.
        /// </summary>
        public byte DeviceSource => (byte)Source;
    }
}
