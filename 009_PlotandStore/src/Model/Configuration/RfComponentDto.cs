/*
 * Component model for an RF sensor that, besides the base channel handling, tracks the name of the
 * sensor's selected calibration. The constructor reads the current calibration before building the
 * channel list, because the refresh depends on it, and then listens for
 * SelectedCalibrationChanged. Each change updates CalibrationName, notifies bindings and shows a
 * toast when a calibration is set. DisposeRfComponentDto detaches that event and the base
 * handlers.
 */
using System;
using System.Linq;
using System.Windows;
using EldaDex.TCU.TrignoRf;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.ViewModel.Overlay;
using TrignoControlUtility_API.Bridge.Common;
using TrignoControlUtility_API.Bridge.TrignoRf.Calibration;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;

namespace Plot_and_Store.Model.Configuration;

public class RfComponentDto : AComponentDto
{
    private readonly RfSensorBridge _rfSensorBridge;
    private string _calibrationName;
    /// <summary>
    /// Sensor types whose raw analog channels are switched off while a calibration is selected;
    /// they are compared with SensorType by their int value.
    /// </summary>
    private static readonly TrignoSensorType[] _hideRawChannelsWhenCalibrated =
        { TrignoSensorType.Quattro };

    public RfComponentDto(OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel, RfSensorBridge sensorBridge)
        : base(toastOverlayViewModel, overlayViewModel)
    {
        _rfSensorBridge = sensorBridge;
        UpdateCalibrationName();
        sensorBridge.SelectedCalibrationChanged += OnSelectedCalibrationChanged;
        RefreshChannelsCollection();
        SubscribeEventHandlers();
    }

    public string CalibrationName => _calibrationName;
    public int SensorNumber => _rfSensorBridge.SensorNumber;

    protected override ISensorBridge SensorBridge => _rfSensorBridge;

    protected override void RefreshChannelsCollection()
    { // we need to bypass channel add logic when the sensor is a calibrated Quattro_X8, Quattro, or Sentry
        base.RefreshChannelsCollection();
        Application.Current.Dispatcher.Invoke(() =>
            {
                if (!_hideRawChannelsWhenCalibrated.Select(type => (int)type).Contains(SensorType))
                {
                    return;
                }

                // the user doesn't have a choice, don't show any analog channels when the sensor is calibrated
                var analogChannels = Channels.GetCalibratableChannels(c => c.Type).Where(c => !c.IsTransformChannel);
                foreach (var channel in analogChannels)
                {
                    // Switching every such channel off can leave no channel active, in which case
                    // the base handler deselects the whole sensor. Clearing the calibration turns
                    // these channels back on.
                    channel.IsActive = CalibrationName == null;
                }
            }
        );
    }

    private async void ShowToast()
    {
        var message = Name + Environment.NewLine + Resources.CalibrationUpdated + CalibrationName;
        await ToastOverlayViewModel.DisplayToast(
            MessageState.Success,
            _toastOverlayViewModel,
            message);
    }

    private void OnSelectedCalibrationChanged()
    {
        UpdateCalibrationName();
        RaisePropertyChanged(nameof(CalibrationName));

        if (CalibrationName is not null)
        {
            ShowToast();
        }
    }

    private void UpdateCalibrationName()
    {
        // A missing selection, an empty one and "None" all become null, so the rest of this class
        // only needs a null check.
        _calibrationName = _rfSensorBridge.SelectedCalibrationName == "None" || string.IsNullOrEmpty(_rfSensorBridge.SelectedCalibrationName)
            ? null
            : _rfSensorBridge.SelectedCalibrationName;
    }

    internal void DisposeRfComponentDto()
    {
        _rfSensorBridge.SelectedCalibrationChanged -= OnSelectedCalibrationChanged;
        DisposeEventHandlers();
    }
}
