/*
 * Selects the licensing panel to show (login, trial start or offline activation) from the type of
 * the current control view model. Null and unmatched types yield no template; unmatched types are
 * passed to the base selector.
 */
using Plot_and_Store.ViewModel.Licensing;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.TemplateSelectors
{
    internal class UserLoginTabTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LoginTemplate { get; set; }
        public DataTemplate TrialTemplate { get; set; }
        public DataTemplate OfflineTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is null) return null;

            if (item is UserLoginControlViewModel) return LoginTemplate;
            if (item is StartTrialControlViewModel) return TrialTemplate;
            if (item is OfflineActivationControlViewModel) return OfflineTemplate;

            return base.SelectTemplate(item, container);
        }
    }
}
