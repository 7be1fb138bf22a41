/*
 * Describes a named static transform of a set type that applies itself to a list of channel
 * identifiers through a trial static transform processor.
 */
using EldaDex.API.Transforms;
using System;
using System.Collections.Generic;
using EldaDex.Models.Enums;
using EldaDex.Models;

namespace Plot_and_Store.ViewModel.SignalTransform
{
    public interface ITransformSpecifications
    {
        string Name { get; }
        public StaticTransformType TransformType { get; }

        public void Apply(List<Guid> channels, TrialMultiStaticTransformProcessor staticProcessor);
    }
}
