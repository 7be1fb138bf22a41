/*
 * Keeps link sensors ordered by sensor number and tracks which are selected under a total
 * bandwidth budget. Each added sensor gets this collection's selection and highlight commands,
 * which route back into OnChangeSensorSelectionState and OnRequestHighlight. Those methods update
 * the selected set, the single highlighted sensor and the tri-state AllSelected flag. The private
 * selected set is the source of truth: a sensor's own IsSelected flag is corrected to match it,
 * and SelectedBandwidth, SelectedSensors and AllSelected are derived from it.
 */
using IxdaVik.Commands;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TrignoControlUtility_API.Model.TrignoLink;

namespace TrignoControlUtility_API.Utility.TrignoLink
{
    internal class SensorCollection : OrderedObservableCollection<ILinkSensorModel>
    {
        private readonly ILogger _logger;
        private readonly DelegateCommand<ILinkSensorModel> _changeSensorSelectionCommand;
        private readonly DelegateCommand<ILinkSensorModel> _requestHighlightCommand;
        private readonly DelegateCommand _changeAllSelectedCommand;

        /// <summary>
        /// At most one sensor is highlighted, and SetHighlightedSensor keeps its IsHighlighted flag
        /// in step.
        /// </summary>
        private ILinkSensorModel? _highlightedSensor;
        private readonly HashSet<ILinkSensorModel> _selectedSensors = new HashSet<ILinkSensorModel>();
        /// <summary>
        /// Starts false, which matches an empty collection with nothing selected.
        /// </summary>
        private bool? _allSelected = false;

        /// <summary>
        /// The base comparison sorts sensors by ascending SensorNumber.
        /// </summary>
        public SensorCollection(ILogger logger, int maxBandwidth)
            : base((s1, s2) => s1.SensorNumber.CompareTo(s2.SensorNumber))
        {
            _logger = logger;
            MaxBandwidth = maxBandwidth;

            _changeSensorSelectionCommand = new DelegateCommand<ILinkSensorModel>(OnChangeSensorSelectionState, CanChangeSensorSelectionState);
            _requestHighlightCommand = new DelegateCommand<ILinkSensorModel>(OnRequestHighlight, CanRequestHighlight);
            _changeAllSelectedCommand = new DelegateCommand(OnChangeAllSelected, CanChangeAllSelected);
        }

        /// <summary>
        /// Recomputed on each read; for example, selected bandwidths 4 and 3 give 7.
        /// </summary>
        public int SelectedBandwidth => _selectedSensors.Sum(s => s.Bandwidth);
        public int MaxBandwidth { get; }
        /// <summary>
        /// Copies the set at read time and orders the copy by descending bandwidth.
        /// </summary>
        public IEnumerable<ILinkSensorModel> SelectedSensors => _selectedSensors.ToList().OrderByDescending(s => s.Bandwidth);

        /// <summary>
        /// Tri-state: false when nothing is selected, true when every sensor is, and null for a
        /// partial selection.
        /// </summary>
        public bool? AllSelected
        {
            get => _allSelected;
            internal set => SetProperty(ref _allSelected, value);
        }

        public ICommand ChangeAllSelectedCommand => _changeAllSelectedCommand;

        public override void Add(ILinkSensorModel sensor)
        {
            // Attaching the commands before insertion lets the sensor toggle its selection and
            // request the highlight through this collection.
            sensor.ChangeSelectionStateCommand = _changeSensorSelectionCommand;
            sensor.RequestHighlightCommand = _requestHighlightCommand;

            base.Add(sensor);

            // If the sensor was provided as selected, the tracked ValidatedSelectedBandwidth and AllSelected must be updated
            if (sensor.IsSelected)
            {
                // A sensor that arrives already selected is kept only if it fits. With
                // MaxBandwidth 10 and 8 in use, a sensor of bandwidth 3 would give 11, so its flag
                // is cleared instead.
                if (CanSelectSensor(sensor))
                {
                    _selectedSensors.Add(sensor);
                    HandleSelectedSensorsChange();
                }
                else
                {
                    sensor.IsSelected = false;
                }
            }

            // Adding a new item may change the value for AllSelected (e.g. if no sensors were selected before, but the new sensor is selected)
            UpdateAllSelected();
        }

        public override bool Remove(ILinkSensorModel sensor)
        {
            // Removing it from the selected set first frees its bandwidth and refreshes the
            // notifications before the item leaves the list.
            if (_selectedSensors.Remove(sensor))
            {
                HandleSelectedSensorsChange();
            }

            // The commands are detached even when the sensor was not in this collection.
            sensor.ChangeSelectionStateCommand = null;
            sensor.RequestHighlightCommand = null;
            if (base.Remove(sensor))
            {
                UpdateAllSelected();
                return true;
            }
            else
            {
                return false;
            }
        }

        protected void UpdateSelectionCommandsCanExecute()
        {
            _changeSensorSelectionCommand?.InvokeCanExecuteChanged();
            _changeAllSelectedCommand?.InvokeCanExecuteChanged();
        }

