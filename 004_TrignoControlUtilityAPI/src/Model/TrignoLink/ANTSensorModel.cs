/*
 * Presents an ANT sensor bridge as a link sensor model with a fixed bandwidth of 1, and resolves
 * the sensor type name once at construction through a shared helper.
 */
using TrignoControlUtility_API.Bridge.TrignoLink;
using TrignoControlUtility_API.Model.TrignoLink.Abstract;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;

namespace TrignoControlUtility_API.Model.TrignoLink
{
    internal class ANTSensorModel : BaseLinkSensorModel
    {
        private static readonly ANTTypeHelper _antTypeHelper = new ANTTypeHelper();
        private static readonly ANTTypeToImagePathConverter _imagePathConverter = new ANTTypeToImagePathConverter();
        private readonly ILinkANTSensorBridge _bridgeModel;

        public override int Bandwidth { get; } = 1;

        public ANTSensorModel(ILinkANTSensorBridge bridgeModel) : base(TransmissionType.ANT, bridgeModel)
        {
            SensorTypeName = _antTypeHelper.ToString(bridgeModel.SensorType);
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
