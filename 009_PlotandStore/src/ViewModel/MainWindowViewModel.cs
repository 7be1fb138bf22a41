/*
 * Drives the main window. It shows the tab container as content and mirrors data source errors and
 * firmware update state into bindable flags. It also runs a file system migration once the window
 * has loaded and guards shutdown. Event handlers that change bound state do so through the
 * application dispatcher. Failures during a content change, migration or closing are logged and
 * surfaced, and a close failure or a content failure leads to shutdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SolmeLix.EvrelixDevices;
using SolmeLix.Utils;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using IxdaVik.MVVM;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel.FileSystemMigration;
using Plot_and_Store.ViewModel.MainViewTab;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Overlay.FirmwareUpdate;
using Plot_and_Store.ViewModel.Plots.Abstract;
using Plot_and_Store.ViewModel.Settings;
using Evrelix.WpfToolkit.MVVM;

namespace Plot_and_Store.ViewModel;

public class MainWindowViewModel : ContainerViewModel, ICustomWindowViewModel
{
    private readonly ILogger<MainWindowViewModel> _logger;
    private readonly IApplication                 _application;
    private readonly AutoFileSystemMigrationViewModel _autoFileSystemMigration;
    private readonly SettingsViewModel _settingsViewModel;

    private bool _isThemeToggleEnabled;
    private bool _dataSourceErrorsPresent;
    private readonly DelegateCommand _openSettingsCommand;
    /// <summary>
    /// Starts true and is flipped by firmware update events; the settings command's can-execute
    /// check reads it.
    /// </summary>
    private bool _canOpenSettings = true;

    public MainWindowViewModel(
        ILogger<MainWindowViewModel> logger,
        IApplication application,
        OverlayViewModel             toastOverlayViewModel,
        OverlayViewModel             overlayViewModel,
        MainTabsViewModel            mainTabsViewModel,
        AutoFileSystemMigrationViewModel autoFileSystemMigration,
        SettingsViewModel            settingsViewModel
    ) : base(new MainViewModelFactory(mainTabsViewModel))
    {
        _logger = logger;
        _application = application;

        ToastOverlayViewModel = toastOverlayViewModel;
        OverlayViewModel      = overlayViewModel;
        _autoFileSystemMigration = autoFileSystemMigration;

        _settingsViewModel = settingsViewModel;
        _openSettingsCommand = new DelegateCommand(OnOpenSettings, CanOpenSettings);

        CloseApplicationCommand = new DelegateCommand(OnCloseApplication);

        IsThemeToggleEnabled = true;
        // Seeds the flag from errors that are already recorded, since the event only reports later
        // updates.
        _dataSourceErrorsPresent = MainTabsViewModel.DataSourceErrors.Values
                                                           .Any(errors => errors.Count > 0
                                                               );

        MainTabsViewModel.DataSourceErrorNotifyViews += DataSourceErrorUpdateView;
        FirmwareUpdateProgressBarOverlayViewModel.FirmwareUpdateInProgress +=
            OnFirmwareUpdateInProgress;

        // Starts loading content without awaiting it; any exception goes to
        // HandleCloseContentException.
        TrySetContentAsync(null).ExecuteSafeAsync(HandleCloseContentException);
    }

    public OverlayViewModel ToastOverlayViewModel { get; }
    public OverlayViewModel OverlayViewModel { get; }

    public ICommand OpenSettingsCommand =>_openSettingsCommand;
    public ICommand CloseApplicationCommand { get; }

    public bool IsThemeToggleEnabled
    {
        get => _isThemeToggleEnabled;
        set => SetProperty(ref _isThemeToggleEnabled, value);
    }

    public bool CanOpenSettings(object e)
    {
        return _canOpenSettings;
    }
    public bool DataSourceErrorsPresent
    {
        get => _dataSourceErrorsPresent;
        set => SetProperty(ref _dataSourceErrorsPresent, value);
    }

    /// <summary>
    /// The migration runs on a thread pool task so that window loading is not held up; failures go
    /// to HandleMigrationException.
    /// </summary>
    public void OnWindowLoaded()
    {
        Task.Run(async () =>
        {
            await _autoFileSystemMigration.MigrateIfNecessary();
        }).ExecuteSafeAsync(HandleMigrationException);
    }

    /// <summary>
    /// Plot views disable the theme toggle, and any other content re-enables it.
    /// </summary>
    protected override void OnContentChanged()
    {
        if (Content is PlotViewModelBase)
        {
            IsThemeToggleEnabled = false;
            return;
        }

        IsThemeToggleEnabled = true;
    }

    private void OnOpenSettings(object obj)
    {
        OverlayViewModel.Show(_settingsViewModel);
    }

    /// <summary>
    /// Shuts down only if both the main content and any shown overlay agree to close. If either
    /// check throws, the warning is logged and the application shuts down anyway.
    /// </summary>
    private void OnCloseApplication(object obj)
    {
        Task.Run(async () =>
        {
            var canClose = await Content
                               .CanCloseViewAsync();
            // The overlay is not asked when the main content already refused or when no overlay is
            // shown.
            canClose = canClose && (OverlayViewModel.Content == null ||
                                    await OverlayViewModel.Content
                                                          .CanCloseViewAsync());

            if (canClose)
                _application.Shutdown();
        }).ExecuteSafeAsync(ex =>
        {
            _logger.LogWarning(ex, "Could not safely close application");
            _application.Shutdown();
        });
    }

    private void DataSourceErrorUpdateView(object sender,
        Dictionary<SourceType, List<DataSourceError>> dataSourceErrors)
    {
        // Recomputes the flag from the whole dictionary, so {A: [], B: [e1]} gives true and
        // all-empty lists give false.
        Application.Current
                   .Dispatcher
                   .Invoke(() => DataSourceErrorsPresent = dataSourceErrors
                                                          .Values.Any(errors =>
                                                               errors.Count > 0));
    }

    private void OnFirmwareUpdateInProgress(object sender, bool firmwareUpdateInProgress)
    {
        // The field is written before the dispatcher call, so the can-execute re-query sees the
        // new value.
        _canOpenSettings = !firmwareUpdateInProgress;
        Application.Current.Dispatcher.Invoke(() =>
        {
            _openSettingsCommand?.InvokeCanExecuteChanged();
        });
    }

    private void HandleMigrationException(Exception ex)
    {
        _logger.LogWarning(ex, "Failed to migrate file system");
        OverlayViewModel.Show(new PopupMessageOverlayViewModel(
            MessageState.Error,
            Resources.MigrationError,
            Resources.CouldNotMigrateFileSystem
        ));
    }
    
    /// <summary>
    /// Unlike a migration failure, a failed content change offers application shutdown as the
    /// popup's action.
    /// </summary>
    protected override void HandleCloseContentException(Exception ex)
    {
        _logger.LogError(ex, "Could not change main content");
        OverlayViewModel.Show(new PopupMessageOverlayViewModel(
            MessageState.Error,
            Resources.ApplicationError,
            Resources.FailedToChangeWindowContent,
            _application.Shutdown
        ));
    }
    
    /// <summary>
    /// Supplies the main content to the base container; its only state is the tabs instance.
    /// </summary>
    private class MainViewModelFactory : IMainContentFactory
    {
        private readonly MainTabsViewModel _viewModel;

        public MainViewModelFactory(MainTabsViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public IContent CreateMainContentViewModel()
        {
            return _viewModel;
        }
    }
}
