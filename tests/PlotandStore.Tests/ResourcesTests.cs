using System.Reflection;
using Plot_and_Store.Properties;

namespace PlotandStore.Tests;

/// <summary>
/// Each string of the program's resources is looked up under a key the resource file holds.
/// </summary>
public class ResourcesTests
{
    [Fact]
    public void EveryStringKeyIsInTheResourceFile()
    {
        var missing = typeof(Resources).GetProperties(BindingFlags.Public | BindingFlags.Static)
            .Where(property => property.PropertyType == typeof(string) && property.GetValue(null) is null)
            .Select(property => property.Name);

        Assert.Empty(missing);
    }
}
