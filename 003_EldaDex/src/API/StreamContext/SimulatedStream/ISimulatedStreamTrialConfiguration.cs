using EldaDex.API.StreamContext.TrialConfiguration;

namespace EldaDex.API.StreamContext.SimulatedStream;

/// <summary>
/// A simulated stream replays a stored trial; only its transforms are configurable.
/// </summary>
public interface ISimulatedStreamTrialConfiguration : ITransformedTrialConfiguration
{
}
