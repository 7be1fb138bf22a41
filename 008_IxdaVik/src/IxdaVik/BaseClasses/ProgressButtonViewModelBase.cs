/*
 * Drives a timed progress button. The start command resets the countdown to Duration and starts a
 * one-second WinForms timer that decrements the remaining seconds into TimerText. It also starts a
 * background thread that steps PercentComplete once per second. ProgressEnabled turns Visible at
 * start and Hidden when the countdown reaches zero. Invoking the command while the timer runs only
 * stops the timer.
 */
using IxdaVik.Commands;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using _Timer = System.Windows.Forms.Timer;

namespace IxdaVik.BaseClasses;

public class ProgressButtonViewModelBase : PropertyChangedBase
{
    private const int DEFAULT_DURATION = 10;
    private static string DEFAULT_BUTTON_TEXT => Evrelix.WpfToolkit.Properties.Resources.Preview;

    private double _percentComplete;
    private _Timer _timer;
    private int _remainingSeconds;
    private int _duration;
    private DelegateCommand _startTimerCommand;
    private string _progressButtonText;
    private string _timerText;
    private Visibility _progressEnabled;

    public ProgressButtonViewModelBase()
    {
        _timer = new _Timer();
        _timer.Interval = 1000;
        _timer.Tick += tickTimer;
        _remainingSeconds = 0;

        _startTimerCommand = new DelegateCommand(StartTimer, CanStartTimer);

        _progressButtonText = DEFAULT_BUTTON_TEXT;
        _duration = DEFAULT_DURATION;
        _percentComplete = 0;
        _progressEnabled = Visibility.Hidden;
    }

    public ICommand StartTimerCommand => _startTimerCommand;
    public string ProgressButtonText
    {
        get => _progressButtonText;
        set
        {
            SetProperty(ref _progressButtonText, value);
            _startTimerCommand.InvokeCanExecuteChanged();
        }
    }
    public string TimerText
    {
        get => _timerText;
        set => SetProperty(ref _timerText, value);
    }
    public double PercentComplete
    {
        get => _percentComplete;
        private set => SetProperty(ref _percentComplete, value);
    }
    public int Duration
    {
        get => _duration;
        set => SetProperty(ref _duration, value);
    }
    public Visibility ProgressEnabled
    {
        get => _progressEnabled;
        private set => SetProperty(ref _progressEnabled, value);
    }

    private void tickTimer(object? sender, EventArgs e)
    {
        // With Duration 10, ten ticks show 9 down to 0, and then the timer stops.
        _remainingSeconds--;

        TimerText = _remainingSeconds.ToString();

        if (_remainingSeconds == 0)
        {
            _timer.Stop();
            ProgressEnabled = Visibility.Hidden;
        }
    }
    private void StartTimer(object obj)
    {
        if (!_timer.Enabled)
        {
            // Progress values are elapsed seconds from 0 through Duration inclusive, not a 0 to
            // 100 scale. The loop sets Duration plus one values and assigns them from a non-UI
            // thread.
            _remainingSeconds = Duration;
            PercentComplete = 0;
            _timer.Start();

            TimerText = _remainingSeconds.ToString();

            ProgressEnabled = Visibility.Visible;
            Thread updateProgressBarThread = new Thread(new ThreadStart(() =>
            {
                for (int i = 0; i <= Duration; i++)
                {
                    PercentComplete = i;
                    Thread.Sleep(1000);
                }
            }));
            updateProgressBarThread.Start();
        }
        else
        {
            // Stopping leaves _remainingSeconds and ProgressEnabled unchanged and does not end the
            // progress thread.
            _timer.Stop();
        }
    }
    private bool CanStartTimer(object obj)
    {
        // Enabled only when the remaining count is zero. The command re-queries this only when
        // ProgressButtonText is set.
        return _remainingSeconds == 0;
    }
}
