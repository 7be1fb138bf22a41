// Stand-in for the device SDK (namespace SolmeLix.Contracts): the manager interfaces a pipeline
// exposes. Only pipelines implement them, and the stand-in makes no pipeline.
using SolmeLix.Components;
using SolmeLix.Events;
using SolmeLix.Transforms;
using SolmeLix.Utils;

namespace SolmeLix.Contracts
{
    public interface IManager
    {
        void ChangeChannelName(Guid componentId, Guid channelId, string name);

        void UpdateMemoryComponentInfo(Component component);

        void UpdateSystemStateLocalStorage();

        Task<bool> SelectComponentAsync(Component component);

        Task<bool> DeselectComponentAsync(Component component);

        List<Component> Components { get; }
    }

    public interface ITrignoRfManager : IManager
    {
        event EventHandler<ComponentScanCompletedEventArgs> ComponentScanComplete;
    }

    public interface ITrignoLinkManager : IManager
    {
        event EventHandler<ComponentScanCompletedEventArgs> ComponentScanComplete;
    }

    public interface ITransformManager
    {
        List<TransformSet> TransformList { get; }

        List<Guid> GetParentSensorGuids(Guid transformId);
    }
}
