namespace TrignoControlUtility_API.Utility.EventArguments
{
    /// <summary>
    /// Argument passed to OnApplicationStateChanged event methods.
    /// </summary>
    public class ApplicationStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Internal constructor: only this assembly raises the event, and handlers only read
        /// IsIdle.
        /// </summary>
        internal ApplicationStateChangedEventArgs(bool isIdle)
        {
            IsIdle = isIdle;
        }

        /// <summary>
        /// If the application is in the idle state;
        /// true if the active model is showing the idle state,
        /// false, if the active model is not showing the idle state
        /// </summary>
        public bool IsIdle { get; }
    }
}
