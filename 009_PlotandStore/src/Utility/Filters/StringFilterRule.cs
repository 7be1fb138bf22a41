/*
 * A trial filter rule that keeps trials whose names contain the entered text, ignoring case.
 */
using Evrelix.FileManager.FileManagement.Model;
using IxdaVik.BaseClasses;

namespace Plot_and_Store.Utility.Filters;
public class StringFilterRule : PropertyChangedBase, IFilterRule<Trial>
{
    public StringFilterRule(string labelText)
    {
        LabelText = labelText;
    }

    public string LabelText { get; }

    private string? _filterValue;
    public string? FilterValue
    {
        get => _filterValue;
        set => SetProperty(ref _filterValue, value);
    }

    public IQueryable<Trial> ApplyFilter(IQueryable<Trial> query)
    {
        // Only null turns the rule off. The empty string that ClearFilter sets still runs the
        // Where clause, and every name contains the empty string.
        if (FilterValue is null)
        {
            return query;
        }

        // The value is lowercased once here, so the query captures a plain string.
        string lowercaseFilterValue = FilterValue.ToLower();

        return query.Where(t => t.Name.ToLower().Contains(lowercaseFilterValue));
    }

    public void ClearFilter()
    {
        FilterValue = "";
    }
}
