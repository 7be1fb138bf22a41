/*
 * Hosts the trials grid and mirrors its selection into the view model's SelectedTrials. It
 * refreshes rows when the view model raises ReloadTrials, subscribed through WeakEventManager so
 * the view model holds no strong reference to the view. Sort column and direction live in static
 * fields shared by all instances: they are saved on unload and reapplied by the next instance's
 * constructor.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Plot_and_Store.Model.TrialSelection;
using Plot_and_Store.ViewModel.TrialSelection;

namespace Plot_and_Store.View.UserControls.TrialSelection;

public partial class TrialListView : UserControl
{
    private static string? _columnSorted = null;
    private static DevExpress.Data.ColumnSortOrder? _sortOrder = null;
    
    public TrialListView()
    {
        DataContextChanged += TrialListView_DataContextChanged;
        Unloaded += OnUnloaded;
        
        InitializeComponent();
        // Without a saved sort this falls back to CollectionDate descending, and First requires a
        // column with that FieldName. A saved ascending sort on any field is restored as is.
        var columnToSortBy = _columnSorted ?? "CollectionDate";
        _dataGrid.Columns.First(c => c.FieldName == columnToSortBy).SortOrder =
            _sortOrder ?? DevExpress.Data.ColumnSortOrder.Descending;
    }

    private void OnUnloaded(object? sender, RoutedEventArgs e)
    {
        DataContextChanged -= TrialListView_DataContextChanged;
        Unloaded -= OnUnloaded;

        // Only the first sorted column is kept; if none is sorted, both fields become null and the
        // default returns next time.
        var sortedColumn = _dataGrid.Columns.FirstOrDefault(c => c.SortOrder != DevExpress.Data.ColumnSortOrder.None);
        _columnSorted = sortedColumn?.FieldName;
        _sortOrder = sortedColumn?.SortOrder;

        if (DataContext != null)
        {
            if (DataContext is TrialSelectorViewModel oldVm)
            {
                WeakEventManager<TrialSelectorViewModel, EventArgs>.RemoveHandler(
                    oldVm,
                    nameof(TrialSelectorViewModel.ReloadTrials),
                    OnReloadTrials);
            }
        }
    }
    
    private void TrialListView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is null)
        {
            return;
        }
        
        if (e.NewValue is TrialSelectorViewModel viewModel)
        {
            WeakEventManager<TrialSelectorViewModel, EventArgs>.AddHandler(
                viewModel,
                nameof(TrialSelectorViewModel.ReloadTrials),
                OnReloadTrials);
            
            ResetCache();
        }
    }
    
    private void OnTrialSelectorSelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
    {
        UpdateSelectedTrials();
    }

    private void OnReloadTrials(object? sender, EventArgs e)
    {
        ResetCache();
    }

    private void ResetCache()
    {
        // Selection is pushed to the view model before the rows are refreshed, and each step is
        // marshalled to the UI thread.
        RunOnUIThread(UpdateSelectedTrials);
        RunOnUIThread(RefreshTable);
    }

    private void UpdateSelectedTrials()
    {
        var selectedTrials = _dataGrid.SelectedItems.Cast<TrialDto>().ToList();
        var viewModel = (TrialSelectorViewModel)DataContext;
        viewModel.SelectedTrials = selectedTrials;
    }
    
    private void RefreshTable()
    {
        _dataSource.RefreshRows();
    }
    
    private void RunOnUIThread(Action action)
    {
        // On the UI thread the action runs inline; otherwise Dispatcher.Invoke blocks until it
        // completes there.
        if (Dispatcher.CheckAccess())
        {
            action();
        }
        else
        {
            Dispatcher.Invoke(action);
        }
    }
}
