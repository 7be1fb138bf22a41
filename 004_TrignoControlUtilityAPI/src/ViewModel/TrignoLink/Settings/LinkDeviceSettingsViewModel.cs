/*
 * Edits the BLE channel map of one device. A fixed table of 40 channel entries is filled from the
 * service, changed by the user and written back on save. Each entry's IsEnabled change is watched
 * to keep the tri-state AllSelected flag and HasUnsavedChanges current, so resetting and selecting
 * all must restore those flags themselves. The service arrays run from channel 39 down to 0, while
 * the table is kept in frequency order, so both directions sort by ChannelIndex and then reverse.
 * Save failures show up through ErrorMessage, and IsErrorMessageVisible follows it.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using Microsoft.Extensions.Logging;
using TrignoControlUtility_API.Model.TrignoLink.Settings;
using TrignoControlUtility_API.Service.TrignoLink;

namespace TrignoControlUtility_API.ViewModel.TrignoLink.Settings
{
    internal class LinkDeviceSettingsViewModel : PropertyChangedBase
    {
        private readonly ILogger _logger;
        private readonly ITrignoLinkService _service;
        private readonly int _deviceIndex;

        private bool? _allSelected;
        private string _errorMessage;
        private bool _hasUnsavedChanges;

        public EventHandler OnSaveSettings;

        /// <summary>
        /// Entries are listed in frequency order, from 2402 to 2480 in steps of 2. Channel indexes
        /// 37, 38 and 39 sit at 2402, 2426 and 2480 as in the Bluetooth LE channel plan, and only
        /// those three get the third argument.
        /// </summary>
        public BLEFreqModel[] ChannelSettings { get; } = new BLEFreqModel[]
        {
            new (37, "2402", true),
            new (00, "2404"),
            new (01, "2406"),
            new (02, "2408"),
            new (03, "2410"),
            new (04, "2412"),
            new (05, "2414"),
            new (06, "2416"),
            new (07, "2418"),
            new (08, "2420"),
            new (09, "2422"),
            new (10, "2424"),
            new (38, "2426", true),
            new (11, "2428"),
            new (12, "2430"),
            new (13, "2432"),
            new (14, "2434"),
            new (15, "2436"),
            new (16, "2438"),
            new (17, "2440"),
            new (18, "2442"),
            new (19, "2444"),
            new (20, "2446"),
            new (21, "2448"),
            new (22, "2450"),
            new (23, "2452"),
            new (24, "2454"),
            new (25, "2456"),
            new (26, "2458"),
            new (27, "2460"),
            new (28, "2462"),
            new (29, "2464"),
            new (30, "2466"),
            new (31, "2468"),
            new (32, "2470"),
            new (33, "2472"),
            new (34, "2474"),
            new (35, "2476"),
            new (36, "2478"),
            new (39, "2480", true),
        };

        public LinkDeviceSettingsViewModel(ILogger logger, ITrignoLinkService service, int deviceIndex)
        {
            _logger = logger;
            _service = service;
            _deviceIndex = deviceIndex;

            SaveCommand = new DelegateCommand(OnSave);
            ResetCommand = new DelegateCommand(OnReset);
            SelectAllCommand = new DelegateCommand(OnSelectAll);

            // The handlers are attached before ResetChannelMap runs, so the initial load fires
            // them too. ResetChannelMap then clears HasUnsavedChanges at its end.
            foreach(var channel in ChannelSettings)
                PropertyChangedEventManager.AddHandler(channel, OnBLEFreqModelIsEnabledPropertyChanged, nameof(BLEFreqModel.IsEnabled));

            ResetChannelMap();
        }

        public bool? AllSelected
        {
            get => _allSelected;
            set => SetProperty(ref _allSelected, value);
        }

        public bool HasUnsavedChanges
        {
            get => _hasUnsavedChanges;
            set => SetProperty(ref _hasUnsavedChanges, value);
        }

        public bool IsErrorMessageVisible => !string.IsNullOrEmpty(_errorMessage);

        public string ErrorMessage 
        { 
            get => _errorMessage;
            set
            {
                if (SetProperty(ref _errorMessage, value))
                    RaisePropertyChanged(nameof(IsErrorMessageVisible));
            }
        }

        #region Command

        public ICommand SaveCommand { get; }
        public ICommand ResetCommand { get; }
        public ICommand SelectAllCommand { get; }

        private void OnSave(object obj)
        {
            var task = Application.Current.Dispatcher.Invoke(async () =>
            {
                try
                {
                    ErrorMessage = "";
                    // ErrorMessage is cleared before the pause, so a message from an earlier
                    // failed save disappears before the new attempt runs.
                    await Task.Delay(20);

                    // Sorting by ChannelIndex and then reversing puts channel 39 at array index 0
                    // and channel 0 at index 39. This is the same order ResetChannelMap reads.
                    var channelMap = ChannelSettings
                        .OrderBy(c => c.ChannelIndex)
                        .Select(c => c.IsEnabled)
                        .Reverse()
                        .ToArray();

                    // WPF uses channel index 0 to 39 and the SDK uses 39 to 0 so the array map order is reversed when passed into the SetBLEChannelMap method
                    _service.SetBLEChannelMap(_deviceIndex, channelMap);
                    HasUnsavedChanges = false;
                }
                catch (Exception ex)
                {
                    // A failed save ends up here and becomes the visible error. HasUnsavedChanges
                    // stays true because its reset above is skipped.
                    _logger.LogError(ex, "Could not save current BLE channel map for device {deviceIndex}", _deviceIndex);
                    ErrorMessage = Properties.Resources.FailedToSetBLEChannelMap;
                }
            });

            task.ExecuteSafeAsync(
                onError: ex =>
                {
                    _logger.LogError(ex, "Failed to set BLE channel map");
                }
            );

            // This event is raised as soon as the save is started, without waiting for the task.
            // Listeners therefore run before the channel map may have been written.
            OnSaveSettings?.Invoke(obj, new EventArgs());
        }

        private void OnReset(object obj) => ResetChannelMap();

        private void OnSelectAll(object obj)
        {
            // If no channel is enabled, every channel gets enabled; a full or partial selection is
            // cleared instead.
            var select = AllSelected == false;

            foreach (var channel in ChannelSettings)
            {
                // Detaching the handler around each change avoids 40 recounts and notifications.
                // AllSelected and HasUnsavedChanges are then set once, after the loop.
                PropertyChangedEventManager.RemoveHandler(channel, OnBLEFreqModelIsEnabledPropertyChanged, nameof(BLEFreqModel.IsEnabled));
                channel.IsEnabled = select;
                PropertyChangedEventManager.AddHandler(channel, OnBLEFreqModelIsEnabledPropertyChanged, nameof(BLEFreqModel.IsEnabled));
            }

            AllSelected = select;
            HasUnsavedChanges = true;
        }

        #endregion

        private void OnBLEFreqModelIsEnabledPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BLEFreqModel.IsEnabled))
            {
                UpdateAllSelected();
                HasUnsavedChanges = true;
            }
        }

        private void UpdateAllSelected()
        {
            // Counts all entries each time: 0 enabled gives false, all 40 gives true, and anything
            // in between gives null.
            var enableCount = ChannelSettings.Count(c => c.IsEnabled);
            if (enableCount == 0)
                AllSelected = false;
            else if (enableCount == ChannelSettings.Count())
                AllSelected = true;
            else
                AllSelected = null;
        }

        private void ResetChannelMap()
        {
            var linkChannelMap = _service.GetBLEChannelMap(_deviceIndex);
            // The entries are sorted descending, so linkChannelMap[0] sets channel 39 (2480) and
            // linkChannelMap[39] sets channel 0 (2404). The service array needs at least 40
            // entries.
            var channelMap = ChannelSettings.OrderBy(c => c.ChannelIndex).Reverse().ToArray();

            for (var i = 0; i < channelMap.Length; i++)
                channelMap[i].IsEnabled = linkChannelMap[i];

            UpdateAllSelected();
            // Each assignment in the loop fired the IsEnabled handler and set HasUnsavedChanges,
            // so the flag must be cleared after the loop.
            HasUnsavedChanges = false;
        }

        public override string ToString()
        {
            // Formats _deviceIndex as stored, with no offset.
            return string.Format(Properties.Resources.Device0, _deviceIndex);
        }
    }
}
