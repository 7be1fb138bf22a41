/*
 * Checks that TrignoSensorModeParser turns a mode string into a source and a map of named
 * settings, once for a plain EMG string and once for a fixed Avanti special mode.
 */
using TrignoControlUtility_API.Utility.TrignoRf.Enums;
using TrignoControlUtility_API.Utility.TrignoRf.ModeParsers;
using TrignoControlUtility_API.Utility.TrignoRf.ModeParsers.SpecialModes;

namespace TrignoControlUtility.Tests;

public class ModeParserTests
{
    [Fact]
    public void A_trigno_mode_string_gives_its_source_rate_doubled_range_and_bandwidth()
    {
        var mode = new TrignoSensorModeParser().ParseMode("EMG raw (1926Hz), +/-11mV, 20-450Hz");

        Assert.Equal(ConfigurationSource.EMG, mode.SourceValue);
        Assert.Equal("1926", mode.Configurations["emgRate"]);
        // The string gives plus or minus 11 mV, so the expected range is the full span, 11 × 2 =
        // 22.
        Assert.Equal("22", mode.Configurations["emgRange"]);
        Assert.Equal("20-450", mode.Configurations["bandwidth"]);
    }

    [Fact]
    public void The_avanti_analog_out_mode_is_an_analog_out_source_with_fixed_settings()
    {
        var mode = new TrignoSensorModeParser().ParseMode(AvantiSpecialModes.AnalogOutGyroMode);

        Assert.Equal(ConfigurationSource.ANALOG_OUT, mode.SourceValue);
        Assert.Equal("GYRO", mode.Configurations["imuSource"]);
        // The label is compared whole, so any change in spacing or separators fails this test.
        Assert.Equal("EMG 1926Hz (11mv) | GYRO 148Hz (2000dps)", mode.SimplifiedModeString);
    }
}
