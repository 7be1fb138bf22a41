/*
 * Runs an action through whatever dispatcher the implementation wraps.
 */
namespace TrignoControlUtility_API.Utility.Dispatcher
{
    internal interface IDispatcher
    {
        void Invoke(Action callback);
    }
}
