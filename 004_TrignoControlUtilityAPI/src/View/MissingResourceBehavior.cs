namespace TrignoControlUtility_API.View
{
    /// <summary>
    /// Represents possible behavior that can be done if a missing resource is being referenced
    /// </summary>
    public enum MissingResourceBehavior
    {
        /// <summary>
        /// Disregards the missing resource
        /// </summary>
        Ignore = 0,

        /// <summary>
        /// Provided the Logger instance, the missing resource will be logged as a warning.
        /// </summary>
        Warn = 1,

        /// <summary>
        /// The missing resource will break the application by either, logging the missing resource as 
        /// an error (if logger has been provided and ShowMessageBoxOnCrash is false) 
        /// or opening a message box and crash the application. 
        /// </summary>
        Crash = 2
    }
}
