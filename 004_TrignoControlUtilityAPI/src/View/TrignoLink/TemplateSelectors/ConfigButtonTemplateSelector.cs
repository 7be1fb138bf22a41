/*
 * Chooses a sensor's configuration button template by whether the bound item implements
 * IConfigurableSensor. Every other item, null included, gets UnconfigurableTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.Model.TrignoLink;

namespace TrignoControlUtility_API.View.TrignoLink.TemplateSelectors
{
    internal class ConfigButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ConfigurableTemplate { get; set; }

        public DataTemplate UnconfigurableTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The discard pattern only tests the type and does not keep the cast value, and null
            // fails the test.
            if (item is IConfigurableSensor _)
            {
                return ConfigurableTemplate;
            }
            else
            {
                return UnconfigurableTemplate;
            }
        }
    }
}
