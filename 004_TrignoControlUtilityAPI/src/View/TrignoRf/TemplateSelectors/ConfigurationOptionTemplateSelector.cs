using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.ViewModel.TrignoRf.Configuration;

namespace TrignoControlUtility_API.View.TrignoRf.TemplateSelectors
{
    /// <summary>
    /// Contains logic for selecting the DataTemplate to use for a <see cref="ConfigurationOptionRowViewModel"/>
    /// </summary>
    internal class ConfigurationOptionTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets/Sets the blank template
        /// </summary>
        public DataTemplate BlankTemplate { get; set; }
        /// <summary>
        /// Gets/Sets the template with the combo box of configuration options
        /// </summary>
        public DataTemplate ConfigurationOptionTemplate { get; set; }
        /// <summary>
        /// Selects the template to use for the given item
        /// </summary>
        /// <param name="item">the item to display</param>
        /// <param name="container">The <see cref="DependencyObject"/> that holds the item</param>
        /// <returns>The configuration option template if the item is set, else the blank template</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item shows the blank template, so an empty slot still takes up space in the
            // layout.
            if (item != null)
            {
                return ConfigurationOptionTemplate;
            }
            else
            {
                return BlankTemplate;
            }
        }
    }
}
