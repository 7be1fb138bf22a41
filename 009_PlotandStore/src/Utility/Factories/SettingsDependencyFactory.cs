/*
 * Builds the view models for the settings tabs: repository, about, key bindings, language and
 * Trigno systems. Each gets a typed logger from the shared ILoggerFactory. The repository manager,
 * log directory path and overlay view model given at construction go to the tabs that use them.
 * For the Trigno systems tab, the base and link view models are not built directly. Instead, two
 * generator functions are passed, and the tab calls them with its own overlay message callback, so
 * those child view models are created only when the tab invokes them.
 */
using LicenseSpring;
using Microsoft.Extensions.Logging;
using Evrelix.FileManager.RepoManagement;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.ViewModel.Plots;
using SolmeLix.Contracts;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using SolmeLix.DataSources;
using Plot_and_Store.ViewModel.Plots.TrialSettingsControls;
using Plot_and_Store.Utility.Logging;
using EldaDex.API;
using Plot_and_Store.Service;
using Plot_and_Store.ViewModel.Settings;
using Plot_and_Store.ViewModel.Settings.About;
using Plot_and_Store.Service.FirmwareUpdate;
using Plot_and_Store.ViewModel.Overlay.FirmwareUpdate;
using Plot_and_Store.ViewModel.Tags;
using Plot_and_Store.Service.Tags;
using Plot_and_Store.ViewModel.Settings.Keybindings;
using Plot_and_Store.ViewModel.Settings.Languages;
using Microsoft.EntityFrameworkCore;
using Evrelix.FileManager.Context;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.Service.TrialSelection;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.ViewModel.Settings.Repository;
using NLog;
using Plot_and_Store.ViewModel.Settings.TrignoSystems;
using Fields = Plot_and_Store.ViewModel.Settings.Fields;

namespace Plot_and_Store.Utility.Factories
{
    public class SettingsDependencyFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly RepositoryManager _repoManager;
        private readonly string _logDirectoryPath;
        private readonly OverlayViewModel _overlayViewModel;
        /// <summary>
        /// The overlay stored here is passed to every Trigno base and link view model that the
        /// generators below create, and to the Trigno systems tab itself.
        /// </summary>
        public SettingsDependencyFactory(ILoggerFactory loggerFactory, Evrelix.FileManager.RepoManagement.RepositoryManager repoManager, string logDirectoryPath, OverlayViewModel overlayViewModel )
        {
            _loggerFactory = loggerFactory;
            _repoManager = repoManager;
            _logDirectoryPath = logDirectoryPath;
            _overlayViewModel = overlayViewModel;
        }
        /// <summary>
        /// A new RepoTabDependencyFactory is built per call around the given settings view model,
        /// so each repo tab's dependencies are bound to that settings instance.
        /// </summary>
        internal RepoTabViewModel GetRepoTab(SettingsViewModel settingsViewModel)
        {
            var repoTabDependencies = new RepoTabDependencyFactory(_loggerFactory, _repoManager, settingsViewModel);

            return new RepoTabViewModel(_loggerFactory.CreateLogger<RepoTabViewModel>(), _repoManager, repoTabDependencies);
        }



        /// <summary>
        /// Only the about tab receives the log directory path held by this factory.
        /// </summary>
        internal AboutTabViewModel GetAboutTab(IOverlayContent settingsOverlayContent)
        {
            return new AboutTabViewModel(_loggerFactory.CreateLogger<AboutTabViewModel>(), settingsOverlayContent, _logDirectoryPath);
        }

        public KeyBindingTabViewModel GetKeyBindingTab(IOverlayContent settingsOverlayContent)
        {
            return new KeyBindingTabViewModel(_loggerFactory.CreateLogger<KeyBindingTabViewModel>(), settingsOverlayContent);
        }

        internal LanguageTabViewModel GetLanguageTab(IOverlayContent settingsOverlayContent)
        {
            return new LanguageTabViewModel(_loggerFactory.CreateLogger<LanguageTabViewModel>(), settingsOverlayContent);
        }

        /// <summary>
        /// Both generator lambdas capture apiBridge, so every view model they produce uses the
        /// bridge passed to this call.
        /// </summary>
        public TrignoSystemTabViewModel GetTrignoSystemTabViewModel(ApiPipelineBridge apiBridge, IOverlayContent settingsOverlayContent)
        {
            // Each invocation builds fresh frequency-set and erase-memory field view models, both
            // wired to the showNewOverlayMessage callback the tab supplies, so messages from those
            // fields surface through that callback.
            Func<Action<string, string, MessageState>, TrignoBaseViewModel> genTrignoBaseViewModel = (Action<string, string, MessageState> showNewOverlayMessage) =>
            {
                var freqSetFieldVMLogger = _loggerFactory.CreateLogger<Fields.FrequencySetFieldViewModel>();
                var eraseDeviceMemFieldVMLogger = _loggerFactory.CreateLogger<Fields.EraseDeviceMemoryFieldViewModel>();

                Fields.FrequencySetFieldViewModel frequencySetFieldViewModel = new Fields.FrequencySetFieldViewModel(freqSetFieldVMLogger, apiBridge, showNewOverlayMessage);
                Fields.EraseDeviceMemoryFieldViewModel eraseDeviceMemoryFieldViewModel = new Fields.EraseDeviceMemoryFieldViewModel(eraseDeviceMemFieldVMLogger, apiBridge, showNewOverlayMessage);
                
                var trignoBaseViewModelLogger = _loggerFactory.CreateLogger<TrignoBaseViewModel>();
                // The RF manager is read from the bridge's pipeline when the generator runs, not
                // when GetTrignoSystemTabViewModel is called. Each run also builds new firmware
                // update services inside the new TrignoBaseDependencyFactory.
                var trignoBaseDependencyFactory = new TrignoBaseDependencyFactory(_loggerFactory, apiBridge.EvrelixPipeline.TrignoRfManager);

                return new TrignoBaseViewModel(apiBridge, frequencySetFieldViewModel, eraseDeviceMemoryFieldViewModel, trignoBaseViewModelLogger, trignoBaseDependencyFactory, _overlayViewModel);
            };

            Func<Action<string, string, MessageState>, TrignoLinkViewModel> genTrignoLinkViewModel = (Action<string, string, MessageState> showNewOverlayMessage) =>
            {
                // Each invocation creates a new TrignoLinkDependencyFactory, and with it a new
                // link firmware update service.
                var trignoLinkViewModelLogger = _loggerFactory.CreateLogger<TrignoLinkViewModel>();
                var trignoLinkDependencies = new TrignoLinkDependencyFactory(_loggerFactory);
                return new TrignoLinkViewModel(apiBridge, trignoLinkViewModelLogger, trignoLinkDependencies, _overlayViewModel);
            };

            // The tab receives the generator functions, not finished view models, along with the
            // bridge and both overlays.
            return new TrignoSystemTabViewModel(apiBridge, genTrignoBaseViewModel, genTrignoLinkViewModel, settingsOverlayContent, _overlayViewModel);
        }
    }
}
