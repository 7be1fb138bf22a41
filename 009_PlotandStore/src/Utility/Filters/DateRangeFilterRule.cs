/*
 * A trial filter rule for an optional window of collection dates, with commands that clear either
 * end separately.
 */
using Evrelix.FileManager.FileManagement.Model;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using System.Windows.Input;

namespace Plot_and_Store.Utility.Filters;
public class DateRangeFilterRule : PropertyChangedBase, IFilterRule<Trial>
{
    public DateRangeFilterRule(string labelText)
    {
        LabelText = labelText;

        ClearFromDateCommand = new DelegateCommand(OnClearFromDate);
        ClearToDateCommand = new DelegateCommand(OnClearToDate);
    }
    public string LabelText { get; }

    private DateTime? _fromDateTime;
    public DateTime? FromDateTime
    {
        get => _fromDateTime;
        set => SetProperty(ref _fromDateTime, value);
    }

    private DateTime? _toDateTime;
    public DateTime? ToDateTime
    {
        get => _toDateTime;
        set => SetProperty(ref _toDateTime, value);
    }

    public ICommand ClearFromDateCommand { get; }
    public ICommand ClearToDateCommand { get; }

    public IQueryable<Trial> ApplyFilter(IQueryable<Trial> query)
    {
        // Either bound may be unset, and with both unset the query comes back unchanged. The From
        // bound is inclusive.
        if (FromDateTime.HasValue)
        {
            query = query.Where(t => t.CollectionDate >= FromDateTime);
        }

        if (ToDateTime.HasValue)
        {
            // Adding a day and comparing with < includes the whole chosen end day. A ToDateTime at
            // midnight gives a bound at the next midnight, so a trial collected late that evening
            // still passes. Any time of day on ToDateTime moves the bound by the same amount.
            DateTime afterDay = ToDateTime.Value.AddDays(1);
            query = query.Where(t => t.CollectionDate < afterDay);
        }

        return query;
    }
    public void ClearFilter()
    {
        OnClearFromDate(null);
        OnClearToDate(null);
    }

    private void OnClearFromDate(object? arg)
    {
        FromDateTime = null;
    }

    private void OnClearToDate(object? arg)
    {
        ToDateTime = null;
    }
}
