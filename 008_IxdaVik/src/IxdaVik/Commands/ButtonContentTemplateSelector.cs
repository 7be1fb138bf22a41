using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxdaVik.Commands
{
    /// <summary>
    /// Template selector for the Content of Buttons.
    /// Responsible for choosing the correct template to use for a specific command.
    /// </summary>
    /// <example>
    /// A command that is asynchronous will use the async templates.
    /// A command that has the content as an Icon will not contain text.
    /// </example>
    /// <remarks>
    /// We can move this to a ResourceDictionary if preferred.
    /// https://msdn.microsoft.com/en-us/library/system.windows.controls.contentpresenter.contenttemplateselector(v=vs.110).aspx
    /// </remarks>
    public class ButtonContentTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Loaded once and shared by every selector. The template properties default to its entries
        /// but can be replaced per instance.
        /// </summary>
        private static readonly ResourceDictionary _resources = new ResourceDictionary
        {
            Source = new Uri("pack://application:,,,/Evrelix.WpfToolkit;component/Commands/ButtonContentTemplates.xaml")
        };
        public DataTemplate SyncContentTemplate { get; set; } =
            _resources["SyncContentTemplate"] as DataTemplate;
        public DataTemplate AsyncContentTemplate { get; set; } =
            _resources["AsyncContentTemplate"] as DataTemplate;
        public DataTemplate AsyncIconContentTemplate { get; set; } =
            _resources["AsyncIconContentTemplate"] as DataTemplate;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            switch (item)
            {
                case null:
                    return null;
                case ButtonContent content:
                    // The content check comes before the command check, so content containing "&#"
                    // gets the icon template even with a sync command.
                    if (content.Content.ToString().Contains("&#"))
                    {
                        // If the content is unicode then the icon will be shown and the title will not be shown
                        return AsyncIconContentTemplate;
                    }
                    // "is" can only test a closed generic type, so AsyncCommand<T> is matched by
                    // its generic definition. A class derived from AsyncCommand<T> does not match
                    // and gets the sync template.
                    if (content.Command is AsyncCommand || IsGenericAsyncCommand(content.Command))
                    {
                        // https://stackoverflow.com/questions/17094714/is-it-possible-to-deduce-the-inner-type-of-a-generic-object-in-c-sharp
                        return AsyncContentTemplate;
                    }
                    return SyncContentTemplate;
            }

            // Any item other than null or ButtonContent throws.
            throw new NotImplementedException($"Could not select template for type: {item.GetType()}");
        }

        private static bool IsGenericAsyncCommand(ICommand command)
        {
            // https://stackoverflow.com/questions/17094714/is-it-possible-to-deduce-the-inner-type-of-a-generic-object-in-c-sharp
            // Determine if the type can be cast to AsyncCommand<> by determining if its generic type definition is AsyncCommand<>
            var commandType = command.GetType();
            return commandType.IsGenericType && commandType.GetGenericTypeDefinition() == typeof(AsyncCommand<>);
        }
    }
}
