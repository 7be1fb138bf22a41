/*
 * Holds a main button's content, supplied by subclasses, and an ordered list of drop-down entries,
 * each pairing content with a command. Subclasses fill the list through the AddDropDownButton
 * overloads. Async commands get their content wrapped in a ButtonContent built from the command
 * and the content, while plain commands keep the content as given.
 */
using System.Collections.Generic;
using System.Windows.Input;
using IxdaVik.Commands;

namespace IxdaVik.BaseClasses;

public abstract class DropDownButtonViewModelBase : PropertyChangedBase
{
    public class ButtonViewModel
    {
        public ButtonViewModel(object content, ICommand command)
        {
            Content = content;
            Command = command;
        }

        public object Content { get; }
        public ICommand Command { get; }
    }

    public abstract object MainButtonContent { get; }

    private readonly List<ButtonViewModel> _dropDownButtons = new List<ButtonViewModel>();
    /// <summary>
    /// Exposes the same list, in insertion order, typed as a read-only sequence.
    /// </summary>
    public IEnumerable<ButtonViewModel> DropDownButtons => _dropDownButtons;
    
    protected void AddDropDownButton(object content, ICommand command)
    {
        _dropDownButtons.Add(new ButtonViewModel(
            content,
            command));
    }

    protected void AddDropDownButton(object content, AsyncCommand command)
    {
        var contentPanel = new ButtonContent(command, content);

        _dropDownButtons.Add(new ButtonViewModel(
            contentPanel,
            command));
    }

    protected void AddDropDownButton<T>(object content, AsyncCommand<T> command)
    {
        var contentPanel = new ButtonContent(command, content);

        _dropDownButtons.Add(new ButtonViewModel(
            contentPanel,
            command));
    }
}
