/*
 * Checks CommonValidationRules on blank text, number parsing and file names, with one accepted and
 * one rejected input each.
 */
using IxdaVik.ValidationRules;

namespace WpfToolkit.Tests;

public class CommonValidationRulesTests
{
    private readonly CommonValidationRules _rules = new();

    [Fact]
    public void Rules_reject_blank_input_non_numbers_and_invalid_file_names()
    {
        // Whitespace alone counts as empty.
        Assert.True(_rules.IsEmptyInput("   "));
        Assert.False(_rules.IsEmptyInput("a"));
        Assert.True(_rules.IsDoubleType("1.5"));
        Assert.False(_rules.IsDoubleType("1.5x"));
        Assert.True(_rules.IsValidFileName("trial 1"));
        // A slash is rejected; a space is not.
        Assert.False(_rules.IsValidFileName("trial/1"));
    }
}
