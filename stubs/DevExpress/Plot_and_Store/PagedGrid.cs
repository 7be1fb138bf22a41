// Stand-in for the DevExpress WPF suite (not served here): the paged grid Plot_and_Store's trial
// browser uses - the grid control and its columns (DevExpress.Xpf.Grid), the paged data source and
// the query helpers it calls (DevExpress.Xpf.Data), the fetch arguments and results
// (DevExpress.Mvvm.Xpf), the filter criteria (DevExpress.Data.Filtering), the generic command
// (DevExpress.Mvvm) and two collection helpers (DevExpress.Data.Extensions, DevExpress.Mvvm.Native).
// The grid draws nothing of its own but lets the program's code run as the suite's grid would: its
// source fetches each page through the program's FetchPageCommand and the row count through its
// GetTotalSummariesCommand, WPF's DataGrid shows the rows (with a plain previous/next pager), and a
// selection there fills SelectedItems and raises SelectionChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using Expression = System.Linq.Expressions.Expression;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Mvvm.Xpf;
using DevExpress.Xpf.Data;
using DevExpress.Xpf.Grid;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Data")]

namespace DevExpress.Data.Filtering
{
    public class CriteriaOperator { }
}

namespace DevExpress.Data.Extensions
{
    public static class DataExtensions
    {
        public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> match)
        {
            int index = 0;
            foreach (var item in source)
            {
                if (match(item)) return index;
                index++;
            }
            return -1;
        }
    }
}

namespace DevExpress.Mvvm.Native
{
    public static class MvvmExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source.ToList())
            {
                action(item);
            }
        }
    }
}

namespace DevExpress.Mvvm
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute((T)parameter);
    }
}

namespace DevExpress.Mvvm.Xpf
{
    public class SortDefinition
    {
        public SortDefinition(string propertyName, ListSortDirection direction)
        {
            PropertyName = propertyName;
            Direction = direction;
        }

        public string PropertyName { get; }

        public ListSortDirection Direction { get; }
    }

    public class SummaryDefinition { }

    public class FetchRowsResult
    {
        public FetchRowsResult(object[] rows)
        {
            Rows = rows;
        }

        public object[] Rows { get; }

        public static implicit operator FetchRowsResult(object[] rows) => new FetchRowsResult(rows);
    }

    public class FetchPageAsyncArgs
    {
        public FetchPageAsyncArgs(int skip, int take, SortDefinition[] sortOrder, object filter)
        {
            Skip = skip;
            Take = take;
            SortOrder = sortOrder;
            Filter = filter;
        }

        public int Skip { get; }

        public int Take { get; }

        public SortDefinition[] SortOrder { get; }

        public object Filter { get; }

        public Task<FetchRowsResult> Result { get; set; }
    }

    public class GetSummariesAsyncArgs
    {
        public GetSummariesAsyncArgs(SummaryDefinition[] summaries, object filter)
        {
            Summaries = summaries;
            Filter = filter;
        }

        public SummaryDefinition[] Summaries { get; }

        public object Filter { get; }

        public Task<object[]> Result { get; set; }
    }
}

namespace DevExpress.Xpf.Data
{
    /// <summary>
    /// The stand-in's grid makes no filter criteria: every row passes.
    /// </summary>
    public class GridFilterCriteriaToExpressionConverter<T>
    {
        public Expression<Func<T, bool>> Convert(CriteriaOperator filter) => _ => true;
    }

    public static class QueryableExtensions
    {
        /// <summary>
        /// Orders by each sort definition in turn, then by the unique property so pages are stable.
        /// </summary>
        public static IQueryable<T> SortBy<T>(this IQueryable<T> source, SortDefinition[] sortOrder, string defaultUniqueSortPropertyName)
        {
            var sorts = sortOrder.Append(new SortDefinition(defaultUniqueSortPropertyName, ListSortDirection.Ascending));
            IOrderedQueryable<T> ordered = null;
            foreach (var sort in sorts)
            {
                var parameter = Expression.Parameter(typeof(T), "x");
                var property = Expression.Property(parameter, sort.PropertyName);
                var keySelector = Expression.Lambda(property, parameter);
                var method = (ordered == null ? "OrderBy" : "ThenBy") + (sort.Direction == ListSortDirection.Descending ? "Descending" : "");
                var call = Expression.Call(typeof(Queryable), method, new[] { typeof(T), property.Type }, (ordered ?? source).Expression, Expression.Quote(keySelector));
                ordered = (IOrderedQueryable<T>)source.Provider.CreateQuery<T>(call);
            }
            return ordered;
        }

