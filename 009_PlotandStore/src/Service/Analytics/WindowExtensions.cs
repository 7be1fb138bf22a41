/*
 * Reports whether a WPF window is still among the application's open windows, compared by
 * reference.
 */
using System.Linq;
using System.Windows;

namespace Plot_and_Store.Service.Analytics
{
    public static class WindowExtensions
    {
        public static bool IsOpen(this Window window)
        {
            return Application.Current.Windows.Cast<Window>().Any(w => w == window);
        }
    }
}
