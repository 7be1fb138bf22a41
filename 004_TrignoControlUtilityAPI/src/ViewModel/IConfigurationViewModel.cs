using System;

namespace TrignoControlUtility_API.ViewModel
{
    /// <summary>
    /// Interface for a common configuration ViewModel for any view
    /// that shall be used to make setting changes of the application.
    /// </summary>
    public interface IConfigurationViewModel
    {
        /// <summary>
        /// An event that will be triggered when the <see cref="IConfigurationViewModel"/> performs
        /// any applicable cleanup re: unbinding received events and/or delegates and others and closes
        /// the hosting window.
        /// </summary>
        event EventHandler? ConfigurationViewClosed;
    }
}
