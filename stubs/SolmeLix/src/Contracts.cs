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
        bool ChangeChannelName(int sensorId, string channelInternalName, string name);

        void UpdateMemoryComponentInfo(int sensorId);

        void UpdateSystemStateLocalStorage();

        Task<bool> SelectComponentAsync(Component component);

        Task<bool> DeselectComponentAsync(Component component);

        List<Component> Components { get; }

        List<DataSourceError> GetDataSourceErrorStrings();
    }

    public interface ITrignoRfManager : IManager
    {
        event EventHandler<ComponentScanCompletedEventArgs> ComponentScanComplete;

        new List<SolmeLix.Components.TrignoRf.SensorTrignoRf> Components { get; }

        int SupportedNumberOfSlots();

        Task<bool> AddTrignoComponent(CancellationToken cancellationToken, int sensorNumber);

        bool RemoveTrignoComponent(Component component);

        void ChangeComponentName(Guid componentId, string name);

        bool GetFrequencySet(int baseIndex, out SolmeLix.Utils.TrignoConfiguration.FREQUENCY_SETS frequencySet);

        void SetDacChannelConfigurationControl();

        bool TurnOffAllSensors(int baseIndex);

        bool SensorIdentification(int sensorId);

        bool SetWiredAnalogInputConfiguration(int baseIndex, SolmeLix.Utils.TrignoCentro.WiredAnalogInputSettings settings);

        void StopSensorIdentification();

        event EventHandler CentroFirmwareUpdateDeviceUpdated;

        event EventHandler<int> CentroFirmwareUpdateDeviceCount;

        Task<int> CentroFirmwareUpdate(int transactionId, SolmeLix.DataSources.FirmwareVersions.CentroFirmwareVersions.CentroFirmwareVersionSet firmwareVersionSet, CancellationToken cancellationToken);

        Task<bool> LiteFirmwareUpdate(int baseIndex, SolmeLix.DataSources.FirmwareVersions.LiteFirmwareVersions.LiteFirmwareVersion firmwareVersion, bool useDongle);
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

        bool ZeroSensors();

        int LinkCount();

        Task<bool> LinkFirmwareUpdate(int transactionId, SolmeLix.DataSources.FirmwareVersions.LinkFirmwareVersions.LinkFirmwareVersion firmwareVersion);
    }

    public interface ITransformManager
    {
        List<Transform> TransformList { get; }

        List<Guid> GetParentSensorGuids(Guid transformId);
    }
}
