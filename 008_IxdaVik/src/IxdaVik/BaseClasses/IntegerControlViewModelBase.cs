/*
 * Keeps three integer counters and their sum in step. Setting any counter through its property
 * recomputes CounterSum, which notifies only when the total actually changes.
 */
namespace IxdaVik.BaseClasses;

public class IntegerControlViewModelBase : PropertyChangedBase
{
    #region Private Fields

    private int _counterA;
    private int _counterB;
    private int _counterC;
    private int _counterSum;

    #endregion

    #region Constructors

    public IntegerControlViewModelBase()
    {
        _counterA = 0;
        _counterB = 0;
        _counterC = 0;
        _counterSum = _counterA + _counterB + _counterC;
    }

    #endregion

    #region Public Properties

    public int CounterSum
    {
        get => _counterSum;
        // A direct assignment here is replaced by the computed total the next time any counter is
        // set.
        set => SetProperty(ref _counterSum, value);
    }

    public int CounterA
    {
        get => _counterA;
        set
        {
            SetProperty(ref _counterA, value);
            UpdateSum();
        }
    }

    public int CounterB
    {
        get => _counterB;
        set
        {
            SetProperty(ref _counterB, value);
            UpdateSum();
        }
    }

    public int CounterC
    {
        get => _counterC;
        set
        {
            SetProperty(ref _counterC, value);
            UpdateSum();
        }
    }

    #endregion

    #region Public Methods

    public void UpdateSum()
    {
        // Reads through the getters. For example, with A at 2 and B at 3, setting C to 5 gives 10.
        CounterSum = CounterA + CounterB + CounterC;
    }

    #endregion
}
