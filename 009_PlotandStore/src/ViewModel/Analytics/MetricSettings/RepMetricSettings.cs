/*
 * Keeps a 1-based, inclusive rep range inside MinRepCount..MaxRepCount and uses it to choose that
 * slice of event regions or to build a reps filter. StartRep is clamped to MinRepCount..EndRep and
 * EndRep to StartRep..MaxRepCount, and each setter recomputes RepCount.
 */
using IxdaVik.BaseClasses;
using Plot_and_Store.Model.Analytics;

namespace Plot_and_Store.ViewModel.Analytics.MetricSettings;

/// <summary>
/// A metric setting for report generation that determines the number of reps
/// from a selected marker group
/// </summary>
internal class RepMetricSettings : PropertyChangedBase, IMetricSettings
{
    private int _minRepCount;
    private int _maxRepCount;
    private int _repCount;
    private int _endRep;
    private int _startRep;
    public RepMetricSettings()
    {
        _minRepCount = 1;
        _maxRepCount = 1;

        _startRep = _minRepCount;
        _endRep = _maxRepCount;
        _repCount = _endRep - _startRep + 1;
    }

    public int MinRepCount
    {
        get => _minRepCount;
        set => SetProperty(ref _minRepCount, value);
    }
    
    public int MaxRepCount
    {
        get => _maxRepCount;
        set 
        {
            // If changed, always default to the max
            if (SetProperty(ref _maxRepCount, value))
            {
                // StartRep must drop before EndRep moves. Otherwise Math.Clamp gets a lower bound
                // above its upper one and throws. For example, with start 8 and a new max of 5,
                // start becomes 5 first, then end clamps to 5.
                if (StartRep > value)
                    StartRep = value;
                EndRep = value;
            }
        }
    }
    public int StartRep
    {
        get => _startRep;
        set
        {
            // Math.Clamp throws if MinRepCount is above EndRep, so the bounds must already be
            // ordered.
            SetProperty(ref _startRep, Math.Clamp(value, MinRepCount, EndRep));
            UpdateRepCount();
        }
    }
    public int EndRep
    {
        get => _endRep;
        set
        {
            SetProperty(ref _endRep, Math.Clamp(value, StartRep, MaxRepCount));
            UpdateRepCount();
        }
    }
    
    public int RepCount
    {
        get => _repCount;
        set => SetProperty(ref _repCount, value);
    }

    /// <summary>
    /// For example, start 2 and end 4 skip 1 region and take 3, which keeps regions 2, 3 and 4.
    /// </summary>
    public IEnumerable<(double start, double stop)> FilterMetrics(IEnumerable<(double start, double stop)> times) =>
        times
            .Skip(_startRep - 1).Take(_endRep - _startRep + 1);

    private void UpdateRepCount() => RepCount = EndRep - StartRep + 1;

    public (double startOffset, double endOffset) GetBounds() => (-1, -1);

    public Evrelix.FileReader.ReportLayout.Input.ITimeFilter GetTimeFilter() => new Evrelix.FileReader.ReportLayout.Input.RepsFilter(StartRep, EndRep);
}
