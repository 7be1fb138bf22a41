/*
 * Models a hardware component that owns channels and may sit under several parent components, and
 * rebuilds such components from builder data. DbComponentBuilder collects scalar values in a
 * ShpfComponentDataBuilder and one DbChannelBuilder per channel. Its BuildImmutable then creates
 * the component, which registers itself with each parent, and builds every channel through
 * CreateAndAddChannel. That method links each channel to this component and, when the channel has
 * a source transform, to that transform's outputs. Inform goes the other way, writing the
 * component's values and channels into a builder.
 */
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using static FileReader.Shpf.Models.FileData.ShpfComponentData;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrelix.FileManager.FileManagement.Model
{
    public class Component : Evrelix.FileManager.Model.EfModelBase, IShpfInformer<IShpfComponentBuilder>
    {
        /// <summary>
        /// True for instances made by the parameterless constructor, so SetShpfFileModel throws for
        /// them; false after the parameterized constructor until a file is set.
        /// </summary>
        private bool _isAssociatedWithShpfFile;

        #region Navigation Collections

        // Internal reference to the mutable collection.
        private HashSet<Channel> _channels;
        private HashSet<Component> _childComponents;

        #endregion

        #region Public Read-Only Properties

        public int ComponentId { get; private set; }
        public Guid Guid { get; private set; }
        public int SensorId { get; private set; }
        public int Type { get; private set; }
        public int ModeId { get; private set; }
        public int SensorNumber { get; private set; }
        public byte DIOSettings { get; private set; }
        public string Name { get; private set; }
        public string Firmware { get; private set; }
        public ShpfFile ShpfFile { get; private set; }

        /// <summary>
        /// Each read returns a new list copy, or null when the backing set was never created.
        /// </summary>
        public IReadOnlyCollection<Channel> Channels => this._channels?.ToList();
        /// <summary>
        /// Getter-only, filled only by the parameterized constructor with a copy of the parents
        /// given.
        /// </summary>
        public IReadOnlyCollection<Component> ParentComponents { get; }
        public IReadOnlyCollection<Component> ChildComponents => this._childComponents?.ToList();

        #endregion

        #region Public Methods

        /// <summary>
        /// Only a child's parameterized constructor calls this, once on each of its parents, which
        /// keeps ParentComponents and ChildComponents in step.
        /// </summary>
        private void AddChildComponent(Component component)
        {
            AddRelatedEntity(ref this._childComponents, () => component, nameof(this.ChildComponents));
        }

        /// <summary>
        /// Set the shpf file model that onwns this component.
        /// </summary>
        /// <param name="fileModel"></param>
        /// <exception cref="ApplicationException"></exception>
        public void SetShpfFileModel(ShpfFile fileModel)
        {
            // Throws on a second call, and on components created through the parameterless
            // constructor.
            if (this._isAssociatedWithShpfFile)
            {
                throw new ApplicationException($"This component ({Guid}) is already associated with an SHPF file. A " +
                    $"component can only be associated with one SHPF file.");
            }
            this.ShpfFile = fileModel;
            this._isAssociatedWithShpfFile = true;
        }

        /// <summary>
        /// The informer fills a fresh DbChannelBuilder seen only as an IShpfChannelBuilder, a type
        /// that does not declare SourceTransform or _hasDataInFile; the builder then creates a
        /// channel owned by this component.
        /// </summary>
        private Channel AddFileChannel(IShpfInformer<IShpfChannelBuilder> informer, DbContext context = null)
        {
            return CreateAndAddChannel(() => {
                var builder = informer.InformationTransfer<IShpfChannelBuilder, Channel.DbChannelBuilder>(new Channel.DbChannelBuilder());
                return builder.BuildImmutable(this);
            }, context);
        }

        /// <summary>
        /// Here the informer sees the builder through
        /// IShpfInformer&lt;Channel.DbChannelBuilder&gt;, which Channel implements with the Inform
        /// overload that also copies SourceTransform and the has-data flag.
        /// </summary>
        public Channel AddChannel(IShpfInformer<Channel.DbChannelBuilder> informer, DbContext context = null)
        {
            return CreateAndAddChannel(() => {
                var builder = informer.InformationTransfer<Channel.DbChannelBuilder, Channel.DbChannelBuilder>(new Channel.DbChannelBuilder());
                return builder.BuildImmutable(this);
            }, context);
        }

        /// <summary>
        /// The factory goes to AddRelatedEntity, and the channel it returns is the one linked to
        /// its source transform and returned; a null SourceTransform skips that link.
        /// </summary>
        private Channel CreateAndAddChannel(Func<Channel> CreateChannel, DbContext context = null)
        {
            var channel = AddRelatedEntity(ref _channels, CreateChannel, nameof(Channels), context);

            if (channel.SourceTransform != null)
            {
                channel.SourceTransform.AddOutputChannel(channel, context);
            }

            return channel;
        }

        public void Inform(IShpfComponentBuilder value)
        {
            this.InformNoChannels(value);
            // A component whose channel set was never created, as after the parameterless
            // constructor, passes an empty list instead of null.
            value.SetChannelBuilders(this.Channels ?? new List<Channel>());
        }

        public void InformNoChannels(IShpfComponentBuilder value)
        {
            value.Guid = Guid;
            value.SensorId = SensorId;
            value.Type = Type;
            value.SensorNumber = SensorNumber;
            value.DIOSettings = DIOSettings;
            value.Name = Name;
            value.ModeId = ModeId;
            value.Firmware = Firmware;
        }

        #endregion Public Methods

        #region Constructors

        // EF Requires a default constructor, private or not
        private Component()
        {
            this._isAssociatedWithShpfFile = true;      // Was loaded from database.
        }

        private Component(Guid guid, string name, int sensorId, int type, int modeId, int sensorNumber, byte dioSettings,
                          string firmware, IEnumerable<Component> parentComponents)
        {
            this.Guid = guid;
            this.Name = name;
            this.SensorId = sensorId;
            this.Type = type;
            this.ModeId = modeId;
            this.SensorNumber = sensorNumber;
            this.DIOSettings = dioSettings;
            this.Firmware = firmware;

            this._isAssociatedWithShpfFile = false;

            this._childComponents = new HashSet<Component>();
            this._channels = new HashSet<Channel>();

            // ToList copies the parents, so later changes to the caller's sequence do not reach
            // this list; a null argument gives no parents.
            this.ParentComponents = parentComponents?.ToList() ?? new List<Component>();
            foreach (var parent in this.ParentComponents)
            {
                // Registers this new component as a child of each parent, so the link exists on
                // both sides once construction ends.
                parent.AddChildComponent(this);
            }
        }
        #endregion

        #region DbComponentBuilder

        public class DbComponentBuilder : OptInComponentDecorator
        {
            /// <summary>
            /// Gives the base decorator the same ShpfComponentDataBuilder that BuildImmutable reads
            /// its values from.
            /// </summary>
            protected override IShpfComponentBuilder DecoratedComponentBuilder { get { return this.shpfComponentDataBuilder; } }
            public ShpfComponentDataBuilder shpfComponentDataBuilder = new ShpfComponentDataBuilder();
            public List<Channel.DbChannelBuilder> _channelBuilders = new List<Channel.DbChannelBuilder>();


            public override void SetChannelBuilders(IEnumerable<IShpfInformer<IShpfChannelBuilder>> channelBuilders)
            {
                // Replaces any earlier list rather than appending; each informer fills its own
                // fresh DbChannelBuilder through the interface type.
                this._channelBuilders = channelBuilders
                                        .Select(c => c.InformationTransfer<IShpfChannelBuilder, Channel.DbChannelBuilder>(new Channel.DbChannelBuilder()))
                                        .ToList();
            }

            public void SetDbChannelBuilders(IEnumerable<IShpfInformer<Channel.DbChannelBuilder>> channelBuilders)
            {
                // Like SetChannelBuilders, but each informer works on the builder as a
                // DbChannelBuilder, so a Channel informer also passes on its source transform and
                // has-data flag.
                this._channelBuilders = channelBuilders
                                        .Select(c => c.InformationTransfer<Channel.DbChannelBuilder, Channel.DbChannelBuilder>(new Channel.DbChannelBuilder()))
                                        .ToList();
            }

            public Component BuildImmutable()
            {
                // Builds a root component with no parents and no DbContext.
                return BuildImmutable(Enumerable.Empty<Component>());
            }

            public Component BuildImmutable(IEnumerable<Component> parentComponents, DbContext context = null)
            {
                var component = new Component(this.shpfComponentDataBuilder.Guid,
                                              this.shpfComponentDataBuilder.Name,
                                              this.shpfComponentDataBuilder.SensorId,
                                              this.shpfComponentDataBuilder.Type,
                                              this.shpfComponentDataBuilder.ModeId,
                                              this.shpfComponentDataBuilder.SensorNumber,
                                              this.shpfComponentDataBuilder.DIOSettings,
                                              this.shpfComponentDataBuilder.Firmware,
                                              parentComponents);
                // Channels are built after the component exists because each needs its owning
                // component; this nested builder may call the private CreateAndAddChannel.
                foreach (var chan in this._channelBuilders)
                {
                    component.CreateAndAddChannel(() => chan.BuildImmutable(component), context);
                }

                return component;
            }
        }
        #endregion
    }
}
