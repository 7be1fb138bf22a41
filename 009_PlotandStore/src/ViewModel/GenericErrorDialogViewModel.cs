/*
 * Holds the fixed title, header and message of an error dialog, all set once by the constructor.
 */
namespace Plot_and_Store.ViewModel;

internal class GenericErrorDialogViewModel
{
    public GenericErrorDialogViewModel(string title, string header, string message)
    {
        Title = title;
        Header = header;
        Message = message;
    }

    public string Title { get; }
    public string Header { get; }
    public string Message { get; }
}
