using System.Windows;

namespace EldaDex.TCU.PopupView;

/// <summary>
/// Shows the view model in a window of its own; the view comes from the view model's data template.
/// </summary>
public class PopupWindowManager<T> : PopupViewManager<T>
{
    private readonly Window _window;

    public PopupWindowManager(T viewModel)
    {
        _window = new Window
        {
            Content = viewModel,
            SizeToContent = SizeToContent.WidthAndHeight,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            Owner = Application.Current.MainWindow,
        };
        _window.Show();
    }

    public override void Close()
    {
        _window.Dispatcher.Invoke(_window.Close);
    }
}
