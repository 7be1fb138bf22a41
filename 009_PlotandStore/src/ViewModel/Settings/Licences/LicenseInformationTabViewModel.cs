/*
 * Holds open-source license entries for a settings tab and tracks which one is selected. When
 * nothing has been chosen, the first entry is treated as selected.
 */
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.EventArguments;
using Plot_and_Store.Properties;
using System.Collections.ObjectModel;

namespace Plot_and_Store.ViewModel.Settings.Licences;

/// <summary>
/// An immutable pair of a license name and its full text.
/// </summary>
internal class LicenseInformation
{
    public LicenseInformation(string name, string content)
    {
        Content = content;
        Name = name;
    }

    public string Content { get; }

    public string Name { get; }
}

internal class LicenseInformationTabViewModel : PropertyChangedBase, ISettingsTab
{
    private LicenseInformation? _selectedLicense;

    public LicenseInformationTabViewModel(string appName)
    {
        AppName = appName;
    }

    public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

    public ObservableCollection<LicenseInformation> Licences { get; } = new();

    public string AppName { get; }

    public LicenseInformation? SelectedLicense
    {
        // Falls back to the first license until the user picks one. It returns null only while the
        // collection is empty.
        get => _selectedLicense ?? Licences.FirstOrDefault();
        set
        {
            // SetProperty stores an explicit choice, including null, which brings back the
            // first-entry fallback.
            SetProperty(ref _selectedLicense, value);
        }
    }

    public string TabName => Resources.OpenSourceLicenses;

    public void Load()
    {
    }

    public void Unload()
    {
    }
}
