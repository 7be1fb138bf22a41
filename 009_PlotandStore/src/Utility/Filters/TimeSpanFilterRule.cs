/*
 * A trial filter rule that limits collection length to an optional minimum and maximum duration,
 * with commands to clear either bound.
 */
using Evrelix.FileManager.FileManagement.Model;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using System.Windows.Input;

namespace Plot_and_Store.Utility.Filters;
public class TimeSpanFilterRule : PropertyChangedBase, IFilterRule<Trial>
{
    private TimeSpan? _minTime;
    private TimeSpan? _maxTime;

    public TimeSpanFilterRule(string labelText)
    {
        LabelText = labelText;

        ClearMinTimeCommand = new DelegateCommand(OnClearMinTime);
        ClearMaxTimeCommand = new DelegateCommand(OnClearMaxTime);
    }
    public string LabelText { get; }

    public TimeSpan? MinTime
    {
        get => _minTime;
        set => SetProperty(ref _minTime, value);
    }

    public TimeSpan? MaxTime
    {
        get => _maxTime;
        set => SetProperty(ref _maxTime, value);
    }

    public ICommand ClearMinTimeCommand { get; }
    public ICommand ClearMaxTimeCommand { get; }

    public IQueryable<Trial> ApplyFilter(IQueryable<Trial> query)
    {
        if (MinTime.HasValue)
        {
            // Durations are converted to seconds and compared with CollectionLength as a number,
            // inclusive at both ends. A MinTime of 1:30 becomes 90, which keeps trials of 90
            // seconds or more.
            double minTimeDouble = MinTime.Value.TotalSeconds;
            query = query.Where(t => t.CollectionLength >= minTimeDouble);
        }

        if (MaxTime.HasValue)
        {
            double maxTimeDouble = MaxTime.Value.TotalSeconds;
            // If MinTime is above MaxTime, both clauses apply and no trial can pass.
            query = query.Where(t => t.CollectionLength <= maxTimeDouble);
        }

        return query;
    }

    private void OnClearMinTime(object? arg)
    {
        MinTime = null;
    }

    private void OnClearMaxTime(object? arg)
    {
        MaxTime = null;
    }

    public void ClearFilter()
    {
        // With both bounds cleared, ApplyFilter returns the query untouched.
        OnClearMinTime(null);
        OnClearMaxTime(null);
    }
}