        /// <summary>
        /// The stand-in's summaries are all row counts.
        /// </summary>
        public static object[] GetSummaries<T>(this IQueryable<T> source, SummaryDefinition[] summaries)
        {
            return summaries.Select(_ => (object)source.Count()).ToArray();
        }
    }

    /// <summary>
    /// A Freezable, so its bindings take the DataContext of the grid that holds it as ItemsSource.
    /// Nothing is fetched before that grid is loaded; its Loaded fetches the first page.
    /// </summary>
    public class PagedAsyncSource : Freezable
    {
        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register(nameof(PageSize), typeof(int), typeof(PagedAsyncSource), new PropertyMetadata(0, OnFetchChanged));
        public static readonly DependencyProperty PageIndexProperty =
            DependencyProperty.Register(nameof(PageIndex), typeof(int), typeof(PagedAsyncSource), new PropertyMetadata(0, OnFetchChanged));
        public static readonly DependencyProperty FetchPageCommandProperty =
            DependencyProperty.Register(nameof(FetchPageCommand), typeof(ICommand), typeof(PagedAsyncSource), new PropertyMetadata(null, OnFetchChanged));
        public static readonly DependencyProperty GetTotalSummariesCommandProperty =
            DependencyProperty.Register(nameof(GetTotalSummariesCommand), typeof(ICommand), typeof(PagedAsyncSource));

        private int _fetchCount;

        public Type ElementType { get; set; }

        public int PageSize
        {
            get => (int)GetValue(PageSizeProperty);
            set => SetValue(PageSizeProperty, value);
        }

        public int PageIndex
        {
            get => (int)GetValue(PageIndexProperty);
            set => SetValue(PageIndexProperty, value);
        }

        public ICommand FetchPageCommand
        {
            get => (ICommand)GetValue(FetchPageCommandProperty);
            set => SetValue(FetchPageCommandProperty, value);
        }

        public ICommand GetTotalSummariesCommand
        {
            get => (ICommand)GetValue(GetTotalSummariesCommandProperty);
            set => SetValue(GetTotalSummariesCommandProperty, value);
        }

        /// <summary>
        /// The grid showing the rows, set when the grid takes this source.
        /// </summary>
        internal GridControl Grid { get; set; }

        public void RefreshRows() => Fetch();

        private static void OnFetchChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((PagedAsyncSource)d).Fetch();

        /// <summary>
        /// Runs the program's handlers for the current page, sort and total, then shows the rows
        /// unless a later fetch has started meanwhile.
        /// </summary>
        private async void Fetch()
        {
            if (Grid == null || !Grid.IsLoaded || FetchPageCommand == null) return;
            int fetch = ++_fetchCount;
            var page = new FetchPageAsyncArgs(PageIndex * PageSize, PageSize, Grid.GetSortOrder(), null);
            FetchPageCommand.Execute(page);
            var rows = (await page.Result).Rows;
            int pageCount = 0;
            if (GetTotalSummariesCommand != null)
            {
                var totals = new GetSummariesAsyncArgs(new[] { new SummaryDefinition() }, null);
                GetTotalSummariesCommand.Execute(totals);
                int rowCount = Convert.ToInt32((await totals.Result)[0]);
                pageCount = PageSize > 0 ? (rowCount + PageSize - 1) / PageSize : 0;
            }
            if (fetch == _fetchCount) Grid.ShowPage(rows, PageIndex, pageCount);
        }

        protected override Freezable CreateInstanceCore() => new PagedAsyncSource();
    }
}

namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode { None, Row }

    public class GridSelectionChangedEventArgs : RoutedEventArgs { }

    public class GridColumn
    {
        public string FieldName { get; set; }

        public object Header { get; set; }

        public ColumnSortOrder SortOrder { get; set; }
    }

    /// <summary>
    /// Shows its source's rows in WPF's DataGrid with a plain pager below. A click on a column
    /// header sorts by that column alone and fetches again, so the program's handler sorts.
    /// </summary>
    public class GridControl : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(GridControl), new PropertyMetadata(null, OnItemsSourceChanged));

        private readonly DataGrid _rows = new() { AutoGenerateColumns = false, IsReadOnly = true };
        private readonly TextBlock _page = new();
        private int _pageCount;

        public GridControl()
        {
            var previous = new Button { Content = "<" };
            var next = new Button { Content = ">" };
            previous.Click += (_, _) => MovePage(-1);
            next.Click += (_, _) => MovePage(1);
            var pager = new StackPanel { Orientation = Orientation.Horizontal, Children = { previous, _page, next } };
            DockPanel.SetDock(pager, Dock.Bottom);
            Content = new DockPanel { Children = { pager, _rows } };
            _rows.Sorting += OnSorting;
            _rows.SelectionChanged += OnRowsSelectionChanged;
            Loaded += OnLoaded;
        }

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ObservableCollection<GridColumn> Columns { get; } = new();

        public MultiSelectMode SelectionMode { get; set; }

        public IList SelectedItems { get; } = new List<object>();

        public event EventHandler<GridSelectionChangedEventArgs> SelectionChanged;

        private PagedAsyncSource Source => ItemsSource as PagedAsyncSource;

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is PagedAsyncSource source) source.Grid = (GridControl)d;
        }

        /// <summary>
        /// The columns and selection mode are taken on the first load; every load fetches.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_rows.Columns.Count == 0)
            {
                foreach (var column in Columns)
                {
                    _rows.Columns.Add(new DataGridTextColumn { Header = column.Header, Binding = new Binding(column.FieldName) { Mode = BindingMode.OneWay }, SortMemberPath = column.FieldName });
                }
                _rows.SelectionMode = SelectionMode == MultiSelectMode.None ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended;
            }
            Source?.RefreshRows();
        }

        internal SortDefinition[] GetSortOrder()
        {
            return Columns.Where(c => c.SortOrder != ColumnSortOrder.None)
                .Select(c => new SortDefinition(c.FieldName, c.SortOrder == ColumnSortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending))
                .ToArray();
        }

        /// <summary>
        /// New rows clear the DataGrid's selection (raising SelectionChanged) and its sort arrows,
        /// which are set again from the columns.
        /// </summary>
        internal void ShowPage(object[] rows, int pageIndex, int pageCount)
        {
            _rows.ItemsSource = rows;
            foreach (var column in _rows.Columns)
            {
                var sortOrder = Columns.First(c => c.FieldName == column.SortMemberPath).SortOrder;
                column.SortDirection = sortOrder == ColumnSortOrder.None ? null
                    : sortOrder == ColumnSortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }
            _pageCount = pageCount;
            _page.Text = $"{pageIndex + 1} / {pageCount}";
        }

        /// <summary>
        /// Moves within the pages there are, setting the page as a current value so a binding on
        /// PageIndex stays in place.
        /// </summary>
        private void MovePage(int step)
        {
            var source = Source;
            if (source == null) return;
            int pageIndex = Math.Clamp(source.PageIndex + step, 0, Math.Max(_pageCount - 1, 0));
            if (pageIndex != source.PageIndex) source.SetCurrentValue(PagedAsyncSource.PageIndexProperty, pageIndex);
        }

        private void OnSorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            foreach (var column in Columns)
            {
                column.SortOrder = column.FieldName != e.Column.SortMemberPath ? ColumnSortOrder.None
                    : column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            }
            Source?.RefreshRows();
        }

        /// <summary>
        /// The DataGrid's routed event stops here; the grid raises its own.
        /// </summary>
        private void OnRowsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            SelectedItems.Clear();
            foreach (var item in _rows.SelectedItems) SelectedItems.Add(item);
            SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs());
        }
    }
}
