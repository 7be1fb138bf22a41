/*
 * Extends IBridge with bridge setup through an ISensorBridgeInitialization, channel naming from
 * user input, async component selection that returns a bool array, async transform set generation,
 * applying UIDs to components with default names, and resetting those names.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using SolmeLix.Contracts;
using SolmeLix.Transforms;

using EldaDex.TCU.Configuration;

using TrignoControlUtility_API.Bridge.Common;

namespace EldaDex.TCU;

public interface IControlUtilityBridge : IBridge
{
    void SetupBridges(ISensorBridgeInitialization sensorBridgeInitialization);
    void SetComponentChannelNamesFromUserInput();
    void SetTransformChannelsNamesFromUserInput(ITransformManager manager);
    Task<bool[]> SelectComponentsAsync();
    Task<List<TransformSet>> GenerateTransformSetsAsync();
    void ApplyUidsIfCompsHaveDefaultName();
    void ResetNamesIfUidWasApplied();
}
