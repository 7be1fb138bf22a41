/*
 * Holds the app's current state and selected-sensor set, and tracks which registered bridge
 * service types are still scanning. Setting State to SCANNING flags every registered type as
 * scanning. Each type then reports completion through HandleScanningComplete, and when no flags
 * remain the state returns to IDLE.
 */
using IxdaVik.BaseClasses;
using TrignoControlUtility_API.Service;
using TrignoControlUtility_API.Utility.Enums;

namespace TrignoControlUtility_API.Model
{
    /// <summary>
    /// Main app data model
    /// </summary>
    internal class ApplicationStateModel : PropertyChangedBase, IApplicationStateModel
    {
        private readonly object _stateLock;
        private ApplicationState _state;
        /// <summary>
        /// Per-type flag; true means that type has not yet reported completion of the current scan.
        /// </summary>
        private readonly Dictionary<Type, bool> _isScanning = [];

        public ApplicationStateModel(int maxBandwidth)
        {
            _stateLock = new object();
            SelectedSensors = new SelectedSensorsModel(maxBandwidth);
            State = ApplicationState.IDLE;
        }

        public SelectedSensorsModel SelectedSensors { get; }

        public ApplicationState State
        {
            get { lock (_stateLock) { return _state; } }
            set
            {
                bool changed = false;
                lock (_stateLock)
                {
                    if (SetPropertyQuiet(ref _state, value))
                    {
                        changed = true;
                        // Flags reset only on an actual change into SCANNING, so setting SCANNING
                        // again mid-scan keeps completions already reported.
                        if (_state == ApplicationState.SCANNING)
                        {
                            foreach (Type key in _isScanning.Keys.ToArray())
                                _isScanning[key] = true;
                        }
                    }
                }
                // The notification is raised after the lock is released, so handlers run without
                // holding it.
                if (changed)
                    RaisePropertyChanged(nameof(State));
            }
        }

        /// <summary>
        /// Dictionary.Add throws if the same type is registered twice.
        /// </summary>
        public void RegisterDataSourceType<T>() where T : IBridgeService => _isScanning.Add(typeof(T), false);

        public void HandleScanningComplete<T>() where T : IBridgeService
        {
            bool toIdle;
            lock (_stateLock)
            {
                _isScanning[typeof(T)] = false;
                // SetPropertyQuiet runs only once every flag is false. Example: with types A and
                // B, A completing leaves SCANNING; B completing then switches to IDLE.
                toIdle = _isScanning.Values.All(s => !s) && SetPropertyQuiet(ref _state, ApplicationState.IDLE);
            }
            if (toIdle)
                RaisePropertyChanged(nameof(State));
        }
    }
}
