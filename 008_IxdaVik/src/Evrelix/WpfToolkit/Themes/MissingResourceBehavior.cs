namespace Evrelix.WpfToolkit.Themes
{
    /// <summary>
    /// The different user actions when a developer doesn't
    /// define the necessary colors in a theme.
    /// </summary>
    public enum MissingResourceBehavior
    {
        /// <summary>
        /// Don't alert the user.
        /// </summary>
        Ignore = 0,

        /// <summary>
        /// Show a warning message box.
        /// </summary>
        Warn = 1,

        /// <summary>
        /// Throw a runtime exception.
        /// </summary>
        Crash = 2,
    }
}
