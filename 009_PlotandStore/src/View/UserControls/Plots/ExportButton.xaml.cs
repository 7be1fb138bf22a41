/*
 * Reusable export button that exposes two dependency properties, a label text and the command to
 * run, which callers can set or bind.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Plot_and_Store.View.UserControls.Plots;

public partial class ExportButton : UserControl
{
    /// <summary>
    /// Defaults to "Export" when no value is set or bound.
    /// </summary>
    public static readonly DependencyProperty ExportTypeProperty = DependencyProperty.Register(
        "ExportType", typeof(string), typeof(ExportButton), new PropertyMetadata("Export"));

    public string ExportType
    {
        get => (string)GetValue(ExportTypeProperty);
        set => SetValue(ExportTypeProperty, value);
    }

    /// <summary>
    /// Registered with no metadata, so the command stays null until one is set.
    /// </summary>
    public static readonly DependencyProperty ExportCommandProperty = DependencyProperty.Register(
        "ExportCommand", typeof(ICommand), typeof(ExportButton));

    public ICommand ExportCommand
    {
        get => (ICommand)GetValue(ExportCommandProperty);
        set => SetValue(ExportCommandProperty, value);
    }

    public ExportButton()
    {
        InitializeComponent();
    }
}
