/*
 * Main view model for the Trigno sensor list. It mirrors sensors reported by the service into
 * TrignoRfSensors, keeps them ordered by sensor number, and gates pairing, cancelling and scanning
 * on the shared ApplicationStateModel. TrignoRfSensors holds the real sensors followed by one
 * placeholder item, so loops stop at Count - 1 and cast every earlier element to
 * TrignoRfSensorViewModel. Service events add or remove sensors, the drop-down raises sort
 * requests, and each sensor's PropertyChanged triggers re-sorting or refreshing. State changes
 * refresh command availability and dependent properties on the UI thread through the dispatcher.
 */
namespace TrignoControlUtility_API.ViewModel.TrignoRf
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;

    using IxdaVik.BaseClasses;
    using IxdaVik.Commands;

    using TrignoControlUtility_API.Model;
    using TrignoControlUtility_API.Service.TrignoRf;
    using TrignoControlUtility_API.Utility.Enums;
    using TrignoControlUtility_API.Utility.TrignoRf.EventArguments;
    using TrignoControlUtility_API.ViewModel.TrignoRf.AnalogInput;

    using AppState = TrignoControlUtility_API.Utility.Enums.ApplicationState;

    internal class TrignoRfControlUtilityViewModel : PropertyChangedBase, IControlUtilityViewModel
    {
        private readonly DelegateCommand _pairCommand;
        private readonly DelegateCommand _cancelPairCommand;
        private readonly DelegateCommand _scanCommand;
        private readonly DelegateCommand _sortByNameCommand;
        private readonly SolmeLixService _solmeLixService;

        private bool _isSensorConnectionHelpMessageVisible;
        /// <summary>
        /// Changed only through HighlightedSensor's guarded setter.
        /// </summary>
        private TrignoRfSensorViewModel _highlightedSensor;
        private TrignoRfAddSensorViewModel _trignoRfAddSensor;

        private int _sensorListColumns;
        private CollectionViewSource _sensorsItemSource;
        private ObservableCollection<TrignoRfSensorViewModelBase> _trignoRfSensors;

        /// <summary>
        /// The constructor overwrites this initializer with its displayName argument.
        /// </summary>
        public string DisplayName { get; } = Properties.Resources.Trigno;

        public int SelectedBandwidthBarWidth { get; } = 600;

        public TrignoRfControlUtilityViewModel(
            SolmeLixService solmeLixService,
            ApplicationStateModel applicationStateModel,
            IAnalogInputConfigurationViewModel analogInputConfig,
            string displayName)
        {
            ApplicationState = applicationStateModel;
            ApplicationState.PropertyChanged += OnApplicationStatePropertyChanged;
            ApplicationState.SelectedSensors.RequestHighlight += OnSelectedSensorRequestHighlight;

            _solmeLixService = solmeLixService;
            _solmeLixService.SensorAdded += OnSensorAdded;
            _solmeLixService.SensorsAdded += OnSensorsAdded;

            AnalogInputConfig = analogInputConfig;
            DisplayName = displayName;

            // Commands
            _cancelPairCommand = new DelegateCommand(OnCancelPair, CanCancelPair);

            // Built after _cancelPairCommand because it receives that command. It must also exist
            // before its handlers are attached to the service events below.
            SensorListOverlay = new SensorListOverlayViewModel(ApplicationState, _cancelPairCommand);

            // Recovery Scan
            _solmeLixService.RecoveryScanInitiated += SensorListOverlay.OnRecoveryScanInitiated;

            _solmeLixService.SensorPaired += SensorListOverlay.OnSensorPaired;
            _solmeLixService.SensorPairInitiated += SensorListOverlay.OnSensorPairInitiated;

            _trignoRfSensors = new ObservableCollection<TrignoRfSensorViewModelBase>();

            // Shares the same state model and service, so its power-off flow changes the State
            // that this class listens to.
            SensorActionsDropDown = new SensorActionsDropDownViewModel(applicationStateModel, solmeLixService);

            SensorActionsDropDown.SensorsSortedByName += OnSortSensorsByName;
            SensorActionsDropDown.SensorsSortedByNumber += OnSortSensorsByNumber;

            _pairCommand = new DelegateCommand(OnPair, CanPair);
            _scanCommand = new DelegateCommand(OnScanAsync, CanScan);
            // Lets the view request a name sort directly, running the same handler as the
            // drop-down's event.
            _sortByNameCommand = new DelegateCommand(_ => OnSortSensorsByName(this, EventArgs.Empty));

            // Any add, remove or replace in the list re-evaluates the connection help message.
            TrignoRfSensors.CollectionChanged += OnTrignoRfSensorsCollectionChanged;

            // The placeholder is created once and reused; AddSensor puts it into the list whenever
            // the list is empty.
            _trignoRfAddSensor = new TrignoRfAddSensorViewModel();

        }


        public bool? AllSelected
        {
            get
            {
                // Drives a three-state select-all checkbox, and Count() - 1 excludes the
                // placeholder. With three sensors plus the placeholder, 0 selected gives false and
                // 3 gives true. With 1 or 2 selected it falls to the else branch and returns null,
                // the indeterminate state.
                int numSelected = ApplicationState.SelectedSensors.Sensors.Length;
                if (numSelected <= 0 || numSelected >= TrignoRfSensors.Count() - 1)
                {
                    return numSelected != 0;
                }
                else
                {
                    return default;
                }
            }
        }

        public ApplicationStateModel ApplicationState { get; }
        public IAnalogInputConfigurationViewModel AnalogInputConfig { get; }

        public bool IsPairing => ApplicationState.State == AppState.PAIRING;
        /// <summary>
        /// Select-all is offered only while idle or configuring.
        /// </summary>
        public bool CanSelectAll => ApplicationState.State == AppState.IDLE || ApplicationState.State == AppState.CONFIGURING;

        public bool IsSensorConnectionHelpMessageVisible
        {
            get
            {
                return _isSensorConnectionHelpMessageVisible;
            }
            private set
            {
                SetProperty(ref _isSensorConnectionHelpMessageVisible, value);
            }
        }

        public TrignoRfSensorViewModel HighlightedSensor
        {
            get
            {
                return _highlightedSensor;
            }
            private set
            {
                // A highlight is applied only outside IDLE and only to a selected sensor;
                // otherwise the current highlight is left as it is. The previous sensor is
                // unhighlighted before the new one is marked, so at most one sensor set through
                // here is highlighted.
                if (ApplicationState.State != AppState.IDLE && value?.IsSelected == true)
                {
                    if (_highlightedSensor != null)
                    {
                        _highlightedSensor.IsHighlighted = false;
                    }

                    if (value != null)
                    {
                        _highlightedSensor = value;
                        _highlightedSensor.IsHighlighted = true;
                    }
                }
            }
        }

        public int SensorListMinHeight
        {
            get
            {
                // The list gets a taller minimum height while pairing or scanning than in any
                // other state.
                if (ApplicationState.State == AppState.PAIRING || ApplicationState.State == AppState.SCANNING)
                {
                    return 125;
                }

                return 79;
            }
        }




        public SensorListOverlayViewModel SensorListOverlay { get; }

        public int SensorListColumns
        {
            get
            {
                return _sensorListColumns;
            }
            set
            {
                SetProperty(ref _sensorListColumns, value);
            }
        }

        public ObservableCollection<TrignoRfSensorViewModelBase> TrignoRfSensors
        {
            get
            {
                return _trignoRfSensors;
            }
            set
            {
                SetProperty(ref _trignoRfSensors, value);
            }
        }

        public CollectionViewSource SensorsItemSource
        {
            get
            {
                return _sensorsItemSource;
            }
            set
            {
                SetProperty(ref _sensorsItemSource, value);
            }
        }

        public ITCUActionKeyBinding ScanActionBinding
        {
            // Null when no key configuration instance exists.
            get { return TcuKeyConfiguration.Instance?.ScanSensors(); }
        }


        public SensorActionsDropDownViewModel SensorActionsDropDown { get; }

        public ICommand PairCommand => _pairCommand;
        public ICommand ScanCommand => _scanCommand;
        public ICommand SortByNameCommand => _sortByNameCommand;

        private void AddSensor(TrignoRfSensorViewModel addedSensor)
        {
            UpdateSensorUISelectedState(addedSensor);

            // An empty list first gets the placeholder, so every list with sensors ends in it and
            // the scan below has a tail to insert before.
            if (TrignoRfSensors.Count == 0)
            {
                TrignoRfSensors.Add(_trignoRfAddSensor);
            }

            // A linear scan of the real sensors, which stay ordered by Model.SensorNumber; the
            // first one with an equal or higher number marks the slot. With 2, 5 and the
            // placeholder, adding 4 stops at index 1 and gives 2, 4, 5, placeholder.
            for (int i = 0; i < TrignoRfSensors.Count - 1; ++i)
            {
                if (((TrignoRfSensorViewModel)TrignoRfSensors[i]).Model.SensorNumber >= addedSensor.Model.SensorNumber)
                {
                    // The new sensor is inserted at the sorted position found above, ahead of
                    // the placeholder.
                    InsertSensorBeforeAddSensor(i, addedSensor);
                    return;
                }
            }

            // No sensor had an equal or higher number, so the new one goes last among the real
            // sensors. Adding 7 to 2, 5 inserts at index 2, just before the placeholder.
            InsertSensorBeforeAddSensor(TrignoRfSensors.Count - 1, addedSensor);
        }

        private void InsertSensorBeforeAddSensor(int index, TrignoRfSensorViewModel addedSensor)
        {
            // Clamping to the placeholder's index keeps the placeholder behind every real sensor.
            // If the placeholder is not in the list, the sensor is simply appended.
            int addSensorIndex = TrignoRfSensors.IndexOf(_trignoRfAddSensor);
            if (addSensorIndex >= 0)
            {
                TrignoRfSensors.Insert(Math.Min(index, addSensorIndex), addedSensor);
            }
            else
            {
                TrignoRfSensors.Add(addedSensor);
            }
        }

        private void UpdateButtons()
        {
            // Invoke runs synchronously on the UI thread, so the command states are refreshed
            // before this method returns, whichever thread raised the change.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                _pairCommand.InvokeCanExecuteChanged();
                _cancelPairCommand.InvokeCanExecuteChanged();
                _scanCommand.InvokeCanExecuteChanged();
                SensorActionsDropDown.VerifyCanExecuteCommands();
            }));
        }

        private void UpdateIsSensorConnectionHelpMessageVisible()
        {
            // Shown only while idle with a completely empty list. Once the placeholder is present,
            // Count is at least one and the message hides.
            IsSensorConnectionHelpMessageVisible = ApplicationState.State == AppState.IDLE && TrignoRfSensors.Count == 0;
        }

        /// <summary>
        /// Pairing and scanning both require IDLE, so neither can start while the other or a
        /// power-off holds the state; cancelling is possible only while PAIRING.
        /// </summary>
        private bool CanPair(object commandParameter)
        {
            return ApplicationState.State == AppState.IDLE;
        }
        private bool CanCancelPair(object commandParameter)
        {
            return ApplicationState.State == AppState.PAIRING;
        }

        private bool CanScan(object commandParameter)
        {
            return ApplicationState.State == AppState.IDLE;
        }

        private void OnPair(object commandParameter)
        {
            _solmeLixService.Pair();
        }

        private void OnCancelPair(object commandParameter)
        {
            _solmeLixService.StopPairing();
        }



        private async void OnScanAsync(object commandParameter)
        {
            await _solmeLixService.ScanAsync();
        }

        public void OnSelectAllCheckboxClicked()
        {
            // False means none are selected, so every real sensor gets selected. True, or null
            // when only some are selected, clears the whole selection. With one of three selected,
            // a click deselects rather than selects.
            if (AllSelected == false)
            {
                for (int i = 0; i < TrignoRfSensors.Count - 1; ++i)
                {
                    ((TrignoRfSensorViewModel)TrignoRfSensors[i]).IsSelected = true;
                }
            }
            else
            {
                ApplicationState.SelectedSensors.DeselectAll();
            }
        }

        public void OnSensorClicked(TrignoRfSensorViewModel sensor)
        {
            sensor.IsSelected = !sensor.IsSelected;
        }
        public void OnSensorMouseOver(TrignoRfSensorViewModel sensor)
        {
            // Unselected sensors are ignored, and the HighlightedSensor setter also requires a
            // state other than IDLE.
            if (sensor.IsSelected == true)
            {
                HighlightedSensor = sensor;
            }
        }


        private void OnSelectedSensorRequestHighlight(object sender, RequestHighlightEventArgs e)
        {
            foreach (var element in TrignoRfSensors)
            {
                // The placeholder is skipped before its Model is read. Matching goes by SensorId
                // and stops at the first hit. It routes through the mouse-over path so that the
                // same selection and state rules apply.
                if (!(element is TrignoRfAddSensorViewModel) && element.Model.SensorId == e.Sensor.SensorId)
                {
                    OnSensorMouseOver(element as TrignoRfSensorViewModel);
                    return;
                }
            }
        }

        private void OnTrignoRfSensorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateIsSensorConnectionHelpMessageVisible();
        }

        private void OnApplicationStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Command states are refreshed for every property change on the model, while the
            // dependent values below are refreshed only for State.
            UpdateButtons();

            if (e.PropertyName == nameof(ApplicationState.State))
            {
                // Dependent values are raised on the UI thread, and Update is called on each real
                // sensor, skipping the placeholder at the end.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    RaisePropertyChanged(nameof(IsPairing));
                    RaisePropertyChanged(nameof(CanSelectAll));
                    RaisePropertyChanged(nameof(SensorListMinHeight));
                    UpdateIsSensorConnectionHelpMessageVisible();

                    for (int i = 0; i < TrignoRfSensors.Count - 1; ++i)
                    {
                        ((TrignoRfSensorViewModel)TrignoRfSensors[i]).Update();
                    }
                }));
            }
        }

        private void OnSortSensorsByName(object sender, EventArgs e)
        {
            // Cast the collection, perform an OrderBy on the collection, replace collection with results
            List<TrignoRfSensorViewModel> trignoRfSensors = new List<TrignoRfSensorViewModel>();

            // Copies only the real sensors, leaving the placeholder out of the sort.
            for (int i = 0; i < TrignoRfSensors.Count - 1; ++i)
            {
                trignoRfSensors.Add((TrignoRfSensorViewModel)TrignoRfSensors[i]);
            }

            // OrderBy is stable, so sensors with the same name keep their current relative order.
            var sortedSensors = trignoRfSensors.OrderBy(s => s.SensorName).ToList();

            // Writing back by index replaces items in the same collection instance, so bindings
            // stay attached and the placeholder stays last.
            for (int i = 0; i < TrignoRfSensors.Count - 1; i++)
            {
                TrignoRfSensors[i] = sortedSensors[i];
            }

            RaisePropertyChanged("AllSelected");
        }

        private void OnSortSensorsByNumber(object sender, EventArgs e)
        {
            // Cast the collection, perform an OrderBy on the collection, replace collection with results
            List<TrignoRfSensorViewModel> trignoRfSensors = new List<TrignoRfSensorViewModel>();

            for (int i = 0; i < TrignoRfSensors.Count - 1; ++i)
            {
                trignoRfSensors.Add((TrignoRfSensorViewModel)TrignoRfSensors[i]);
            }

            // Parses SensorNumber as an integer so that 10 sorts after 9 rather than between 1 and
            // 2 as text order would. A number that is not an integer string makes int.Parse throw
            // FormatException.
            var sortedSensors = trignoRfSensors.OrderBy(s => int.Parse(s.SensorNumber)).ToList();

            for (int i = 0; i < TrignoRfSensors.Count - 1; i++)
            {
                TrignoRfSensors[i] = sortedSensors[i];
            }

            RaisePropertyChanged("AllSelected");
        }

        private void OnSensorAdded(object sender, SensorAddedEventArgs e)
        {
            // Subscribed before insertion so that later selection, bandwidth or sensor-number
            // changes on this sensor are handled.
            e.SensorViewModel.PropertyChanged += OnSensorPropertyChanged;
            AddSensor(e.SensorViewModel);
        }

        private void OnSensorsAdded(object sender, SensorsAddedEventArgs e)
        {
            // Removals run first. Each removed ID is matched by its string form against SensorId,
            // and only the first match per ID is removed.
            foreach (var sensorId in e.RemovedSensorIds)
            {
                string stringSensorId = sensorId.ToString();
                for (int i = 0; i < TrignoRfSensors.Count - 1; ++i)
                {
                    TrignoRfSensorViewModel sensor = (TrignoRfSensorViewModel)TrignoRfSensors[i];
                    if (sensor.SensorId == stringSensorId)
                    {
                        TrignoRfSensors.Remove(sensor);
                        break;
                    }
                }
            }

            // Each added sensor is subscribed and placed in number order; AddSensor restores the
            // placeholder if the list had been emptied.
            foreach (var trignoRfViewModel in e.AddedSensorViewModels)
            {
                trignoRfViewModel.PropertyChanged += OnSensorPropertyChanged;
                AddSensor(trignoRfViewModel);
            }

            // If the removals left only the placeholder, it is dropped as well. The list then
            // becomes empty, and the connection help message can appear while IDLE.
            if (TrignoRfSensors.Count == 1)
            {
                TrignoRfSensors.Remove(_trignoRfAddSensor);
            }

            RaisePropertyChanged("AllSelected");
        }

        private void UpdateSensorUISelectedState(TrignoRfSensorViewModel sensor)
        {
            RaisePropertyChanged("AllSelected");
        }

        private void OnSensorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var senderSensor = sender as TrignoRfSensorViewModel;

            // Selection changes refresh the select-all checkbox.
            if (e.PropertyName == nameof(TrignoRfSensorViewModel.IsSelected))
            {
                UpdateSensorUISelectedState(senderSensor);
            }
            else if (e.PropertyName == nameof(TrignoRfSensorViewModel.Bandwidth))
            {
                // A bandwidth change on any one sensor calls Update on every real sensor.
                for (int i = 0; i < TrignoRfSensors.Count - 1; ++i)
                {
                    ((TrignoRfSensorViewModel)TrignoRfSensors[i]).Update();
                }
            }
            else if (e.PropertyName == nameof(TrignoRfSensorViewModel.SensorNumber))
            {
                // A renumbered sensor is removed and re-added on the UI thread so that AddSensor
                // puts it back at its new sorted position; without this the list would fall out of
                // number order.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    TrignoRfSensors.Remove(senderSensor);
                    AddSensor(senderSensor);
                }));
            }
        }
    }
}
