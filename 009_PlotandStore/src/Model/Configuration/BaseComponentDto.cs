/*
 * Component model over a plain ISensorBridge. The constructor stores the bridge, builds the
 * channel list and subscribes to bridge changes, and DisposeBaseComponentDto removes those
 * subscriptions.
 */
using IxdaVik.MVVM.Overlay;
using TrignoControlUtility_API.Bridge.Common;

namespace Plot_and_Store.Model.Configuration;

public class BaseComponentDto : AComponentDto
{
    private readonly ISensorBridge _linkSensorBridge;

    public BaseComponentDto(OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel, ISensorBridge sensorBridge)
        : base(toastOverlayViewModel, overlayViewModel)
    {
        // Must be assigned first, since both following calls read SensorBridge.
        _linkSensorBridge = sensorBridge;
        RefreshChannelsCollection();
        SubscribeEventHandlers();
    }

    protected override ISensorBridge SensorBridge => _linkSensorBridge;

    internal void DisposeBaseComponentDto()
    {
        DisposeEventHandlers();
    }
}
