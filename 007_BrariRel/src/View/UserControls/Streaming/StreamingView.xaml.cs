/*
 * Host control for streaming views: when its Loaded handler runs, a StreamViewModel data context
 * is notified through OnViewLoaded, and any other data context is ignored.
 */
using System.Windows;
using System.Windows.Controls;
using BrariRel.ViewModel.Streaming;

namespace BrariRel.View.UserControls.Streaming;

/// <summary>
/// Hosts the correct streaming <seealso cref="UserControl"/>
/// </summary>
public partial class StreamingView : UserControl
{
    public StreamingView()
    {
        InitializeComponent();
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is StreamViewModel model)
        {
            model.OnViewLoaded();
        }
    }
}
