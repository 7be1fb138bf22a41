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

        public List<Component> OutOfDateSensors { get; set; } = new List<Component>();

        public List<Component> RepairSensors { get; set; } = new List<Component>();

        public bool IsRecovering { get; set; }
    }

    public interface ICustomDataReadySource
    {
        event EventHandler<ComponentDataReadyEventArgs> CollectionDataReady;
    }
}
