/*
 * Event payload that reports a change in a link's sensor collection as two separate sequences, one
 * of added sensors and one of removed sensors, set once in the constructor.
 */
using TrignoControlUtility_API.Bridge.TrignoLink.Sensors;

namespace TrignoControlUtility_API.Bridge.TrignoLink.EventArguments
{
    public class LinkSensorCollectionChangedEventArgs : EventArgs
    {
        public LinkSensorCollectionChangedEventArgs(
            IEnumerable<ILinkSensorBridge> addedSensors,
            IEnumerable<ILinkSensorBridge> removedSensors)
        {
            AddedSensors = addedSensors;
            RemovedSensors = removedSensors;
        }

        public IEnumerable<ILinkSensorBridge> AddedSensors { get; }
        public IEnumerable<ILinkSensorBridge> RemovedSensors { get; }
    }
}
