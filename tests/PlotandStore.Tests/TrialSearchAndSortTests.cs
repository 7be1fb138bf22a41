/*
 * Tests two things. The trial search filter matches a substring case-insensitively and matches
 * everything once cleared. NumericStringComparer compares digit runs by numeric value and puts
 * letters before numbers unless NumbersBeforeLetters is set.
 */
using Evrelix.FileManager.FileManagement.Model;
using Plot_and_Store.Utility.Comparers;
using Plot_and_Store.Utility.Filters;

namespace PlotandStore.Tests;

public class TrialSearchAndSortTests
{
    [Fact]
    public void SearchMatchesPartOfTheNameInAnyCase_ClearedSearchMatchesAll()
    {
        var trials = new[] { new Trial("Squat Left"), new Trial("squat right"), new Trial("Gait") }.AsQueryable();
        var rule = new StringFilterRule("Search") { FilterValue = "SQUAT" };

        // SQUAT matches both Squat and squat, and Gait is left out.
        Assert.Equal(new[] { "Squat Left", "squat right" }, rule.ApplyFilter(trials).Select(t => t.Name));

        rule.ClearFilter();
        Assert.Equal(3, rule.ApplyFilter(trials).Count());
    }

    [Fact]
    public void NamesSortWithTheirNumbersComparedAsNumbers()
    {
        var names = new List<string> { "Sensor 10", "sensor 2", "Sensor 1", "Sensor B", "Sensor 02a" };

        names.Sort(new NumericStringComparer());
        // Case is ignored, and 02a follows 2 because the numbers are equal and the extra letter
        // breaks the tie.
        Assert.Equal(new[] { "Sensor B", "Sensor 1", "sensor 2", "Sensor 02a", "Sensor 10" }, names);

        names.Sort(new NumericStringComparer { NumbersBeforeLetters = true });
        Assert.Equal(new[] { "Sensor 1", "sensor 2", "Sensor 02a", "Sensor 10", "Sensor B" }, names);
    }
}
