/*
 * Wraps one sensor channel bridge for binding, passing IsActive and Name through to the bridge and
 * adding a local IsEnabled flag that the owning component sets. A weak PropertyChanged handler on
 * the bridge's IsActive relays outside changes as both a PropertyChanged notification and an
 * IsActiveChanged event. Dispose removes that handler; AComponentDto calls it before a refresh
 * drops the wrapper.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using TrignoControlUtility_API.Bridge.Common;

namespace Plot_and_Store.Model.Configuration;

public class ChannelDto : PropertyChangedBase
{
    private readonly ISensorChannelBridge _channelData;
    private bool _isEnabled;
    private string _name;
    public event EventHandler<EventArgs> IsActiveChanged;
    public event EventHandler<EventArgs> OnNameChanged;

    public ChannelDto(ISensorChannelBridge channelData, bool isEnabled, Guid sensorId)
    {
        PropertyChangedEventManager.AddHandler(channelData, OnIsActiveChanged, nameof(channelData.IsActive));

        _channelData = channelData;
        _isEnabled = isEnabled;
        _name = _channelData.Name;
        SensorGuid = sensorId;

        ResetNameCommand = new DelegateCommand(OnResetName);
    }

    public Guid SensorGuid { get; set; }

    public bool IsActive
    {
        get => _channelData.IsActive;
        set
        {
            // Equal values return early, so nothing is written to the bridge and no notification
            // is raised.
            if (_channelData.IsActive == value)
            {
                return;
            }

            _channelData.IsActive = value;
            RaisePropertyChanged(nameof(IsActive));
        }
    }

    public bool IsTransformChannel => _channelData.IsTransformChannel;
    public bool IsEditable => _channelData.IsEditable;

    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            if (_isEnabled == value)
            {
                return;
            }

            _isEnabled = value;
            RaisePropertyChanged(nameof(IsEnabled));
        }
    }

    public string Name
    {
        get => _name;
        set
        {
            // A null, empty or whitespace value such as "  " sends the bridge its DefaultName,
            // while _name and the notification keep the value exactly as given. OnNameChanged
            // fires on every set, whether or not the value changed.
            var valueIsNotNull = !string.IsNullOrEmpty(value) && !string.IsNullOrWhiteSpace(value);
            _channelData.Name = valueIsNotNull ? value : _channelData.DefaultName;
            SetProperty(ref _name, value);
            OnNameChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private void OnResetName(object commandParameter)
    {
        Name = _channelData.DefaultName;
        RaisePropertyChanged(nameof(Name));
    }

    public double SampleRateDouble => _channelData.SampleRate;
    /// <summary>
    /// Rounds to a whole number using Math.Round's default round-to-even rule, so 148.6 becomes
    /// "149" and 2.5 becomes "2".
    /// </summary>
    public string SampleRate => Math.Round(SampleRateDouble).ToString();

    public string Type => _channelData.Type;

    public string Units => _channelData.Units;

    public string InternalName => _channelData.InternalName;

    public ICommand ResetNameCommand { get; }

    private void OnIsActiveChanged(object sender, PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(IsActive));
        IsActiveChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnIsEnabledChanged(object sender, PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(IsEnabled));
    }

    internal void Dispose()
    {
        PropertyChangedEventManager.RemoveHandler(_channelData, OnIsActiveChanged, nameof(_channelData.IsActive));
    }
}
