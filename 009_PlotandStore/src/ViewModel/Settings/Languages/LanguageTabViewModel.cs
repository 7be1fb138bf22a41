/*
 * Lists the four interface languages the user can pick and starts with the one already stored in
 * the application settings. Picking a different language writes it to the shared settings and
 * saves them right away. It then raises CloseRequested with an info popup asking for a restart.
 * The popup is built with the settings overlay as its next content.
 */
using SolmeLix.Bridge;
using EldaDex.Settings;
using EldaDex.Settings.Enums;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.ViewModel.Overlay;

namespace Plot_and_Store.ViewModel.Settings.Languages;

internal class LanguageTabViewModel : ISettingsTab
{
    private readonly ILogger<LanguageTabViewModel> _logger;
    private readonly IOverlayContent _settingsOverlayContent;

    private LanguageOption _selectedLanguage;

    public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

    public LanguageTabViewModel(ILogger<LanguageTabViewModel> logger, IOverlayContent settingsOverlayContent) 
    {
        _logger = logger;
        _settingsOverlayContent = settingsOverlayContent;

        // The display names stay in their own scripts, so each language reads correctly whatever
        // the current interface language is.
        Options = new(){
            new LanguageOption("English", Language.English),
            new LanguageOption("日本語", Language.Japanese),
            new LanguageOption("简体中文", Language.SimplifiedChineseNonEmpty),
            new LanguageOption("한국어", Language.KoreanNonEmpty)
        };

        // The stored language has to match one of the four options. Otherwise First finds no match
        // and the constructor throws.
        var cultureInfo = SettingsUtility.GetApplicationLanguage();
        // The backing field is set directly, so building the tab never saves settings or shows the
        // restart popup.
        _selectedLanguage = Options.First(o => o.LanguageCode == cultureInfo);
    }

    public string TabName => Resources.Language;

    public List<LanguageOption> Options { get; }

    public LanguageOption SelectedLanguage
    {
        get => _selectedLanguage;
        set
        {
            // The local selection is updated on every assignment, even when the stored setting
            // already matches.
            _selectedLanguage = value;
            var existingSetting = MasterBridge.Instance.SettingsManager.Settings.Language;
            // Settings are saved and the popup is raised only on a real change. For example,
            // choosing Japanese while English is stored saves Japanese. Choosing English again
            // does nothing.
            if (existingSetting != value.LanguageCode)
            {
                MasterBridge.Instance.SettingsManager.Settings.Language = value.LanguageCode;
                MasterBridge.Instance.SettingsManager.SaveSettings();
                var title = Resources.LanguageChanged;
                var message = Resources.PleaseRestartTheApplicationForTheLanguageChangeToTakeEffect;
                var restartMessage = new PopupMessageOverlayViewModel(MessageState.Info, title, message, _settingsOverlayContent);

                // The popup travels in the close request, so whoever handles it swaps this tab for
                // the restart notice.
                CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs(restartMessage));
            }
        }
    }

    public record LanguageOption(string DisplayName, Language LanguageCode);

    public void Load()
    {
    }

    public void Unload()
    {
    }
}
