/*
 * Keeps the selected RF sensors, ordered by descending bandwidth, together with a running
 * bandwidth total checked against a fixed maximum. Select and Deselect update both the collection
 * and the total, and can optionally raise a Sensors change. The commands, SelectAll and
 * DeselectAll only flip each sensor's IsSelected flag and leave the set alone. A highlight request
 * becomes a RequestHighlight event only for a sensor that is currently selected.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using System.Collections;
using System.Windows.Input;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility;

namespace TrignoControlUtility_API.Model
{
    internal class SelectedSensorsModel : PropertyChangedBase
    {
        /// <summary>
        /// Negates the bandwidth comparison so the larger bandwidth compares as smaller. Example:
        /// x=5, y=3 gives -1. A null sensor compares below any non-null one.
        /// </summary>
        private class SelectedSensorComparer : IComparer<TrignoRfSensorModel>
        {
            public int Compare(TrignoRfSensorModel? x, TrignoRfSensorModel? y)
            {
                if (x is null && y is not null) return -1;
                else if (x is not null && y is null) return 1;
                else if (x is null && y is null) return 0;
                return -1 * x!.Bandwidth.CompareTo(y!.Bandwidth);
            }
        }

        public event EventHandler<RequestHighlightEventArgs>? RequestHighlight;

        private readonly OrderedCollection<TrignoRfSensorModel> _selectedSensors = new(new SelectedSensorComparer());
        private int _selectedBandwidth;

        public SelectedSensorsModel(int maxBandwidth)
        {
            MaxBandwidth = maxBandwidth;
            SelectedBandwidth = 0;

            ChangeSelectionStateCommand = new DelegateCommand<TrignoRfSensorModel>(OnChangeSelectionState);
            RequestHighlightCommand = new DelegateCommand<TrignoRfSensorModel>(OnRequestHighlight);
        }

        public int MaxBandwidth { get; }

        public int SelectedBandwidth
        {
            get => _selectedBandwidth;
            private set
            {
                // IsValid derives from this total, so it is announced whenever the total actually
                // changes.
                if (SetProperty(ref _selectedBandwidth, value))
                    RaisePropertyChanged(nameof(IsValid));
            }
        }

        public bool IsValid => SelectedBandwidth <= MaxBandwidth;

        public TrignoRfSensorModel[] Sensors
        {
            get
            {
                // Builds a new array on each read, so iterating the result is not affected by
                // later selection changes.
                TrignoRfSensorModel[] sensors = new TrignoRfSensorModel[_selectedSensors.Count];
                _selectedSensors.CopyTo(sensors);
                return sensors;
            }
        }

        public ICommand ChangeSelectionStateCommand { get; }
        public ICommand RequestHighlightCommand { get; }

        public void Clear()
        {
            // Empties the set and zeroes the total without resetting any sensor's IsSelected flag.
            _selectedSensors.Clear();
            SelectedBandwidth = 0;
            RaisePropertyChanged(nameof(Sensors));
        }

        public bool CanSelect(TrignoRfSensorModel sensor)
        {
            // Example: max 8 and selected 6 allow a sensor of bandwidth 2 (8 <= 8) but reject one
            // of bandwidth 3.
            return SelectedBandwidth + sensor.Bandwidth <= MaxBandwidth;
        }

        /// <summary>
        /// Passing false for updateProperty lets a caller apply several changes and raise Sensors
        /// once through UpdateSelected. The total drops only if the sensor was actually in the set.
        /// </summary>
        public bool Deselect(TrignoRfSensorModel sensor, bool updateProperty = true)
        {
            if (_selectedSensors.Remove(sensor))
            {
                SelectedBandwidth -= sensor.Bandwidth;
                if (updateProperty)
                    RaisePropertyChanged(nameof(Sensors));
                return true;
            }
            return false;
        }

        public void DeselectAll()
        {
            foreach (TrignoRfSensorModel sensor in Sensors)
                sensor.IsSelected = false;
        }

        public bool Select(TrignoRfSensorModel sensor, bool updateProperty = true)
        {
            if (CanSelect(sensor))
            {
                // The sensor is added and its bandwidth counted only after the capacity check
                // passes; Select returns false otherwise.
                _selectedSensors.Add(sensor);
                SelectedBandwidth += sensor.Bandwidth;
                if (updateProperty)
                    RaisePropertyChanged(nameof(Sensors));
                return true;
            }
            return false;
        }

        public bool Contains(TrignoRfSensorModel sensor) => _selectedSensors.Contains(sensor);

        public void SelectAll(ICollection<TrignoRfSensorModel> sensors)
        {
            foreach (TrignoRfSensorModel sensor in sensors)
                sensor.IsSelected = true;
        }

        public void UpdateSelected() => RaisePropertyChanged(nameof(Sensors));

        /// <summary>
        /// Recomputes the total from the sensors' current Bandwidth values, so the result can
        /// exceed MaxBandwidth and make IsValid false.
        /// </summary>
        public void UpdateSelectedBandwidth()
        {
            int bandwidth = 0;
            foreach (TrignoRfSensorModel sensor in Sensors) bandwidth += sensor.Bandwidth;
            SelectedBandwidth = bandwidth;
            // Raised unconditionally, because the setter announces IsValid only when the total
            // changes.
            RaisePropertyChanged(nameof(IsValid));
        }

        private void OnChangeSelectionState(TrignoRfSensorModel sensor)
        {
            sensor.IsSelected = !sensor.IsSelected;
        }

        private void OnRequestHighlight(TrignoRfSensorModel sensor)
        {
            // Highlight requests for unselected sensors are ignored.
            if (sensor.IsSelected)
                RequestHighlight?.Invoke(this, new RequestHighlightEventArgs(sensor));
        }
    }

    internal class RequestHighlightEventArgs : EventArgs
    {
        public RequestHighlightEventArgs(TrignoRfSensorModel sensor)
        {
            Sensor = sensor;
        }

        public TrignoRfSensorModel Sensor { get; }
    }
}
