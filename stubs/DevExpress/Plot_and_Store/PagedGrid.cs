// Stand-in for the DevExpress WPF suite (not served here): the paged grid Plot_and_Store's trial
// browser uses - the grid control and its columns (DevExpress.Xpf.Grid), the paged data source and
// the query helpers it calls (DevExpress.Xpf.Data), the fetch arguments and results
// (DevExpress.Mvvm.Xpf), the filter criteria (DevExpress.Data.Filtering), the generic command
// (DevExpress.Mvvm) and two collection helpers (DevExpress.Data.Extensions, DevExpress.Mvvm.Native).
// The grid and source are plain: they hold their properties and fetch nothing by themselves.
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
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Mvvm.Xpf;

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

    public class PagedAsyncSource : DependencyObject
    {
        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register(nameof(PageSize), typeof(int), typeof(PagedAsyncSource));
        public static readonly DependencyProperty FetchPageCommandProperty =
            DependencyProperty.Register(nameof(FetchPageCommand), typeof(ICommand), typeof(PagedAsyncSource));
        public static readonly DependencyProperty GetTotalSummariesCommandProperty =
            DependencyProperty.Register(nameof(GetTotalSummariesCommand), typeof(ICommand), typeof(PagedAsyncSource));

        public Type ElementType { get; set; }

        public int PageSize
        {
            get => (int)GetValue(PageSizeProperty);
            set => SetValue(PageSizeProperty, value);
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

        public void RefreshRows() { }
    }
}

namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode { None, Row, Cell }

    public class GridSelectionChangedEventArgs : RoutedEventArgs { }

    public class GridColumn : DependencyObject
    {
        public string FieldName { get; set; }

        public object Header { get; set; }

        public ColumnSortOrder SortOrder { get; set; }
    }

    public class GridControl : Control
    {
        public object ItemsSource { get; set; }

        public ObservableCollection<GridColumn> Columns { get; } = new();

        public MultiSelectMode SelectionMode { get; set; }

        public IList SelectedItems { get; } = new List<object>();

        public event EventHandler<GridSelectionChangedEventArgs> SelectionChanged;
    }
}
