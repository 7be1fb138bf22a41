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

        new List<SolmeLix.Components.TrignoLink.SensorTrignoLink> Components { get; }

        void ChangeComponentName(Guid componentId, string name);

        SolmeLix.Utils.TrignoConfiguration.LINK_TRANSMISSION_MODE GetLinkMode(int deviceIndex);

        bool SetLinkMode(int deviceIndex, SolmeLix.Utils.TrignoConfiguration.LINK_TRANSMISSION_MODE mode);

        SolmeLix.Utils.TrignoConfiguration.ANT_DEVICE_TYPE[] GetANTDevices(int deviceIndex);

        SolmeLix.Utils.TrignoConfiguration.BT_DEVICE_TYPE[] GetBTDevices(int deviceIndex);

        bool SetANTDevices(int deviceIndex, SolmeLix.Utils.TrignoConfiguration.ANT_DEVICE_TYPE[] devices);

        bool SetBTDevices(int deviceIndex, SolmeLix.Utils.TrignoConfiguration.BT_DEVICE_TYPE[] devices);

        bool[] GetBLEchannelMap(int deviceIndex);

        bool SetBLEchannelMap(int deviceIndex, bool[] bitMask);

        bool RemoveLinkComponent(SolmeLix.Components.TrignoLink.SensorTrignoLink component);
    }

    public interface ITransformManager
    {
        List<TransformSet> TransformList { get; }

        List<Guid> GetParentSensorGuids(Guid transformId);
    }
}
