/*
 * Keeps only the regions that fall inside a time window within the trial. The setters quietly
 * ignore values that would break 0 ≤ StartTime < EndTime ≤ TrialDuration. Since all three start at
 * 0, TrialDuration has to be set first, then EndTime, then StartTime.
 */
using IxdaVik.BaseClasses;
using Plot_and_Store.Model.Analytics;

namespace Plot_and_Store.ViewModel.Analytics.MetricSettings;

/// <summary>
/// A metric setting for report generation that limits the metrics
/// to a time span within the trial
/// </summary>
internal class TimeMetricSettings : PropertyChangedBase, IMetricSettings
{
    public int StartRep { get; } = 1;

    /// <summary>
    /// A region stays only if it lies wholly inside the window. For example, a window of 2 to 10
    /// keeps (3, 9) but drops (1, 5) and (8, 12).
    /// </summary>
    public IEnumerable<(double start, double stop)> FilterMetrics(IEnumerable<(double start, double stop)> times)
    {
        var filtered = times;

        if (StartTime is double startTime)
            filtered = filtered.Where(a => a.start >= startTime);

        if (EndTime is double endTime)
            filtered = filtered.Where(a => a.stop <= endTime);

        return filtered;
    }

    private double _startTime;
    private double _trialDuration;

    private double _endTime;

    public double TrialDuration
    {
        get => _trialDuration;
        set => SetProperty(ref _trialDuration, value);
    }

    public double StartTime
    {
        get => _startTime;
        set
        {
            // A rejected value leaves the old one in place and raises no change notification.
            if (value >= 0 && value < EndTime) SetProperty(ref _startTime, value);
        }
    }

    public double EndTime
    {
        get => _endTime;
        set
        {
            if (value > StartTime && value <= TrialDuration) SetProperty(ref _endTime, value);
        }
    }

    public Evrelix.FileReader.ReportLayout.Input.ITimeFilter GetTimeFilter() => new Evrelix.FileReader.ReportLayout.Input.TimeSpanFilter(StartTime, EndTime);
}
