/*
 * Picks a row template for a ConfigurationOptionRowViewModel by its IsCollapsible flag. The
 * template is looked up by resource key from the container, so the key must be reachable in that
 * element's resource scope.
 */
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.ViewModel.TrignoRf.Configuration;
using TrignoControlUtility_API.ViewModel;

namespace TrignoControlUtility_API.View.TrignoRf.TemplateSelectors
{
    /// <summary>
    /// Contains logic for selecting the DataTemplate to use for a <see cref="ConfigurationOptionRowViewModel"/>
    /// </summary>
    internal class ConfigurationOptionRowTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is FrameworkElement window)
            {
                if (item is ConfigurationOptionRowViewModel config)
                {
                    if (config.IsCollapsible)
                    {
                        // FindResource throws, rather than returning null, when the key cannot be
                        // found from this element.
                        return window.FindResource("collapsibleConfigurationRowTemplate") as DataTemplate;
                    }
                    else
                    {
                        return window.FindResource("configurationRowTemplate") as DataTemplate;
                    }
                }
            }
            // Reached for containers that are not FrameworkElements or for other item types,
            // leaving WPF to its default presentation.
            return null;
        }
    }
}
