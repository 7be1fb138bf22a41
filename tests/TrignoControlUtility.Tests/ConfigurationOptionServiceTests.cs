/*
 * Tests ConfigurationOptionService, which selects values across interdependent options. A selected
 * value blocks the values it excludes in other options, and selecting it again clears it and lifts
 * those blocks. With autocomplete, an option left with one unblocked value is filled in. The last
 * test checks how fills chain: a value blocked by an earlier fill is never chosen for a later
 * option.
 */
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Service.TrignoRf;

namespace TrignoControlUtility.Tests;

public class ConfigurationOptionServiceTests
{
    // Two options: choosing EMG rate 2148 excludes ACC rate 370, leaving 148 as the only choice.
    private static (ConfigurationOptionModel emg, ConfigurationOptionModel acc, ConfigurationValueModel fast, ConfigurationValueModel high, ConfigurationValueModel low) Options()
    {
        var emg = new ConfigurationOptionModel("emgRate");
        var acc = new ConfigurationOptionModel("accRate");
        var fast = emg.AddValue("2148");
        emg.AddValue("1926");
        var high = acc.AddValue("370");
        var low = acc.AddValue("148");
        fast.AddBlockedValue(high);
        return (emg, acc, fast, high, low);
    }

    [Fact]
    public void Selecting_a_value_blocks_what_it_excludes_and_autocomplete_fills_the_single_choice_left()
    {
        var (emg, acc, fast, high, low) = Options();
        var service = new ConfigurationOptionService(new[] { emg, acc }, doAutocomplete: true);

        // A single selection both blocks 370 and, through autocomplete, fills accRate.
        service.SelectValue(fast);

        Assert.Same(fast, emg.SelectedValue);
        Assert.True(high.IsBlocked);
        // 148 is the only value of accRate left unblocked, so autocomplete chose it.
        Assert.Same(low, acc.SelectedValue);
    }

    [Fact]
    public void Selecting_a_clearable_value_again_clears_it_and_lifts_its_blocks()
    {
        var (emg, acc, fast, high, _) = Options();
        var service = new ConfigurationOptionService(new[] { emg, acc }, doAutocomplete: false);

        service.SelectValue(fast);
        // Selecting the same value a second time acts as a toggle.
        service.SelectValue(fast);

        Assert.Null(emg.SelectedValue);
        Assert.False(high.IsBlocked);
    }

    [Fact]
    public void Autocomplete_does_not_fill_a_later_option_with_a_value_blocked_by_an_earlier_fill()
    {
        var bandwidth = new ConfigurationOptionModel("bandwidth");
        var emg = new ConfigurationOptionModel("emgRate");
        var acc = new ConfigurationOptionModel("accRate");
        var wide = bandwidth.AddValue("10-850");
        bandwidth.AddValue("20-450");
        var fast = emg.AddValue("2148");
        var slow = emg.AddValue("1926");
        var high = acc.AddValue("370");
        var low = acc.AddValue("148");
        wide.AddBlockedValue(slow);
        wide.AddBlockedValue(low);
        fast.AddBlockedValue(high);
        var service = new ConfigurationOptionService(new[] { bandwidth, emg, acc }, doAutocomplete: true);

        // The wide bandwidth blocks 1926 and 148, so emgRate is left with 2148 and gets filled.
        // That fill blocks 370, which leaves accRate nothing to choose.
        service.SelectValue(wide);

        Assert.Same(fast, emg.SelectedValue);
        // accRate stays empty rather than getting 148, which wide still blocks.
        Assert.Null(acc.SelectedValue);
    }
}
