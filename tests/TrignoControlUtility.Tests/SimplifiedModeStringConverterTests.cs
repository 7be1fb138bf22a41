/*
 * Checks that SimplifiedModeStringConverter builds a short label from rate settings and a source,
 * with the RMS prefix on the EMG part and not on the ACC part.
 */
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;
using TrignoControlUtility_API.Utility.TrignoRf.ModeStringConverter;

namespace TrignoControlUtility.Tests;

public class SimplifiedModeStringConverterTests
{
    [Fact]
    public void An_rms_mode_puts_the_rms_prefix_on_the_emg_label_when_another_rate_comes_first()
    {
        // The ACC rate is listed before the EMG rate, matching their order in the expected label.
        var configModels = new Dictionary<string, ConfigurationValueModel>
        {
            ["accRate"] = new ConfigurationValueModel("148"),
            ["emgRate"] = new ConfigurationValueModel("1926"),
        };

        string label = new SimplifiedModeStringConverter().Convert(configModels, ConfigurationSource.RMS_IMU, "RMS mode");

        Assert.Equal("ACC 148Hz | RMS EMG 1926Hz", label);
    }
}