        /// <summary>
        /// Called after every change to the selected set. The remaining budget changed, so the
        /// per-sensor command's CanExecute is refreshed along with AllSelected and both derived
        /// properties.
        /// </summary>
        private void HandleSelectedSensorsChange()
        {
            _changeSensorSelectionCommand?.InvokeCanExecuteChanged();
            UpdateAllSelected();
            RaisePropertyChanged(nameof(SelectedBandwidth));
            RaisePropertyChanged(nameof(SelectedSensors));
        }

        private void UpdateAllSelected()
        {
            // For example, 0 of 5 selected gives false, 5 of 5 gives true, 2 of 5 gives null, and
            // an empty collection gives false.
            AllSelected = _selectedSensors.Count == 0
                ? false
                : _selectedSensors.Count == Count
                ? true
                : null;
        }

        private void SetHighlightedSensor(ILinkSensorModel? value)
        {
            // Setting the same sensor again does nothing; otherwise the old sensor's flag is
            // cleared before the new one is set.
            if (_highlightedSensor != value)
            {
                if (_highlightedSensor != null)
                {
                    _highlightedSensor.IsHighlighted = false;
                }

                _highlightedSensor = value;

                if (_highlightedSensor != null)
                {
                    _highlightedSensor.IsHighlighted = true;
                }
            }
        }

        protected virtual bool CanChangeAllSelected(object arg) => true;

        private void OnChangeAllSelected(object obj)
        {
            // When nothing is selected, every sensor is toggled in sensor-number order, so each
            // one that still fits is selected and the rest are skipped. Otherwise only the
            // selected sensors are toggled, which deselects them all. Array copies are needed
            // because each toggle changes the set. Example: MaxBandwidth 10 and three sensors of
            // bandwidth 4 select the first two and end with AllSelected null.
            foreach (var sensor in AllSelected == false ? this.ToArray() : _selectedSensors.ToArray())
            {
                if (_changeSensorSelectionCommand.CanExecute(sensor))
                {
                    _changeSensorSelectionCommand.Execute(sensor);
                }
            }

            UpdateAllSelected();
        }

        /// <summary>
        /// Only selected sensors may be highlighted, and subclasses can override this rule.
        /// </summary>
        protected virtual bool CanRequestHighlight(ILinkSensorModel sensor) => sensor.IsSelected;

        private void OnRequestHighlight(ILinkSensorModel sensor)
        {
            // Re-checked here because OnChangeSensorSelectionState calls the command's Execute
            // without asking CanExecute first.
            if (CanRequestHighlight(sensor))
            {
                SetHighlightedSensor(sensor);
            }
        }

        protected virtual bool CanChangeSensorSelectionState(ILinkSensorModel sensor)
        {
            // Deselecting is always allowed; selecting needs room in the budget.
            return sensor.IsSelected || CanSelectSensor(sensor);
        }

        private bool CanSelectSensor(ILinkSensorModel sensor)
        {
            // The limit is inclusive: 6 in use plus a sensor of 4 with MaxBandwidth 10 gives 10
            // and is allowed, but a sensor of 5 is not.
            return SelectedBandwidth + sensor.Bandwidth <= MaxBandwidth;
        }

        private void OnChangeSensorSelectionState(ILinkSensorModel sensor)
        {
            bool internallySelected = _selectedSensors.Contains(sensor);
            // Make sure this sensor is the same as the one stored in the collection's tracked collection.
            // It is possible for a sensor to get into an invalid state, so we error the state and attempt to recover
            if (sensor.IsSelected != internallySelected)
            {
                var ex = new InvalidOperationException($"Sensor with sensor id {sensor.SensorId} was already {(internallySelected ? "selected" : "deselected")} internally.");
                _logger.LogError(ex, "Found error with selection state for sensor {sensor}. " +
                    "Updating sensor's selection state ({sensorSelectionState}) to match internal state ({internalSelectionState}).", sensor, sensor.IsSelected, internallySelected);

                // The set wins: the flag is overwritten, and the toggle below starts from that
                // corrected state.
                sensor.IsSelected = internallySelected;
            }

            if (CanChangeSensorSelectionState(sensor))
            {
                sensor.IsSelected = !sensor.IsSelected;

                // After the sync above, Add or Remove returning false means the set disagrees with
                // itself, so an exception is thrown.
                if (!(sensor.IsSelected ? _selectedSensors.Add(sensor) : _selectedSensors.Remove(sensor)))
                {
                    throw new InvalidOperationException($"Sensor with sensor id {sensor.SensorId} could not be {(sensor.IsSelected ? "added" : "removed")} from this collection's internal selected sensor list.");
                }

                // Selecting moves the highlight to this sensor; deselecting the highlighted one
                // clears it, so no unselected sensor stays highlighted.
                if (sensor.IsSelected)
                {
                    _requestHighlightCommand.Execute(sensor);
                }
                else if (sensor.IsHighlighted)
                {
                    SetHighlightedSensor(null);
                }

                _logger.LogDebug("Sensor {sensor} was " + (sensor.IsSelected ? "selected" : "deselected"), sensor);

                HandleSelectedSensorsChange();
            }
            else
            {
                // Reached when selecting would exceed MaxBandwidth; the sensor keeps the state it
                // had after the sync above.
                _logger.LogError("Attempted to select sensor {sensor} but the sensor could not change its selection state", sensor);
            }
        }

    }
}
