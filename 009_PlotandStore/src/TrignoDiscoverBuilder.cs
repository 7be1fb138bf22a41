/*
 * Prepares the shared services before any window opens, then decides which window the user sees
 * first. InitializeMasterBridge runs synchronously in the App constructor: it hides the modes of
 * one sensor type, sets parameters, builds the MasterBridge with the overlay view model and may
 * switch the thread culture. BuildAsync runs later at startup. It creates the hidden data
 * directory and database and builds the main window on the UI thread. That window is shown
 * directly when the licence is validated, and through a login window otherwise. The same overlay
 * view model instance goes to both MasterBridge and the main window factory.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using SolmeLix.Bridge;
using EldaDex.Settings;
using EldaDex.Settings.Enums;
using IxdaVik.Extensions;
using IxdaVik.MVVM.Overlay;
using Evrelix.FileManager;
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.RepoManagement;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Utility;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.Utility.Logging;
using Plot_and_Store.View;
using Plot_and_Store.View.TemplateSelectors;
using Plot_and_Store.ViewModel.Licensing;
using Evrelix.FileManager.FileManagement.Enums;
using Evrelix.FileManager.RepoManagement.Context;

namespace Plot_and_Store
{
    public class TrignoDiscoverBuilder
    {
        private const int SENSOR_TYPE_MAIZE = 29;

        private readonly string _dataDirectory;
        private readonly string _logDirectoryPath;
        /// <summary>
        /// Single instance shared by MasterBridge.Build and MainWindowFactory, so both sides work
        /// on the same overlay.
        /// </summary>
        private OverlayViewModel _overlayViewModel = new OverlayViewModel();

        public TrignoDiscoverBuilder(
            string dataDirectoryParent, 
            string logDirectoryPath,
            string dataDirectoryName = ".exampleVendorData")
        {
            // With the default name, data goes to a .exampleVendorData folder inside the parent
            // folder passed by App.
            _dataDirectory = Path.Combine(dataDirectoryParent, dataDirectoryName);
            _logDirectoryPath = logDirectoryPath;
        }

        public void InitializeMasterBridge(ILoggerFactory loggerFactory)
        {
            HiddenSensorModes.HideModes(SENSOR_TYPE_MAIZE);

            EvrelixParameters.Instance.Initialize("<PUBLIC_KEY>", "<LICENSE_KEY>", "Trigno Discover", ApplicationConstants.AppVersionString);
            EvrelixParameters.Instance.PlotterUserControlContainer = Plot_and_Store.ViewModel.Plots.Abstract.PlotViewModelBase.PlotPanel;

            // Logging is wired into the bridge before Build so messages from the build itself go
            // through the same factory.
            MasterBridge.InitializeLogging(loggerFactory);
            MasterBridge.Build(_overlayViewModel, new OverlayTemplateManager());
            
            // Culture changes only when the saved language is explicit. Saved English is applied
            // only if the current culture maps to a supported language; otherwise the thread keeps
            // its culture. Any other saved language is always applied. Both UI culture and
            // formatting culture are set so resources and number formats agree.
            var modeLanguage = MasterBridge.Instance.SettingsManager.Settings.Language;
            if(modeLanguage != Language.SystemLanguage && (modeLanguage != Language.English || SettingsUtility.GetCorrespondingSupportedLanguage(Thread.CurrentThread.CurrentCulture) != null))
            {
                var workingLanguage = SettingsUtility.GetCultureInfo(modeLanguage);
                Thread.CurrentThread.CurrentUICulture = workingLanguage;
                Thread.CurrentThread.CurrentCulture = workingLanguage;
            }
        }

        public async Task BuildAsync(ILoggerFactory loggerFactory, IApplication application)
        {
            // Local function passed as the options callback so database contexts log through the
            // application's logger factory.
            void applyOptions(DbContextOptionsBuilder options) => options.UseLoggerFactory(loggerFactory);
            
            var (dataContextFactory, repoManager) = await InitializeDatabaseAsync(applyOptions);

            // The window is built inside Dispatcher.InvokeAsync because WPF windows must be
            // created on the UI thread. The first await waits for that dispatch, and the second
            // waits for the Task that CreateMainWindow returns.
            var mainWindow = await await Application.Current.Dispatcher.InvokeAsync(() => new MainWindowFactory(loggerFactory, application, dataContextFactory, repoManager, MasterBridge.Instance, _logDirectoryPath, _overlayViewModel).CreateMainWindow());
            if (EvrelixLicenseManager.Instance.LicenseValidated)
            {
                ShowMainWindow(mainWindow);
                return;
            }

            // Without a validated licence the login window opens instead; only its activation
            // shows the main window, and closing it while that is not shown ends the program.
            var loginWindow = new UserLoginWindow();
            // The first callback shows the main window once the licence is activated; the second
            // lets the view model close the login window.
            loginWindow.DataContext = new UserLoginWindowViewModel(() => ShowMainWindow(mainWindow), loginWindow.Close);
            // Attached before Show so that a close at any point is seen.
            loginWindow.Closed += (_, _) =>
            {
                if (!mainWindow.IsVisible)
                    application.Shutdown();
            };
            loginWindow.Show();
        }

        /// <summary>
        /// Shows the main window behind a validated licence, then, for a licence with an expiry
        /// date, the days it has left.
        /// </summary>
        private static void ShowMainWindow(MainWindow mainWindow)
        {
            mainWindow.Show();

            var licenseManager = EvrelixLicenseManager.Instance;
            if (!licenseManager.IsPerpetualLicense())
            {
                // TimeSpan.Days truncates toward zero: 2.9 days left gives 2, and an expiry half a
                // day past gives 0 rather than -1.
                var daysRemaining = (licenseManager.GetLicenseExpirationDate() - DateTime.Now).Days;
                // ShowDialog blocks until the warning is closed, with the main window already
                // visible behind it.
                new LicenseWarningWindow(daysRemaining, licenseManager.IsTrialLicense()).ShowDialog();
            }
        }

        private async Task<(IDynamicDbContextFactory<FileManagementContext>, RepositoryManager)> InitializeDatabaseAsync(Action<DbContextOptionsBuilder> applyOptions)
        {
            // The Hidden attribute is set only when the directory is newly created; an existing
            // directory keeps its attributes.
            if (!Directory.Exists(_dataDirectory))
            {
                Directory.CreateDirectory(_dataDirectory)
                    .Attributes |= FileAttributes.Hidden;
            }

            // applyOptions is given for both option delegates of the builder, so the contexts it
            // configures use the same logger factory. The result is the context factory and
            // repository manager that BuildAsync hands to the main window factory.
            return await new WelviTixBuilder(new ApplicationVersion(ApplicationConstants.AppVersionString, ApplicationType.TrignoDiscover), applyOptions, applyOptions, _dataDirectory, "Trigno Discover")
                .BuildAsync();
        }
    }
}
