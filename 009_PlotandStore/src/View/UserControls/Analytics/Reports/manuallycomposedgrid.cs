/*
 * Base grid that rebuilds itself on every DataContext change: it clears rows, columns and
 * children, then calls ComposeGrid only when the new context is a T.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Analytics.Reports;

abstract class ManuallyComposedGrid<T> : Grid
{
    protected abstract void ComposeGrid(T data);

    public ManuallyComposedGrid()
    {
        DataContextChanged += OnDataContextChanged;
    }

    private void Clear()
    {
        RowDefinitions.Clear();
        ColumnDefinitions.Clear();
        Children.Clear();
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        Clear();
        if (e.NewValue is T data)
            ComposeGrid(data);
    }
}
