/*
 * Returns the stream settings template or the plot configuration template for the bound trial
 * settings tab, checking the types in that order. A null item returns no template. Any other type
 * is passed to the base DataTemplateSelector, which returns null.
 */
using System.Windows;
using System.Windows.Controls;
using Plot_and_Store.ViewModel.MainViewTab.TrialSettings;
using Plot_and_Store.ViewModel.MainViewTab.TrialSettings.PlotConfiguration;

namespace Plot_and_Store.View.TemplateSelectors
{
    public class TrialSettingsTabTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StreamSettingsTemplate { get; set; }
        public DataTemplate PlotConfigurationTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is null) return null;


            if (item is StreamSettingsTabViewModel) return StreamSettingsTemplate;
            if (item is PlotConfigurationTabViewModel) return PlotConfigurationTemplate;

            return base.SelectTemplate(item, container);
        }
    }
}
