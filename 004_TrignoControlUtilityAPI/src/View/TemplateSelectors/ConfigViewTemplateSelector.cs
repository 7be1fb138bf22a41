/*
 * Picks the configuration view's data template from the runtime type of the bound item. A Link
 * configuration view model gets LinkTemplate, a ConfigurationViewModel gets RfTemplate, and
 * anything else gets null.
 */
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.ViewModel.TrignoLink.Configuration;
using TrignoControlUtility_API.ViewModel.TrignoRf.Configuration;

namespace TrignoControlUtility_API.View.TemplateSelectors
{
    internal class ConfigViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LinkTemplate { get; set; }
        public DataTemplate RfTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Type patterns never match null, so a null item falls through to the discard arm and
            // gets no template.
            return item switch
            {
                LinkConfigurationViewModelBase => LinkTemplate,
                ConfigurationViewModel => RfTemplate,
                _ => null,
            };
        }
    }
}
