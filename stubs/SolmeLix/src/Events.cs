// Stand-in for the device SDK (namespace SolmeLix.Events): event argument types of a pipeline.
using SolmeLix.Components;
using SolmeLix.Transforms;

namespace SolmeLix.Events
{
    public class ComponentDataReadyEventArgs : EventArgs
    {
        public FrameData[] Data { get; set; }
    }

    public class CollectionCompleteEvent : EventArgs
    {
        public bool CollectionSuccessful { get; set; }
    }

    public class CollectionStartedEvent : EventArgs
    {
    }

    public class ComponentScanCompletedEventArgs : EventArgs
    {
        public List<Component> Components { get; set; } = new List<Component>();

        /// <summary>
        /// Sensors whose firmware is too old, by sensor id.
        /// </summary>
        public Dictionary<int, string> OutOfDateSensors { get; set; } = new Dictionary<int, string>();

        public bool RepairSensors { get; set; }

        public bool IsRecovering { get; set; }
    }

    public interface ICustomDataReadySource
    {
        event EventHandler<ComponentDataReadyEventArgs> CollectionDataReady;
    }
}
