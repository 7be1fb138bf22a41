/*
 * Turns a link sensor bridge into the matching sensor model by testing its runtime interfaces in a
 * fixed order, and throws when none of them applies.
 */
using TrignoControlUtility_API.Bridge.TrignoLink;
using TrignoControlUtility_API.Bridge.TrignoLink.Sensors;
using TrignoControlUtility_API.Model.TrignoLink.Sensors;
using TrignoControlUtility_API.Utility.Exceptions;

namespace TrignoControlUtility_API.Model.TrignoLink
{
    internal class LinkSensorModelFactory : ILinkSensorModelFactory
    {
        public ILinkSensorModel CreateModel(ILinkSensorBridge bridgeModel)
        {
            // Cases are tried from top to bottom and the first match wins, so a bridge that
            // implements several of these interfaces gets the earliest model; keep the general
            // ILinkBLESensorBridge case last.
            switch (bridgeModel)
            {
                case ILinkANTSensorBridge antBridgeModel:
                    return new ANTSensorModel(antBridgeModel);

                case IMoticonSensorBridge moticonSensorModel:
                    return new MoticonSensorModel(moticonSensorModel);

                case IVO2SensorBridge vo2SensorModel:
                    return new VO2SensorModel(vo2SensorModel);

                case IBLEMoxySensorBridge moxySensorModel:
                    return new BLEMoxySensorModel(moxySensorModel);

                case ILinkBLESensorBridge linkBLESensorModel:
                    return new BLESensorModel(linkBLESensorModel);
            }
            // A null bridge matches no type pattern and also lands here, where GetType raises a
            // NullReferenceException.
            throw new InvalidTypeException($"Unknown ILinkSensorBridge type {bridgeModel.GetType().Name}");
        }
    }
}
