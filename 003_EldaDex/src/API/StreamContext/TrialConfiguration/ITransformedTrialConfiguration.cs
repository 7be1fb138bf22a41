/*
 * Exposes the list of TransformSet items configured for a trial.
 */
using System.Collections.Generic;

using SolmeLix.Transforms;

namespace EldaDex.API.StreamContext.TrialConfiguration;

public interface ITransformedTrialConfiguration
{
    List<TransformSet> TransformConfiguration { get; }
}
