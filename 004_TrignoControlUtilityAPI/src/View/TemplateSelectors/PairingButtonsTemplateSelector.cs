/*
 * Picks the button row for a pairing dialog. Only a RePairAllViewModel whose IsCancelButtonVisible
 * is false gets the OK-only template, and every other item, null included, gets OK and Cancel.
 */
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.ViewModel.TrignoRf.Pairing;

namespace TrignoControlUtility_API.View.TemplateSelectors
{
    internal class PairingButtonsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OkCancelButtonTemplate { get; set; }
        public DataTemplate OkButtonTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
           // The flag is read only when WPF runs the selector, so a later change to
           // IsCancelButtonVisible does not by itself swap the template.
           return item is RePairAllViewModel rePairAll && !rePairAll.IsCancelButtonVisible
                ? OkButtonTemplate
                : OkCancelButtonTemplate;
        }
    }
}
