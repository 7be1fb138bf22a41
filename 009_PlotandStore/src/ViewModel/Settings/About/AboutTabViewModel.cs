using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using IxdaVik.Commands;
using IxdaVik.MVVM;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Settings.Fields;

namespace Plot_and_Store.ViewModel.Settings.About
{
    internal class AboutTabViewModel : ISettingsTab
    {
        #region Const Fields
        private const string COPYRIGHT_SYMBOL = "\u00A9";
        #endregion
        
        #region Public Properties
        public event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;
        public string CopyrightStatement { get; } =
            string.Format(Properties.Resources._01EvrelixIncorporatedAllRightsReserved, COPYRIGHT_SYMBOL, DateTime.Now.Year);
        #endregion

        #region Private Fields
        private readonly ILogger<AboutTabViewModel> _logger;
        private readonly IOverlayContent _settingsOverlayContent;
        private readonly string _logDirectoryPath;
        #endregion

        /// <inheritdoc cref="AboutTabViewModel"/>
        public AboutTabViewModel(ILogger<AboutTabViewModel> logger, IOverlayContent settingsOverlayContent, string logDirectoryPath)
        {
            _logger = logger;
            _settingsOverlayContent = settingsOverlayContent;
            _logDirectoryPath = logDirectoryPath;
            OpenLogFileDirectoryCommand = new DelegateCommand(OnOpenLogFileDirectory);
            
            Fields = new []
            {
                new ReadOnlyFieldViewModel(Properties.Resources.AppName, "Trigno Discover"),
                new ReadOnlyFieldViewModel(Properties.Resources.Version, ApplicationConstants.AppVersionString),
            };
        }

        #region Public Properties
        public string TabName => Properties.Resources.About;
        public IEnumerable<ReadOnlyFieldViewModel> Fields { get; }
        public ICommand OpenLogFileDirectoryCommand { get; }
        #endregion
        
        #region Public Methods
        /// <summary>
        /// Both methods are empty because the tab keeps no state to load or release.
        /// </summary>
        public void Load(){}
        public void Unload(){}
        #endregion
        
        #region Event Handlers
        private void OnOpenLogFileDirectory(object obj)
        {
            try
            {
                // The path is opened through the shell with the open verb, so the system's default
                // handler for it is used; a directory separator is appended to the path first.
                Process.Start(
                    new ProcessStartInfo
                    {
                        FileName = $"{_logDirectoryPath}{Path.DirectorySeparatorChar}",
                        UseShellExecute = true,
                        Verb = "open",
                    });
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Could not open log file directory: '{logDirectoryPath}'", _logDirectoryPath);
                
                // The settings overlay content is passed to the popup along with the error text,
                // and the popup travels out through CloseRequested rather than being shown
                // directly.
                PopupMessageOverlayViewModel popup = new PopupMessageOverlayViewModel(
                    MessageState.Error,
                    Properties.Resources.CouldNotOpenLogFileDirectory,
                    string.Format(Properties.Resources.CouldNotOpen0, _logDirectoryPath),
                    _settingsOverlayContent);
                
                CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs(popup));
            }
        }
        #endregion
    }
}
