/*
 * Event payload that carries whether streaming is now on.
 */
namespace TrignoControlUtility_API.Bridge.TrignoRf.EventArguments
{
    public class StreamingStateChangedEventArgs : EventArgs
    {
        public StreamingStateChangedEventArgs(bool isStreaming)
        {
            IsStreaming = isStreaming;
        }

        public bool IsStreaming { get; }
    }
}
