/*
 * Runs a callback synchronously on the current WPF application's dispatcher, behind the
 * IDispatcher interface.
 */
using System.Windows;

namespace TrignoControlUtility_API.Utility.Dispatcher
{
    internal class DispatcherWrapper : IDispatcher
    {
        public void Invoke(Action callback)
        {
            Application.Current.Dispatcher.Invoke(callback);
        }
    }
}
