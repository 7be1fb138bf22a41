/*
 * Tag chip control with a bindable RemoveButtonCommand. Whatever value that property receives is
 * forwarded to the internal remove button, so the owning view can supply the removal action
 * through binding.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Plot_and_Store.View.UserControls.Tags;

public partial class AppliedTagView : UserControl
{
    public static readonly DependencyProperty RemoveButtonCommandProperty = DependencyProperty.Register(
        nameof(RemoveButtonCommand),
        typeof(ICommand),
        typeof(AppliedTagView),
        new PropertyMetadata(null, OnRemoveButtonCommandChanged));
    
    public AppliedTagView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Runs on every change of the property. A value that is not an ICommand becomes null, which
    /// clears the button's command.
    /// </summary>
    private static void OnRemoveButtonCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is AppliedTagView appliedTagView)
        {
            appliedTagView._removeButton.Command = e.NewValue as ICommand;
        }
    }
    
    public ICommand RemoveButtonCommand
    {
        get => GetValue(RemoveButtonCommandProperty) as ICommand;
        set => SetValue(RemoveButtonCommandProperty, value);
    }
}
