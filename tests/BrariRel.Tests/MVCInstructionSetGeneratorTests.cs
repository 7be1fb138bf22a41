/*
 * Tests MVCInstructionSetGenerator, which turns rest and contraction settings into an instruction
 * set that can be queried by time, and InstructionRegionManager, which groups the samples given
 * with each instruction into regions and reduces each region with a calculator. Rest regions
 * reduce to a mean, active regions to a peak, and either can first drop a fraction of values from
 * each end.
 */
using BrariRel.Utility.Enums;
using BrariRel.Utility.Instructions;
using BrariRel.ViewModel.Instructions;

namespace BrariRel.Tests;

public class MVCInstructionSetGeneratorTests
{
    [Fact]
    public void Default_settings_give_rest_contract_rest_timing_with_an_open_end()
    {
        var set = new MVCInstructionSetGenerator().Generate();

        Assert.Equal(34, set.RequiredStreamLength);
        // The text counts the period's remaining seconds: at 0 it reads 6, and at 8.5, half a
        // second before the rest that starts at 9, it reads 1.
        Assert.Equal("REST : 6 seconds", set.GetInstruction(0).Instruction);
        Assert.Equal(MVCInstructionType.Active, set.GetInstruction(6).Type);
        Assert.Equal("CONTRACT : 1 seconds", set.GetInstruction(8.5).Instruction);
        Assert.Equal(MVCInstructionType.Rest, set.GetInstruction(9).Type);
        // A time far past RequiredStreamLength still gets a rest instruction instead of failing,
        // which is the open end.
        Assert.Equal("REST : 1 seconds", set.GetInstruction(1000).Instruction);
    }

    [Fact]
    public void Fewer_than_two_contractions_or_an_empty_period_is_refused()
    {
        // Both an instruction set with a single contraction and a period of length 0 make Generate
        // throw.
        Assert.Throws<InvalidOperationException>(() => new MVCInstructionSetGenerator { NumContractions = 1 }.Generate());
        var generator = new MVCInstructionSetGenerator();
        generator.RestPeriodSettings = new() { Text = "REST", Length = 0 };
        Assert.Throws<InvalidOperationException>(() => generator.Generate());
    }

    [Fact]
    public void Regions_average_rest_and_keep_the_peak_of_each_contraction()
    {
        var manager = new InstructionRegionManager();
        manager.HandleInstruction(new MVCInstructionViewModel("r", 0, 1, MVCInstructionType.Rest), new[] { 1.0, 3.0 });
        // This rest directly follows another rest, so it joins the same region. The later rest
        // after the contraction starts a second region, which is why there are 2 rest regions and
        // the first averages (1 + 3 + 5) / 3 = 3.
        manager.HandleInstruction(new MVCInstructionViewModel("r", 1, 2, MVCInstructionType.Rest), new[] { 5.0 });
        manager.HandleInstruction(new MVCInstructionViewModel("a", 2, 3, MVCInstructionType.Active), new[] { 2.0, 9.0, 4.0 });
        manager.HandleInstruction(new MVCInstructionViewModel("r", 3, 4, MVCInstructionType.Rest), new[] { 7.0 });

        var rest = manager.GetRegionsByType(MVCInstructionType.Rest);
        Assert.Equal(2, rest.Length);
        Assert.Equal(3.0, rest[0].Calculator.CalculateResult());
        Assert.Equal(9.0, manager.GetRegionsByType(MVCInstructionType.Active).Single().Calculator.CalculateResult());
    }

    [Fact]
    public void Trimmed_results_keep_small_regions_and_drop_a_tenth_from_each_end()
    {
        var manager = new InstructionRegionManager();
        manager.HandleInstruction(new MVCInstructionViewModel("r", 0, 1, MVCInstructionType.Rest), new[] { 1.0, 3.0 });
        manager.HandleInstruction(new MVCInstructionViewModel("a", 1, 2, MVCInstructionType.Active), new[] { 50.0, 2, 3, 4, 5, 6, 7, 8, 9, 10, 1 });

        // A tenth of 2 values is less than one value, so the rest region drops nothing and
        // averages to 2. A tenth of 11 values drops one value at each end, 50 and 1, so the
        // largest remaining value in the active region is 10.
        Assert.Equal(2.0, manager.GetRegionsByType(MVCInstructionType.Rest).Single().Calculator.CalculateResult(0.1));
        Assert.Equal(10.0, manager.GetRegionsByType(MVCInstructionType.Active).Single().Calculator.CalculateResult(0.1));
    }
}
