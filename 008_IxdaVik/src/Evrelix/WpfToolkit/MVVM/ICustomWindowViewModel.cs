/*
 * Declares the commands and flags a custom window's view model exposes, all read-only.
 */
using System.Windows.Input;

namespace Evrelix.WpfToolkit.MVVM
{
    public interface ICustomWindowViewModel
    {
        ICommand OpenSettingsCommand { get; }
        ICommand CloseApplicationCommand { get; }
        bool IsThemeToggleEnabled { get; }
        bool DataSourceErrorsPresent { get; }
    }
}
