/*
 * Picks the settings template for a signal transform, RMS or normalization, from the type of its
 * view model. Any other item, including null, goes to the base DataTemplateSelector, which returns
 * null.
 */
using System.Windows;
using System.Windows.Controls;
using Plot_and_Store.ViewModel.SignalTransform.TransformSpecifications;

namespace Plot_and_Store.View.TemplateSelectors
{
    public class TransformSpecificationsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate RmsTemplate { get; set; }
        public DataTemplate NormalizationTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return item switch
            {
                RmsSpecificationsViewModel _ => RmsTemplate,
                NormalizationSpecificationsViewModel _ => NormalizationTemplate,
                _ => base.SelectTemplate(item, container)
            };
        }
    }
}
