/*
 * Checks how the data point view models report input errors, through HasValidationError and
 * through the indexer, which gives the error message for a property name.
 */
using BrariRel.Model;
using BrariRel.ViewModel.DataPoints;

namespace BrariRel.Tests;

public class DataPointValidationTests
{
    [Fact]
    public void A_non_numeric_input_is_an_error_and_shows_as_unknown_in_the_mapping()
    {
        var point = new ManuallyEnteredDataPointViewModel(new DataPointModel { InputValue = 1, OutputValue = 2 }, "mV");
        point.OutputUnit = "deg";
        Assert.False(point.HasValidationError);

        // Text that is not a number makes the point invalid, and the mapping display then shows ?
        // for the input while keeping the output value with the output unit set above.
        point.InputValue = "abc";

        Assert.True(point.HasValidationError);
        Assert.Equal("Please enter a valid decimal", point[nameof(point.InputValue)]);
        Assert.Equal("(?, 2 deg)", point.InOutMappingDisplay);
    }

    [Fact]
    public void A_collected_point_without_input_asks_for_a_value_and_a_blank_name_is_refused()
    {
        var point = new CollectedDataPointViewModel(new DataPointModel { OutputValue = 0 }, "mV");

        // A collected point built from a model with no input value reports the empty-text error
        // before anything is entered, and a name of only spaces gets the same message.
        Assert.Equal("Text cannot be empty", point[nameof(point.InputValue)]);
        point.Name = "  ";
        Assert.Equal("Text cannot be empty", point[nameof(point.Name)]);
    }
}
