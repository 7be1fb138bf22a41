/*
 * Holds one typed numeric setting of a transform; the public constructor requires the owning
 * transform, and the private parameterless one serves Entity Framework.
 */
using Evrelix.FileManager.FileManagement.Enums;
using System;

namespace Evrelix.FileManager.FileManagement.Model
{
    public class TransformParameter
    {
        public int ParameterId { get; private set; }
        public TransformParameterType ParameterType { get; private set; }
        public double Value { get; private set; }

        /// <summary>
        /// The owning transform
        /// </summary>
        public Transform Transform { get; }

        private TransformParameter() { }    // Avoids EF warnings

        public TransformParameter(TransformParameterType parameterType, double value, Transform transform)
        {
            this.ParameterType = parameterType;
            this.Value = value;
            // Transform is getter-only, so this is the only place in this code that sets it;
            // Transform.AddParameter passes itself here.
            this.Transform = transform ?? throw new ArgumentNullException(nameof(transform));
        }
    }
}
