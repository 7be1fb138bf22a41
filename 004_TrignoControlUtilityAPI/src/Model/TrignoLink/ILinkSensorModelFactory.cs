/*
 * Builds the link sensor model that fits a given link sensor bridge.
 */
using TrignoControlUtility_API.Bridge.TrignoLink;

namespace TrignoControlUtility_API.Model.TrignoLink
{
    internal interface ILinkSensorModelFactory
    {
        ILinkSensorModel CreateModel(ILinkSensorBridge bridgeModel);
    }
}
