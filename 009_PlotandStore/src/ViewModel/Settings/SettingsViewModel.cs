using SolmeLix.Bridge;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.Settings.About;
using Plot_and_Store.ViewModel.Settings.Keybindings;
using Plot_and_Store.ViewModel.Settings.Languages;
using Plot_and_Store.ViewModel.Settings.Licences;
using Plot_and_Store.ViewModel.Settings.Repository;
using Plot_and_Store.ViewModel.Settings.TrignoSystems;
using Plot_and_Store.ViewModel.Settings.UserLicense;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.Settings;
// Manages the setting menu and the different tabs
public class SettingsViewModel : PropertyChangedBase, IOverlayContent
{
    private readonly DelegateCommand _closeSettingsCommand;
    private readonly SettingsDependencyFactory _dependencyFactory;
    private readonly MasterBridge _bridge;

    // The type order defines where the tabs will go in the menu. The higher are closest to the top
    private readonly Type[] _tabOrderPriority = [
        typeof(TrignoSystemTabViewModel),
        typeof(RepoTabViewModel),
        typeof(UserLicenseTabViewModel),
        typeof(LicenseInformationTabViewModel),
        typeof(AboutTabViewModel),
        typeof(KeyBindingTabViewModel),
        typeof(LanguageTabViewModel)
    ];


    public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

    public ObservableCollection<ISettingsTab> Tabs { get; } = [];

    public SettingsViewModel(SettingsDependencyFactory dependencyFactory, MasterBridge bridge)
    {
        _dependencyFactory = dependencyFactory;
        _bridge = bridge;
        _closeSettingsCommand = new(OnCloseSettings);
    }

    // This forces the tabs to always be inserted in a particular order that reflects the display order
    internal (LicenseInformationTabViewModel, RepoTabViewModel, UserLicenseTabViewModel, AboutTabViewModel, KeyBindingTabViewModel, LanguageTabViewModel) InsertTabs()
    {
        var licenseTab = new LicenseInformationTabViewModel("Trigno Discover");
        licenseTab.Licences.Add(new("Stateless", Resources.StatelessLicenseText));
        licenseTab.Licences.Add(new("Math.NET", Resources.MathNETLicenseText));
        licenseTab.Licences.Add(new("Plugin.BLE", Resources.PluginBLELicenseText));
        licenseTab.Licences.Add(new("CoreCompat", Resources.CoreCompatLicenseText));
        licenseTab.Licences.Add(new("Bootstrap Icons", Resources.BootstrapIconsLicenseText));
        licenseTab.Licences.Add(new("PDFsharp", Resources.PDFsharpLicenseText));
        licenseTab.Licences.Add(new("XamlAnimatedGif", Resources.XamlAnimatedGifText));

        var repoTab = _dependencyFactory.GetRepoTab(this);

        // Force a new instance incase exception happens
        var userLicenseTab = new UserLicenseTabViewModel();

        var aboutTab = _dependencyFactory.GetAboutTab(this);

        var keyBindingTab = _dependencyFactory.GetKeyBindingTab(this);

        var languageTab = _dependencyFactory.GetLanguageTab(this);

        // The call order does not matter, because InsertTabInOrder places each tab by its
        // priority.
        InsertTabInOrder(licenseTab);
        InsertTabInOrder(repoTab);
        InsertTabInOrder(userLicenseTab);
        InsertTabInOrder(aboutTab);
        InsertTabInOrder(keyBindingTab);
        InsertTabInOrder(languageTab);

        return (licenseTab, repoTab, userLicenseTab, aboutTab, keyBindingTab, languageTab);
    }

    public ICommand CloseSettingsCommand => _closeSettingsCommand;

    // Load is called whenever the settings menu is opened
    public void Load()
    {
        // The current tab is reloaded each time the menu opens, because the SelectedTab setter
        // only loads a tab when the selection changes.
        SelectedTab?.Load();

        var isTrignoTabAdded = Tabs.Any(a => a is TrignoSystemTabViewModel);

        // Trigno Tabs should only be inserted once the api has been initialized
        if (_bridge.APIInitalized && !isTrignoTabAdded)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                InsertTabInOrder(_dependencyFactory.GetTrignoSystemTabViewModel(_bridge.ApiPipelineBridge, this));
            });
        }
    }

    // Inserts tabs in order to comply with type priority
    public void InsertTabInOrder(ISettingsTab tab)
    {
        var type = GetPriority(tab.GetType());

        // Don't insert elements outside of the priority list
        if (type == -1)
            return;

        var i = 0;

        // This is a linear scan to the first tab with an equal or higher priority. For example, if
        // About (4) is inserted into [Repo 1, Language 6], it lands at index 1.
        for (; Tabs.Count > i && GetPriority(Tabs[i].GetType()) < type; i++) ;

        Tabs.Insert(i, tab);
        // A weak subscription keeps the tab from holding this view model alive through its
        // CloseRequested event.
        WeakEventManager<ISettingsTab, OverlayCloseRequestedEventArgs>.AddHandler(tab, nameof(ISettingsTab.CloseRequested), OnTabCloseRequested);
    }

    // Unload the current tab and load the new one
    public ISettingsTab? SelectedTab
    {
        // Until a tab is chosen, the first tab is used, and it is cached only once Tabs is not
        // empty.
        get => _selectedTab ??= Tabs.FirstOrDefault();
        set
        {
            var lastTab = _selectedTab;
            // Unload and Load only run when the value really changes, so selecting the same tab
            // again does nothing.
            if (SetProperty(ref _selectedTab, value))
            {
                lastTab?.Unload();
                _selectedTab?.Load();
            }
        }
    }

    private int GetPriority(Type type)
    {
        return Array.IndexOf(_tabOrderPriority, type);
    }

    // Close settings overlay
    private void OnCloseSettings(object obj)
    {
        CloseRequested?.Invoke(this, new());
    }

    // Propogate tab close event without referencing the base class
    private void OnTabCloseRequested(object? sender, OverlayCloseRequestedEventArgs e)
    {
        CloseRequested?.Invoke(this, e);
    }


    private ISettingsTab? _selectedTab;
}
