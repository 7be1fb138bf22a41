namespace TrignoControlUtility_API.Service
{
    /// <summary>
    /// Marks a service that scans one source of sensors; the application state tracks a scan per
    /// such service type.
    /// </summary>
    internal interface IBridgeService
    {
    }
}
