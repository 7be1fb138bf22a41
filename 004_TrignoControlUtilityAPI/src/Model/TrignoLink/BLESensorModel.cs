/*
 * Presents a BLE sensor bridge as a link sensor model with a fixed bandwidth of 1, and resolves
 * the sensor type name once at construction through a shared helper.
 */
using TrignoControlUtility_API.Bridge.TrignoLink;
using TrignoControlUtility_API.Model.TrignoLink.Abstract;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;

namespace TrignoControlUtility_API.Model.TrignoLink
{
    internal class BLESensorModel : BaseLinkSensorModel
    {
        private static readonly BLETypeHelper _bleTypeHelper = new BLETypeHelper();
        private static readonly BLETypeToImagePathConverter _imagePathConverter = new BLETypeToImagePathConverter();
        private readonly ILinkBLESensorBridge _bridgeModel;

        public override int Bandwidth { get; } = 1;

        public BLESensorModel(ILinkBLESensorBridge bridgeModel) : base(TransmissionType.BLE, bridgeModel)
        {
            SensorTypeName = _bleTypeHelper.ToString(bridgeModel.SensorType);
            _bridgeModel = bridgeModel;
        }

        public override string SensorTypeName { get; }

        /// <summary>
        /// Evaluated on every read with the inverse of IsSelected, so the image changes whenever
        /// the selection flips.
        /// </summary>
        public override string ImagePath => _imagePathConverter.GetImagePath(_bridgeModel.SensorType, !IsSelected);

        public override void UpdateSensorInfo() { }
    }
}
