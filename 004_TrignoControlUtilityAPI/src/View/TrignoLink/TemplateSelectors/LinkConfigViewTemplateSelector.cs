/*
 * Maps each Link sensor configuration view model to its own template: Moticon, VO2 or BLEMoxy. Any
 * other item gets null.
 */
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.ViewModel.TrignoLink.Configuration;

namespace TrignoControlUtility_API.View.TrignoLink.TemplateSelectors
{
    internal class LinkConfigViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MoticonTemplate { get; set; }
        public DataTemplate VO2Template { get; set; }
        public DataTemplate BLEMoxyTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Each arm matches the runtime type, so a subclass of one of these view models also
            // gets that view model's template.
            return item switch
            {
                MoticonConfigurationViewModel => MoticonTemplate,
                VO2ConfigurationViewModel => VO2Template,
                BLEMoxyConfigurationViewModel => BLEMoxyTemplate,
                _ => null,
            };
        }
    }
}
