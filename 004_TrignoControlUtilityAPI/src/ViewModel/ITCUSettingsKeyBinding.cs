namespace TrignoControlUtility_API.ViewModel
{
    /// <summary>
    /// This interface defines a interface/DTO that has the key bindings for the settings
    /// and is not bound to a specific lifetime (like the CU main VM) so that it can have a longer
    /// lifetime (key to representation logic should reside with model)
    /// </summary>
    public interface ITCUSettingsKeyBinding
    {
        /// <summary>
        /// This returns the binding for the scan-sensors command. Since it is a method, each call
        /// may return a different instance.
        /// </summary>
        public ITCUActionKeyBinding ScanSensors();
    }
}
