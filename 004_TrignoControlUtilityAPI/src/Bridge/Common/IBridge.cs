/*
 * Contract for a connection that can scan for sensors and list their bridges.
 */
namespace TrignoControlUtility_API.Bridge.Common
{
    public interface IBridge
    {
        IEnumerable<ISensorBridge> BridgeSensors { get; }

        Task<bool> ScanAsync();
    }
}
