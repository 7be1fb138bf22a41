/*
 * Pairs a command with the content shown for it, both fixed at construction.
 */
using System.Windows.Input;

namespace IxdaVik.Commands
{
    public class ButtonContent
    {
        public ButtonContent(ICommand command, object content)
        {
            this.Command = command;
            this.Content = content;
        }

        public ICommand Command { get; }
        public object Content { get; }
    }
}
