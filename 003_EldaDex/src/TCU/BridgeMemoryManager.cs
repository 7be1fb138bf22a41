/*
 * Wraps a data source manager so that a sensor's memory component info is refreshed first and the
 * system state is then saved to local storage.
 */
using SolmeLix.Contracts;

namespace EldaDex.TCU;

public class BridgeMemoryManager
{
    private readonly IManager _dsManager;

    public BridgeMemoryManager(IManager dsManager)
    {
        _dsManager = dsManager;
    }

    public IManager DataSourceManager => _dsManager;

    public void UpdateSystemStateFile(int sensorId)
    {
        _dsManager.UpdateMemoryComponentInfo(sensorId);
        _dsManager.UpdateSystemStateLocalStorage();
    }
}
