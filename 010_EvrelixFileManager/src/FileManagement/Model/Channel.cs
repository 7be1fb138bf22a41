/*
 * Models a stored data channel that belongs to a component and an SHPF file, and can be the output
 * of one transform and the input of others. The two Inform overloads copy its settings into
 * builders, and the nested DbChannelBuilder turns such settings back into a new Channel bound to a
 * component. A channel accepts SetShpfFileModel only once, and instances made by the parameterless
 * constructor count as already tied to a file. Navigation links go through the base class
 * AddRelatedEntity, which receives the optional DbContext.
 */
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Enums;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrelix.FileManager.FileManagement.Model
{
    public class Channel : Evrelix.FileManager.Model.EfModelBase, IShpfInformer<IShpfChannelBuilder>, IShpfInformer<Channel.DbChannelBuilder>
    {
        /// <summary>
        /// Guards SetShpfFileModel; it is false only for channels built by the parameterized
        /// constructor, and only until a file is set.
        /// </summary>
        private bool _isAssociatedWithShpfFile;

        #region Navigation Collections

        // Internal reference to the mutable collection.
        private HashSet<Transform> _dependentTransforms;

        #endregion

        #region Public Read-Only Properties

        public int ChannelId { get; private set; }
        public Guid Guid { get; private set; }
        public ChannelType ChannelType { get; private set; }
        public Unit Units { get; private set; }
        public double RangeMin { get; private set; }
        public double RangeMax { get; private set; }
        public double SampleRate { get; private set; }
        public int SamplesPerFrame { get; private set; }
        public string Name { get; private set; }
        public string InternalName { get; private set; }
        public bool LogThisChannel { get; private set; }
        public bool HasDataInFile { get; private set; }
        /// <summary>
        /// The only publicly settable property; BuildImmutable forces it to false whenever
        /// LogThisChannel is false.
        /// </summary>
        public bool DisplayChannel { get; set; } = true;

        public Component Component { get; private set; }
        public ShpfFile ShpfFile { get; private set; }

        /// <summary>
        /// Getter-only, so in this code only the constructor assigns it;
        /// Component.CreateAndAddChannel adds the channel to this transform's outputs when it is
        /// not null.
        /// </summary>
        public Transform SourceTransform { get; }

        /// <summary>
        /// Gets a read-only snapshot of the transforms for which this channel gave input.
        /// </summary>
        public IEnumerable<Transform> DependentTransforms => _dependentTransforms?.ToList();

        #endregion

        #region Foreign Keys

        public int? SourceTransformId { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Hands AddRelatedEntity the transform as a factory, the DependentTransforms name and the
        /// optional context; Transform's constructor calls this for each of its input channels.
        /// </summary>
        public void AddDependentTransform(Transform dependentTransform, DbContext context = null)
        {
            AddRelatedEntity<Transform>(ref this._dependentTransforms, () => dependentTransform, nameof(DependentTransforms), context);
        }

        /// <summary>
        /// Set the shpf file model that onwns this channel.
        /// </summary>
        /// <param name="shpfFile"></param>
        /// <exception cref="ApplicationException"></exception>
        public void SetShpfFileModel(ShpfFile shpfFile)
        {
            // A second call throws, and so does a first call on a channel made by the
            // parameterless constructor, which already sets the flag.
            if (this._isAssociatedWithShpfFile)
            {
                throw new ApplicationException($"This component is already associated with an SHPF file. A " +
                    $"component can only be associated with one SHPF file.");
            }
            ShpfFile = shpfFile;
            this._isAssociatedWithShpfFile = true;
        }

        /// <summary>
        /// Transfers the information describing this channel to the given builder.
        /// </summary>
        /// <param name="value">The builder that receives this channel's information</param>
        public void Inform(IShpfChannelBuilder value)
        {
            value.Guid = Guid;
            value.ChannelType = ChannelType;
            value.Units = Units;
            value.RangeMin = RangeMin;
            value.RangeMax = RangeMax;
            value.SampleRate = SampleRate;
            value.DisplayChannel = DisplayChannel;
            value.LogThisChannel = LogThisChannel;
            value.SamplesPerFrame = SamplesPerFrame;
            value.Name = Name;
            value.InternalName = InternalName;

            // These private accesors stay outside of the interface abstraction:
            //    - DbChannelBuilder._hasDataInFile
        }

        /// <summary>
        /// Fills the interface settings and also the database-only values, so the builder keeps
        /// SourceTransform and the has-data flag; a builder filled only through the interface
        /// overload leaves _hasDataInFile false.
        /// </summary>
        public void Inform(DbChannelBuilder value)
        {
            // The cast selects the IShpfChannelBuilder overload; without it, overload resolution
            // would pick this method again and recurse without end.
            Inform(value as IShpfChannelBuilder);
            value.SourceTransform = this.SourceTransform;
            value._hasDataInFile = this.HasDataInFile;
        }

        #endregion Public Methods

        #region Constructors

        // EF Requires a default constructor, private or not
        private Channel()
        {
            this._isAssociatedWithShpfFile = true;  // Read from source.
        }

        private Channel(Component component, Guid guid, string name, ChannelType channelType, Unit units, double rangeMin, double rangeMax, double sampleRate,
            int samplesPerFrame, string internalName, bool logThisChannel, Transform sourceTransform, bool hasDataInFile = true)
        {
            this.Guid = guid;
            this.Name = name;
            this.ChannelType = channelType;
            this.Units = units;
            this.RangeMin = rangeMin;
            this.RangeMax = rangeMax;
            this.SampleRate = sampleRate;
            this.SamplesPerFrame = samplesPerFrame;
            this.InternalName = internalName;
            this.LogThisChannel = logThisChannel;
            this.HasDataInFile = hasDataInFile;
            this.Component = component;
            // Starts unassociated; ShpfFile's constructor later calls SetShpfFileModel once.
            this._isAssociatedWithShpfFile = false;

            this._dependentTransforms = new HashSet<Transform>();

            this.SourceTransform = sourceTransform;
        }
        #endregion

        #region DbChannelBuilder

        public class DbChannelBuilder : IShpfChannelBuilder
        {
            #region IChannelItemSpec Properties

            public Guid Guid { get; set; }
            public Unit Units { get; set; }
            /// <summary>
            /// These four setter-only members accept values the builder interface requires and
            /// discard them, so none reach the built channel.
            /// </summary>
            public ChannelOrigin Origin { set { } }
            public byte LocalChannelNumber { set { } }
            public double InitialOffset { set { } }
            public ChannelTiming ChannelTiming { set { } }
            public ChannelType ChannelType { get; set; }
            public double RangeMin { get; set; }
            public double RangeMax { get; set; }
            public double SampleRate { get; set; }
            public bool LogThisChannel { get; set; }
            public int SamplesPerFrame { get; set; }
            public string Name { get; set; }
            public string InternalName { get; set; }

            #endregion

            #region DbChannelBuilder Properties

            /// <summary>
            /// Public so Channel.Inform(DbChannelBuilder) can set it; it defaults to false, and
            /// that value becomes HasDataInFile on the built channel.
            /// </summary>
            public bool _hasDataInFile { get; set; }   // Used internally, for the database.
            public bool DisplayChannel { get; set; } = true;
            public Transform SourceTransform { get; set; }

            #endregion

            public Channel BuildImmutable(Component component)
            {
                // Passes _hasDataInFile explicitly, so the constructor's default of true for that
                // parameter never applies here.
                Channel chan = new Channel(component, this.Guid, this.Name, ChannelType, Units, RangeMin, RangeMax, SampleRate, SamplesPerFrame, InternalName, LogThisChannel, this.SourceTransform, this._hasDataInFile);
                // Example: DisplayChannel true and LogThisChannel false gives a hidden channel,
                // while both true keeps it displayed.
                chan.DisplayChannel = this.DisplayChannel && this.LogThisChannel;
                return chan;
            }
        }

        #endregion
    }
}
