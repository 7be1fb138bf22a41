using System.Windows;

namespace IxdaVik.Resources;

/// <summary>
/// Asks the user through a plain WPF message box; the optional items are listed under the message.
/// </summary>
public static class CustomMessageBox
{
    public static MessageBoxResult Show(string title, string message, MessageBoxButton button = MessageBoxButton.OK, IEnumerable<string> items = null)
    {
        if (items != null && items.Any())
            message += Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, items);
        return MessageBox.Show(message, title, button);
    }
}
