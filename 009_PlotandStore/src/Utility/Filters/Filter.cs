/*
 * Base class for a filter made of several rules over T. Subclasses supply the rule list and call
 * RaiseFilterParametersChanged when the criteria should be applied again, which notifies any
 * FilterParametersChanged subscribers.
 */
using IxdaVik.BaseClasses;

namespace Plot_and_Store.Utility.Filters;
public abstract class Filter<T> : PropertyChangedBase
{
    public event EventHandler? FilterParametersChanged;

    public abstract IEnumerable<IFilterRule<T>> FilterRules { get; }

    private bool _isFilterEnabled;
    public bool IsFilterEnabled
    {
        get => _isFilterEnabled;
        protected set => SetPropertyQuiet(ref _isFilterEnabled, value);
    }

    protected void RaiseFilterParametersChanged()
    {
        FilterParametersChanged?.Invoke(this, EventArgs.Empty);
    }
}
