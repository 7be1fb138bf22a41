/*
 * Defines a severity level and a service for showing a titled message to the user.
 */
namespace Plot_and_Store.Service
{
    public enum MessageState
    {
        Success,
        Warning,
        Error,
        Info,
    }

    public interface IReportingService
    {
        void DisplayMessage(MessageState state, string title, string description);
    }
}
