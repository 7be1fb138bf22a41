using FileUtility.File_System;
using System;
using System.Windows.Controls;

namespace SolmeLix.Bridge
{
    /// <summary>
    /// EvrelixParameters class to store project information
    /// </summary>
    public sealed class EvrelixParameters
    {
        /// <summary>
        /// Gets the instance of the application's EvrelixParameters
        /// </summary>
        public static EvrelixParameters Instance => _instance.Value;

        /// <summary>
        /// Lazy creates the single instance on first access and, by default, does so once even when
        /// threads race. Key, License and ProjectInfo stay null until Initialize runs.
        /// </summary>
        private static readonly Lazy<EvrelixParameters> _instance = new Lazy<EvrelixParameters>(() => new EvrelixParameters());

        /// <summary>
        /// Gets the application's key
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Gets the application's license
        /// </summary>
        public string License { get; private set; }

        /// <summary>
        /// Gets the user control container of the plotter
        /// </summary>
        public Grid PlotterUserControlContainer { get; set; }

        /// <summary>
        /// Gets the ProjectInformation
        /// </summary>
        public ProjectInformation ProjectInfo { get; private set; }

        /// <summary>
        /// Initializes the parameters
        /// </summary>
        /// <param name="key">The key</param>
        /// <param name="license">The license</param>
        /// <param name="applicationName">The application name</param>
        /// <param name="version">The application version</param>
        public bool Initialize(string key, string license, string applicationName, string version)
        {
            // Initialize has to run before MasterBridge.Build, because both MasterBridge
            // constructors read ProjectInfo. Calling it again overwrites all three values, and it
            // always returns true.
            Key = key;
            License = license;
            ProjectInfo = new ProjectInformation(applicationName, version, true);
            return true;
        }
    }
}
