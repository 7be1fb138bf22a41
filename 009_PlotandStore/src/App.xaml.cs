/*
 * Starts the WPF application. The constructor sets up logging, builds the bridge layer and
 * registers the DevExpress and SciChart themes. The Startup handler then runs the asynchronous
 * build of the database and main window. Logging must be initialized first, because Logger.Factory
 * is handed to the builder and to every error path. Failures during the asynchronous build go to
 * HandleInitializationError, which logs them, shows a modal error dialog and shuts down.
 * DevExpress pager and grid-menu captions are replaced with the program's own resource strings
 * through a localizer event hooked at the very start of the constructor.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using SolmeLix.Bridge;
using IxdaVik.Extensions;
using IxdaVik.MVVM.Overlay;
using Evrelix.WpfToolkit.Themes;
using DevExpress.Xpf.Core;
using Plot_and_Store.Utility;
using Plot_and_Store.Utility.Logging;
using Plot_and_Store.View;
using Plot_and_Store.ViewModel;
using SciChart.Charting;
using Evrelix.FileManager;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using NLog.Extensions.Logging;

namespace Plot_and_Store
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, IApplication
    {
        /// <summary>
        /// Created once in the constructor and used again at startup, so bridge initialization and
        /// the asynchronous build share one data directory and one overlay view model.
        /// </summary>
        private readonly TrignoDiscoverBuilder _discoverBuilder;
        private Theme lightTheme;
        private Theme darkTheme;
        
        /// <summary>
        /// The three paths chain in declaration order: the Example Vendor folder under AppData,
        /// Trigno Discover below it, then Logs below that. Static initializers run in textual
        /// order, so moving one above the field it combines from would pass null to Path.Combine,
        /// which throws.
        /// </summary>
        private static readonly string _evrelixAppDataDirectory
            = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Example Vendor");

        private static readonly string _discoverAppDataDirectory
            = Path.Combine(_evrelixAppDataDirectory, "Trigno Discover");

        private static readonly string _logDirectoryPath 
            = Path.Combine(_discoverAppDataDirectory, "Logs");

        public App()
        {
            // Hooked first so the replacements in XtraLocalizer_QueryLocalizedString apply to
            // every DevExpress string requested afterwards.
            DevExpress.Utils.Localization.XtraLocalizer.QueryLocalizedString += XtraLocalizer_QueryLocalizedString;

            Logger.Initialize(b =>
            {
                // One file per run, named from the version string plus the local start time in the
                // sortable yyyyMMddTHHmmss form, so two runs share a log only if started in the
                // same second.
                var logFileName = $"Trigno Discover({ApplicationConstants.AppVersionString})_{DateTime.Now:yyyyMMddTHHmmss}.txt";
                NLogConfigurationBuilder.Configure(Path.Combine(_logDirectoryPath, logFileName));
                
                b
                    .SetMinimumLevel(LogLevel.Trace)
                    // NLog 6 drops the logger-factory filter by default; it is kept so the filter
                    // below applies to the NLog provider.
                    .AddNLog(new NLogProviderOptions { RemoveLoggerFactoryFilter = false })
                    .AddFilter((category, level) =>
                    {
                        // Drops only Entity Framework Core messages below Information. For
                        // example, a Debug message from
                        // Microsoft.EntityFrameworkCore.Database.Command is filtered out, while
                        // the same category at Warning, or any other category at Trace, passes.
                        var noisyCategory = category.StartsWith("Microsoft.EntityFrameworkCore");
                        var lowLevel = level < LogLevel.Information;
                        return !(noisyCategory && lowLevel);
                    });
            });
            
            // Needs Logger.Factory, so it must follow Logger.Initialize; InitializeMasterBridge
            // also sets the thread culture here, before any window exists.
            _discoverBuilder = new TrignoDiscoverBuilder(_evrelixAppDataDirectory, _logDirectoryPath);
            _discoverBuilder.InitializeMasterBridge(Logger.Factory);

            var defaultTheme = Theme.Default;

            var lightPalette = new DevExpressLight.lightThemePalette();
            // Each palette is layered on the default theme and registered so it can be selected by
            // name; the dark one becomes the application theme below.
            lightTheme = Theme.CreateTheme(lightPalette, defaultTheme);
            Theme.RegisterTheme(lightTheme);

            var darkPalette = new DevExpressDark.darkThemePalette();
            darkTheme = Theme.CreateTheme(darkPalette, defaultTheme);
            Theme.RegisterTheme(darkTheme);

            ApplicationThemeHelper.ApplicationThemeName = darkTheme.Name;

            // Registered by name together with the assembly that holds them, so these tree view
            // themes can be resolved by that name.
            Theme.RegisterTheme(new Theme("TreeViewControlTheme") { AssemblyName = "DevExpress.Xpf.Themes.TreeViewControlTheme.v23.2" });
            Theme.RegisterTheme(new Theme("TreeViewControlThemeLight") { AssemblyName = "DevExpress.Xpf.Themes.TreeViewControlThemeLight.v23.2" });

            var themeManager = new Evrelix.WpfToolkit.Themes.ThemeManager();

            var darkModePlotTheme = new CustomScichartDark();
            var lightModePlotTheme = new CustomScichartLight();
            // The keys given here are the names by which charts select these custom SciChart
            // themes.
            SciChart.Charting.ThemeManager.AddTheme("CustomScichartDark", darkModePlotTheme);
            SciChart.Charting.ThemeManager.AddTheme("CustomScichartLight", lightModePlotTheme);
        }

        /// <summary>
        /// Override of some presets of the grid columns menu (sorting ascending etc) - English culture-specific
        /// The localization keys are listed here: https://docs.devexpress.com/WPF/17509/common-features/localization/wpf-editors-default-localization
        /// </summary>
        private static void XtraLocalizer_QueryLocalizedString(object? sender, DevExpress.Utils.Localization.XtraLocalizer.QueryLocalizedStringEventArgs e)
        {
            // Each known resource ID is checked on its own; IDs not listed leave e.Value
            // untouched, so DevExpress keeps its default text for them.
            if (e.ResourceStringID == "EditorStringId.Page")
            {
                e.Value = Plot_and_Store.Properties.Resources.Page;
            }
            if (e.ResourceStringID == "EditorStringId.Of")
            {
                e.Value = Plot_and_Store.Properties.Resources._0;
            }
            if (e.ResourceStringID == "EditorStringId.FirstPage")
            {
                e.Value = Plot_and_Store.Properties.Resources.FirstPage;
            }
            if (e.ResourceStringID == "EditorStringId.PrevPage")
            {
                e.Value = Plot_and_Store.Properties.Resources.PreviousPage;
            }
            if (e.ResourceStringID == "EditorStringId.NextPage")
            {
                e.Value = Plot_and_Store.Properties.Resources.NextPage;
            }
            if (e.ResourceStringID == "EditorStringId.LastPage")
            {
                e.Value = Plot_and_Store.Properties.Resources.LastPage;
            }
            if (e.ResourceStringID == "EditorStringId.RefreshPage")
            {
                e.Value = Plot_and_Store.Properties.Resources.RefreshGrid;
            }
            if(e.ResourceStringID == "EditorStringId.WaitIndicatorText")
            {
                e.Value = Plot_and_Store.Properties.Resources.LoadingGrid;
            }
            if (e.ResourceStringID == "GridControlStringId.MenuColumnSortAscending")
            {
                e.Value = Plot_and_Store.Properties.Resources.SortAscending;
            }
            if (e.ResourceStringID == "GridControlStringId.MenuColumnSortDescending")
            {
                e.Value = Plot_and_Store.Properties.Resources.SortDescending;
            }
            if (e.ResourceStringID == "GridControlStringId.MenuColumnClearSorting")
            {
                e.Value = Plot_and_Store.Properties.Resources.ClearSorting;
            }
        }

        void IApplication.Shutdown()
        {
            // Dispatcher.Invoke runs Shutdown on the application's UI thread and waits for it, so
            // this can be called from threads other than the UI thread.
            Dispatcher.Invoke(base.Shutdown);
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The build is started but not awaited, so the Startup handler returns at once;
            // HandleInitializationError is given as the callback for exceptions from the build.
            _discoverBuilder.BuildAsync(Logger.Factory, this).ExecuteSafeAsync(HandleInitializationError);
            // Reads the theme name from the application resource "Theme"; this runs while the
            // build is still in progress.
            Evrelix.WpfToolkit.Themes.ThemeManager.Instance.ThemeName = (string)Application.Current.Resources["Theme"];
        }

        private void HandleInitializationError(Exception ex)
        {
            // Logged as critical before anything is shown, so the failure is recorded even if the
            // dialog itself fails.
            Logger.Factory.CreateLogger<App>().LogCritical(ex, "Could not initialize Trigno Discover");
            var errorDialog = new GenericErrorDialog
            {
                DataContext = new GenericErrorDialogViewModel("Trigno Discover", Plot_and_Store.Properties.Resources.CouldNotOpenTrignoDiscover, Plot_and_Store.Properties.Resources.WeEncounteredAnErrorWhileOpeningTrignoDiscoverPleaseContactEvrelixSupportForAssistance)
            };
            // The dialog is modal, so Shutdown runs only after the user closes it.
            errorDialog.ShowDialog();
            Shutdown();
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Only logs the exception; it does not change e.Handled.
            Logger.Factory.CreateLogger<App>().LogCritical(e.Exception, "Encountered unhandled exception");
        }
    }
}
