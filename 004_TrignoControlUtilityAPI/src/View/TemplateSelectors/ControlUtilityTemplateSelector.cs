/*
 * Picks the top-level template for a control utility view model from its runtime type. An RF
 * utility gets RfTemplate, a Link utility gets LinkTemplate, and any other item, null included,
 * gets null.
 */
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.ViewModel;
using TrignoControlUtility_API.ViewModel.TrignoLink;
using TrignoControlUtility_API.ViewModel.TrignoRf;

namespace TrignoControlUtility_API.View.TemplateSelectors
{
    internal class ControlUtilityTemplateSelector : DataTemplateSelector
    {
        public DataTemplate RfTemplate { get; set; }
        public DataTemplate LinkTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only the exact view model types listed here are mapped, so a new kind of utility
            // shows no template until an arm is added for it.
            return item switch
            {
                TrignoRfControlUtilityViewModel => RfTemplate,
                TrignoLinkControlUtilityViewModel => LinkTemplate,
                _ => null,
            };
        }
    }
}
