/*
 * Switches a multi-channel big-number display between its collapsed and expanded templates
 * according to the view model's IsExpanded flag.
 */
using System.Windows;
using System.Windows.Controls;
using Plotter.ViewModel.CrossSectional.BigNumber;

namespace Plotter.View.TemplateSelectors
{
    public class MultiChannelBigNumberTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CollapsedTemplate { get; set; }
        public DataTemplate ExpandedTemplate { get; set; }
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            if (item is MultiChannelBigNumberViewModel bigNumber)
            {
                // Selection happens when content is applied; a later IsExpanded change shows only
                // if the template is selected again.
                if (bigNumber.IsExpanded)
                {
                    return ExpandedTemplate;
                }
                return CollapsedTemplate;
            }
            // Other types fall to the base selector, which returns null.
            return base.SelectTemplate(item, container);
        }
    }
}
