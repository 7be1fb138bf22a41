/*
 * The trial list's filter, combining date range, tag, name search and advanced-search rules. The
 * rules never re-run a query themselves. Instead the commands here raise FilterParametersChanged,
 * and a subscriber applies FilterRules to its trial query. Clearing the search resets only the
 * name rule, while clearing filters resets every rule, and each action ends with one change
 * notification.
 */
using Evrelix.FileManager.FileManagement.Model;
using IxdaVik.Commands;
using Plot_and_Store.Properties;
using System.Windows.Input;

namespace Plot_and_Store.Utility.Filters.TrialSelection;
public class TrialFilter : Filter<Trial>
{
    public TrialFilter(Func<string, TagFilterRule> tagFilterRuleFactory) : base()
    {
        DateRangeFilter = new DateRangeFilterRule(Resources.CollectionDate);
        TagFilter = tagFilterRuleFactory(Resources.Tags);
        SearchFilter = new StringFilterRule(Resources.Search);
        // This command must be created before the advanced rule below, because that rule keeps the
        // command it receives. Creating it later would hand that rule null.
        ApplyFiltersCommand = new DelegateCommand(OnApplyFilters);
        // The advanced search's Search button applies the filters like the Apply button.
        AdvancedSearchFilter = new AdvancedSearchFilterRule(Resources.AdvancedSearch, ApplyFiltersCommand);

        FilterRules = [ DateRangeFilter, TagFilter, SearchFilter, AdvancedSearchFilter];

        IsFilterEnabled = true;

        ApplySearchCommand = new DelegateCommand(OnApplySearch);
        ClearSearchCommand = new DelegateCommand(OnClearSearch);
        ClearFiltersCommand = new DelegateCommand(OnClearFilters);
    }

    public DateRangeFilterRule DateRangeFilter { get; }
    public TagFilterRule TagFilter { get; }
    public StringFilterRule SearchFilter { get; }
    public AdvancedSearchFilterRule AdvancedSearchFilter { get; }
    public ICommand ApplySearchCommand { get; }
    public ICommand ClearSearchCommand { get; }
    public ICommand ApplyFiltersCommand { get; }
    public ICommand ClearFiltersCommand { get; }

    public override IEnumerable<IFilterRule<Trial>> FilterRules { get; }

    private void OnApplySearch(object? arg)
    {
        RaiseFilterParametersChanged();
    }

    private void OnClearSearch(object? arg)
    {
        SearchFilter.ClearFilter();
        RaiseFilterParametersChanged();
    }

    private void OnApplyFilters(object? arg)
    {
        RaiseFilterParametersChanged();
    }

    private void OnClearFilters(object? arg)
    {
        // This leaves the advanced panel's expanded state as it was.
        FilterRules.ToList().ForEach(r => r.ClearFilter());
        RaiseFilterParametersChanged();
    }
}
