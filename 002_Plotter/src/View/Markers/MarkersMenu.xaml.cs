using DevExpress.Xpf.Bars;

using System.Windows;

using Plotter.ViewModel.Markers;
using Plotter.ViewModel.Markers.Menus;

using static Plotter.View.Markers.MarkersMenu;

namespace Plotter.View.Markers;

/// <summary>
/// Interaction logic for MarkersMenu.xaml
/// </summary>
public partial class MarkersMenu : BarLinkContainerItem
{
    /// <summary>
    /// The command context.  This should be the <see cref="MarkerMenuViewModelBase"/> <see cref="DataContext"/>
    /// </summary>
    public static readonly DependencyProperty CommandContextProperty =
        DependencyProperty.Register(nameof(CommandContext), typeof(object), typeof(MarkersMenu));

    /// <summary>
    /// Creates an instance of <see cref="MarkersMenu"/>
    /// </summary>
    public MarkersMenu()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The command context.  This should be the <see cref="MarkerMenuViewModelBase"/> <see cref="DataContext"/>
    /// </summary>
    public object CommandContext
    {
        get => GetValue(CommandContextProperty);
        set => SetValue(CommandContextProperty, value);
    }

    /// <summary>
    /// Sets the move-to menu view model as the data context of the group selection view
    /// </summary>
    /// <param name="sender">The group selection view in the UI</param>
    /// <param name="e">Event args</param>
    private void MarkersMoveToMenuLoaded(object sender, RoutedEventArgs e)
    {
        // CommandContext must be a MarkerMenuViewModelBase here. If it is null or another type,
        // this throws a NullReferenceException.
        if (sender is GroupSelectionView groupSelectionView)
        {
            MarkersMoveToMenuViewModel moveToMenuViewModel = (CommandContext as MarkerMenuViewModelBase)!.GetMoveToMenuViewModel();
            groupSelectionView.DataContext = moveToMenuViewModel;
        }
    }

    // caused by mysteries of datacontext weirdness
    private void SubMenuLoaded(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement element && element.DataContext == null)
        {
            element.DataContext = CommandContext;
        }
    }
}
