namespace Plot_and_Store.Utility
{
    /// <summary>
    /// Allows a user to interact with the application object without having a reference to it.
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// Closes the application, clearing the home screen of open .XDF files as part of shut down.
        /// </summary>
        /// <seealso cref="System.Windows.Application.Shutdown()"/>
        void Shutdown();
    }
}
