namespace TrignoControlUtility_API.Bridge.TrignoRf.EventArguments
{
    /// <summary>
    /// Result of an RF sensor scan.
    /// </summary>
    public class SensorScanCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// With no arguments, all sensors must be re-paired and the lists are empty, never null.
        /// </summary>
        public SensorScanCompletedEventArgs()
        {
            MustRepairAllSensors = true;
            AddedSensors = new List<IRfSensorBridge>();
            RemovedSensors = new List<IRfSensorBridge>();
        }

        /// <summary>
        /// This form leaves the re-pair flag false.
        /// </summary>
        public SensorScanCompletedEventArgs(
            List<IRfSensorBridge> addedSensors,
            List<IRfSensorBridge> removedSensors)
        {
            AddedSensors = addedSensors;
            RemovedSensors = removedSensors;
        }

        //
        // Summary:
        //     Gets a listing of the added sensors.
        public List<IRfSensorBridge> AddedSensors { get; }

        //
        // Summary:
        //     Gets a listing of the removed sensors.
        public List<IRfSensorBridge> RemovedSensors { get; }

        //
        // Summary:
        //     Gets a bool indicating is sensors should be repaired.
        public bool MustRepairAllSensors { get; }
    }
}
