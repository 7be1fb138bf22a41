/*
 * A bindable base class for showing a message in a coloured box. Subclasses call SetMessage with
 * one or more lines and optional background and border brushes, or ClearMessage to hide the box,
 * and the view binds Message, HasMessage and the two brushes.
 */
using IxdaVik.BaseClasses;
using System.Windows.Media;

namespace Plot_and_Store.Utility;
public class MessageDisplayBase : PropertyChangedBase
{
    /// <summary>
    /// An alpha of 55 out of 255 makes the error background a faint, see-through red.
    /// </summary>
    private static readonly SolidColorBrush ERROR_BACKGROUND = new SolidColorBrush(Color.FromArgb(55, 255, 0, 0));
    private static readonly SolidColorBrush ERROR_BORDER = Brushes.Red;

    private string _message;
    public string Message
    {
        get => _message;
        private set
        {
            // HasMessage is announced only when Message actually changes.
            if (SetProperty(ref _message, value)) RaisePropertyChanged(nameof(HasMessage));
        }
    }

    private SolidColorBrush _backgroundColor = ERROR_BACKGROUND;
    public SolidColorBrush BackgroundColor
    {
        get => _backgroundColor;
        private set => SetProperty(ref _backgroundColor, value);
    }

    private SolidColorBrush _borderColor = ERROR_BORDER;
    public SolidColorBrush BorderColor
    {
        get => _borderColor;
        private set => SetProperty(ref _borderColor, value);
    }

    public bool HasMessage => !string.IsNullOrEmpty(Message);

    protected void ClearMessage()
    {
        Message = "";
    }

    protected void SetMessage(params string[] messages)
    {
        SetMessage(ERROR_BACKGROUND, ERROR_BORDER, messages);
    }

    protected void SetMessage(SolidColorBrush backgroundColor, SolidColorBrush borderColor, params string[] messages)
    {
        BackgroundColor = backgroundColor;
        BorderColor = borderColor;

        // Each line gets a trailing newline, so lines "a" and "b" give "a\nb\n". An empty array
        // gives "", which makes HasMessage false.
        string condensed = "";
        foreach (string m in messages)
        {
            condensed += m + '\n';
        }
        Message = condensed;
    }
}
