/*
 * Chooses how the trial overview looks for the current selection. A null item means no trial is
 * selected and gets its own template, while single and multiple selections are told apart by view
 * model type. Any other type throws NotImplementedException naming that type.
 */
using System.Windows;
using System.Windows.Controls;
using Plot_and_Store.ViewModel.TrialSelection.Overview;

namespace Plot_and_Store.View.TemplateSelectors
{
    internal class TrialOverviewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NoneSelectedTemplate { get; set; }
        public DataTemplate SingleSelectedTemplate { get; set; }
        public DataTemplate MultiSelectedTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Null is a valid state here, unlike in the other selectors, because an empty
            // selection still needs a visible template.
            return item switch
            {
                null => NoneSelectedTemplate,
                SingleSelectedTrialViewModel _ => SingleSelectedTemplate,
                MultiSelectedTrialViewModel _ => MultiSelectedTemplate,
                _ => throw new System.NotImplementedException($"Could not find template for {item.GetType()}")
            };
        }
    }
}
