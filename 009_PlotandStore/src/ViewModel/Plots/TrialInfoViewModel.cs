/*
 * Pairs a trial name with a replaceable stream timer.
 */
using IxdaVik.BaseClasses;

namespace Plot_and_Store.ViewModel.Plots;

public class TrialInfoViewModel : PropertyChangedBase
{
    /// <summary>
    /// Starts as a fixed 0-second timer, shown as 00:00:00, until a live timer is assigned.
    /// </summary>
    private StreamTimerViewModel _streamTimer = new StreamTimerViewModel(0);

    public TrialInfoViewModel(string trialName)
    {
        TrialName = trialName;
    }

    public string TrialName { get;}
    
    public StreamTimerViewModel StreamTimer
    {
        get => _streamTimer;
        set => SetProperty(ref _streamTimer, value);
    }
}
