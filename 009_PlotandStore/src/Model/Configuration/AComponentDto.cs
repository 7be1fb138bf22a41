/*
 * Base view model for one sensor in the configuration screen, exposing its name, its selection and
 * a filtered list of ChannelDto wrappers over the sensor bridge's channels. Subclasses supply
 * SensorBridge and must call RefreshChannelsCollection and SubscribeEventHandlers once it is
 * available, because the base constructor does neither. Bridge changes come in through weak
 * PropertyChanged handlers. Channel activity flows back out by selecting or deselecting the
 * sensor, and sensor selection in turn sets each channel's IsEnabled.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel.Overlay;
using TrignoControlUtility_API.Bridge.Common;

namespace Plot_and_Store.Model.Configuration;

public abstract class AComponentDto : PropertyChangedBase
{
    public ObservableCollection<ChannelDto> Channels { get; } = new();

    /// <summary>
    /// Kept for subclasses; RfComponentDto passes the toast overlay when it shows a calibration
    /// message.
    /// </summary>
    protected readonly OverlayViewModel _toastOverlayViewModel;
    protected readonly OverlayViewModel _overlayViewModel;

    public AComponentDto(OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel)
    {
        _toastOverlayViewModel = toastOverlayViewModel;
        _overlayViewModel = overlayViewModel;
    }

    public string Name => SensorBridge.SensorName;
    public bool IsSelected => SensorBridge.IsSelected;
    public System.Guid SensorGuid => SensorBridge.Id;
    public int SensorType => SensorBridge.SensorType;

    protected virtual void RefreshChannelsCollection()
    {
        // Runs synchronously on the UI thread because Channels is an ObservableCollection. Old
        // wrappers are disposed first so they stop listening to their bridge channels.
        Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (var item in Channels)
                {
                    item.Dispose();
                }

                Channels.Clear();
                foreach (var channel in SensorBridge.SensorBridgeChannels)
                {
                    var channelDto = new ChannelDto(channel, SensorBridge.IsSelected, SensorGuid);
                    if (BannedChannels.IsChannelBanned(channelDto, this))
                    {
                        // Trigger channels are configured by the TrialConfigurationService 
                        continue;
                    }

                    Channels.Add(channelDto);
                }

                foreach (var channel in Channels)
                {
                    // Handlers are attached only to channels kept after filtering, so banned
                    // channels never affect sensor selection.
                    PropertyChangedEventManager.AddHandler(channel, OnChannelSelectionChanged, nameof(ChannelDto.IsActive));
                }

                RaisePropertyChanged(nameof(Channels));
            }
        );
    }

    protected abstract ISensorBridge SensorBridge { get; }

    protected void SubscribeEventHandlers()
    {
        PropertyChangedEventManager.AddHandler(SensorBridge, OnSensorNameChanged, nameof(SensorBridge.SensorName));
        PropertyChangedEventManager.AddHandler(SensorBridge, OnSensorSelectionChanged, nameof(SensorBridge.IsSelected));
        PropertyChangedEventManager.AddHandler(SensorBridge, OnChannelsChanged, nameof(SensorBridge.SensorBridgeChannels));
    }

    protected void DisposeEventHandlers()
    {
        PropertyChangedEventManager.RemoveHandler(SensorBridge, OnSensorNameChanged, nameof(SensorBridge.SensorName));
        PropertyChangedEventManager.RemoveHandler(SensorBridge, OnSensorSelectionChanged, nameof(SensorBridge.IsSelected));
        PropertyChangedEventManager.RemoveHandler(SensorBridge, OnChannelsChanged, nameof(SensorBridge.SensorBridgeChannels));
    }

    private void OnSensorNameChanged(object sender, PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(Name));
    }

    private void OnSensorSelectionChanged(object sender, PropertyChangedEventArgs e)
    {
        foreach (var channel in Channels)
        {
            // Channels of an unselected sensor are disabled rather than deactivated, so their
            // IsActive values stay as they were.
            channel.IsEnabled = IsSelected;
        }

        RaisePropertyChanged(nameof(IsSelected));
    }

    private void OnChannelsChanged(object sender, PropertyChangedEventArgs e)
    {
        RefreshChannelsCollection();
    }

    private void OnChannelSelectionChanged(object sender, PropertyChangedEventArgs e)
    {
        // With no active channel left, the sensor is deselected. Otherwise any active channel
        // reselects it, so selection tracks whether at least one channel is on.
        if (!Channels.Any(c => c.IsActive))
        {
            SensorBridge.IsSelected = false;
            return;
        }

        if (!SensorBridge.IsSelected)
        {
            SensorBridge.IsSelected = true;
        }
    }
}
