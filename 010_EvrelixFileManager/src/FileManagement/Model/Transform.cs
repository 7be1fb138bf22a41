/*
 * Models a processing step that reads one or more input channels, produces output channels and
 * carries numeric parameters. The constructor records itself on each input channel as a dependent
 * transform. Output channels are added later by Component.CreateAndAddChannel when a channel names
 * this transform as its source, and parameters come through AddParameter. The optional DbContext
 * is passed on to the base class AddRelatedEntity calls.
 */
using Evrelix.FileManager.FileManagement.Enums;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrelix.FileManager.FileManagement.Model
{
    public class Transform : Evrelix.FileManager.Model.EfModelBase
    {
        #region Navigation Collections
        public int TransformId { get; private set; }
        public TransformType TransformType { get; private set; }
        /// <summary>
        /// Getter-only, set only by the constructor from a copy of the given channels.
        /// </summary>
        public IReadOnlyCollection<Channel> InputChannels { get; }

        // Internal reference to the mutable collection.
        private HashSet<Channel> _outputChannels;
        public IReadOnlyCollection<Channel> OutputChannels => this._outputChannels?.ToList();

        // Internal reference to the mutable collection.
        private HashSet<TransformParameter> _parameters;

        public IReadOnlyCollection<TransformParameter> Parameters => this._parameters?.ToList();

        #endregion

        private Transform() { }     // Avoids EF warnings

        public Transform(TransformType transformType, IEnumerable<Channel> inputChannels, DbContext context = null)
        {
            if (inputChannels == null) { throw new ArgumentNullException(nameof(inputChannels)); }
            // Count() and ToList each enumerate the sequence, so it is walked twice.
            if (inputChannels.Count() == 0) { throw new ArgumentException($"A transform must have at least one input channel", nameof(inputChannels)); }

            this.TransformType = transformType;
            this.InputChannels = inputChannels.ToList();
            
            foreach(var channel in InputChannels)
            {
                // Each input channel gains this transform in its DependentTransforms, so the
                // relation is linked from both ends.
                channel.AddDependentTransform(this, context);
            }

            this._outputChannels = new HashSet<Channel>();
            this._parameters = new HashSet<TransformParameter>();
        }

        #region Methods

        /// <summary>
        /// Adds a new <see cref="TransformParameter"/> to this transform.
        /// </summary>
        /// <param name="parameterType"></param>
        /// <param name="value"></param>
        public void AddParameter(TransformParameterType parameterType, double value, DbContext context = null)
        {
            // The new parameter keeps this transform as its owner, so parameter and transform
            // refer to each other.
            this.AddRelatedEntity<TransformParameter>(ref this._parameters, () => new TransformParameter(parameterType, value, this), nameof(this.Parameters), context);
        }

        public void AddOutputChannel(Channel channel, DbContext context = null)
        {
            this.AddRelatedEntity<Channel>(ref this._outputChannels, () => channel, nameof(this.OutputChannels), context);
        }
        #endregion
    }
}
