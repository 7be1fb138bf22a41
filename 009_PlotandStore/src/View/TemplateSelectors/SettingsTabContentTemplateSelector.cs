/*
 * Picks the DataTemplate for a settings tab's content from the type of that tab's view model, with
 * one template property per tab type, each assigned in XAML. Unlike the overlay selectors, an
 * unlisted type or a null item returns null instead of throwing. A tab whose view model is not
 * matched here therefore gets no template from this selector rather than causing an error.
 */
using System.Windows;
using System.Windows.Controls;
using Plot_and_Store.ViewModel.Settings;
using Plot_and_Store.ViewModel.Settings.About;
using Plot_and_Store.ViewModel.Settings.Keybindings;
using Plot_and_Store.ViewModel.Settings.Languages;
using Plot_and_Store.ViewModel.Settings.Licences;
using Plot_and_Store.ViewModel.Settings.Repository;
using Plot_and_Store.ViewModel.Settings.TrignoSystems;
using Plot_and_Store.ViewModel.Settings.UserLicense;

namespace Plot_and_Store.View.TemplateSelectors
{
    internal class SettingsTabContentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LicenseInfoTab { get; set; }
        public DataTemplate TrignoSystemTab { get; set; }
        public DataTemplate UserLicenseTab { get; set; }
        public DataTemplate RepoTab { get; set; }
        public DataTemplate AboutTab { get; set; }
        public DataTemplate KeyBindingTab { get; set; }
        public DataTemplate LanguageTab { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Each arm tests a distinct view model type. A template property left unset in XAML
            // also yields null for its tab.
            return item switch
            {
                LicenseInformationTabViewModel _ => LicenseInfoTab,
                TrignoSystemTabViewModel _ => TrignoSystemTab,
                UserLicenseTabViewModel _ => UserLicenseTab,
                RepoTabViewModel _ => RepoTab,
                AboutTabViewModel _ => AboutTab,
                KeyBindingTabViewModel _ => KeyBindingTab,
                LanguageTabViewModel _ => LanguageTab,
                _ => null
            };
        }
    }
}
