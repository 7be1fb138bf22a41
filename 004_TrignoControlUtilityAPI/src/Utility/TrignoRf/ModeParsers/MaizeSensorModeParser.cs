/*
 * Parses Maize sensor mode strings. ParseMode sends each string to ParseMaizeMode, which splits it
 * into '|'-separated blocks and space-separated tokens, fills a settings dictionary and collects
 * source names. It then maps those names through ConfigurationSourceConverter and wraps the result
 * in a ParsedSampleModeModel. Tokens are read left to right, and a running signal type decides
 * which key a number lands on, so token order matters. An unrecognised token or a setting given
 * twice makes the parse throw.
 */
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.Converters;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;
using TrignoControlUtility_API.Utility.TrignoRf.ModeStringConverter;
using System.Linq;
using System;
using System.Collections.Generic;

namespace TrignoControlUtility_API.Utility.TrignoRf.ModeParsers
{
    internal class MaizeSensorModeParser : TrignoSensorModeParser
    {
        #region Constants

        /// <summary>
        /// Separates configuration blocks. One trailing delimiter is dropped before splitting, and
        /// empty blocks left by doubled delimiters are skipped.
        /// </summary>
        private const char MODE_CONFIG_DELIMITER = '|';

        #endregion

        #region Members

        /// <summary>
        /// One converter instance, shared by every model this class returns.
        /// </summary>
        private static readonly ISimplifiedModeStringConverter _simplifiedModeStringConverter = new SimplifiedModeStringConverter();

        #endregion

        #region Functions

        public override ParsedSampleModeModel ParseMode(string mode)
        {
            return ParseMaizeMode(mode);
        }

        private ParsedSampleModeModel ParseMaizeIMUTestMode(string mode)
        {
            var configurations = new Dictionary<string, string>()
                {
                    { "test", mode.Contains("normal") ? "normal" : "on int refset enabled" },
                };

            var parsedSources = new string[] { "imu_self-test" };

            return new ParsedSampleModeModel(mode, configurations, parsedSources, _simplifiedModeStringConverter);
        }

        private ParsedSampleModeModel ParseMaizeTestMode(string mode)
        {
            var configurations = new Dictionary<string, string>();

            var parsedSources = new string[] { "test" };

            switch (mode)
            {
                case "Identify mode - blink LED white, no data":
                    configurations.Add("mode", "Identify (1000)");
                    break;
                case "Export fault log":
                    configurations.Add("mode", "Export Fault (1001)");
                    break;
                case "Set fault log erase flag, no data":
                    configurations.Add("mode", "Set Fault (1002)");
                    break;
                case "Clear fault log erase flag, no data":
                    configurations.Add("mode", "Clear Fault (1003)");
                    break;
                case "Analog data - no ADS fault (16ch, 1000Hz, 17bits, local EC, RLD off, G=1, DC-500Hz, normal input)":
                    configurations.Add("mode", "No ADS Fault (1004)");
                    break;
                case "LED color test, no data":
                    configurations.Add("mode", "LED Color (1005)");
                    break;
                case "Keep-alive mode, no data":
                    configurations.Add("mode", "Keep-alive (1023)");
                    break;
                default: throw new Exception($"UNKNOWN MODE: Failed to parse \"{mode}\"");
            }

            return new ParsedSampleModeModel(mode, configurations, parsedSources, _simplifiedModeStringConverter);
        }

        private ParsedSampleModeModel ParseMaizeMode(string mode)
        {
            // Keys are added with Dictionary.Add, so a repeated setting with the same key throws
            // ArgumentException.
            var configurations = new Dictionary<string, string>();
            // EMG is assumed present; acc, gyro and rms are added only when their tokens appear.
            var parsedSources = new HashSet<string> { "emg" };

            // Prefix for the channel, rate and bit keys. It switches to acc, gyro or rms when
            // those tokens are met, so "16g 148Hz" yields accRange 16 and accRate 148.
            var signalType = "emg";

            var blockMode = mode;
            if (mode[^1] == MODE_CONFIG_DELIMITER)
                blockMode = mode[..^1];

            var modeBlocks = blockMode.Split(MODE_CONFIG_DELIMITER);

            foreach (var modeBlock in modeBlocks)
            {
                if (modeBlock == "")
                    continue;

                var tokens = modeBlock.Trim().Split(" ");
                for (var tokenIndex = 0; tokenIndex < tokens.Length; tokenIndex++)
                {
                    var token = tokens[tokenIndex];
                    // A token starting with a digit carries a number and a unit. ReadDigits takes
                    // the number, including '-' and '.', and leaves tokenCursor on the unit, so
                    // "1000Hz" splits into "1000" and "Hz".
                    if (token.Length > 0 && IsDigit(token[0]))
                    {
                        var tokenCursor = 0;
                        var value = ReadDigits(token, ref tokenCursor);
                        // Each matched unit ends with continue, which moves on to the next token
                        // of the for loop rather than only leaving the switch.
                        switch (token[tokenCursor..])
                        {
                            case "ch":
                                configurations.Add($"{signalType}Channels", value);
                                continue;
                            // A number with a dash and no unit is a band, so "20-500" gives
                            // bandwidth 20-500.
                            case "" when value.Contains('-'):
                                configurations.Add("bandwidth", value);
                                continue;
                            case "Hz":
                                configurations.Add($"{signalType}Rate", value);
                                continue;
                            case "bit":
                                configurations.Add($"{signalType}Bits", value);
                                continue;
                            case "g":
                                signalType = "acc";
                                parsedSources.Add(signalType);
                                configurations.Add($"{signalType}Range", value);
                                continue;
                            case "dps":
                                signalType = "gyro";
                                parsedSources.Add(signalType);
                                configurations.Add($"{signalType}Range", value);
                                continue;
                            // Milliseconds count only after an RMS token. Otherwise "ms" falls
                            // through and the token is rejected below.
                            case "ms" when signalType == "rms":
                                configurations.Add("rmsWindow", value);
                                continue;
                        }

                        // A number followed by a comma list is a channel selection and is stored
                        // whole: "1,2,3" gives activeChannels 1,2,3.
                        if (token[tokenCursor..].StartsWith(','))
                        {
                            configurations.Add("activeChannels", token);
                            continue;
                        }

                        throw new Exception($"UNKNOWN TOKEN: Failed to parse \"{token[tokenCursor..]}\" in token \"{token}\"\rMODE: \"{mode}\"");
                    }

                    var tokenCursorOut = 0;
                    switch (token)
                    {
                        case "RMS":
                            signalType = "rms";
                            parsedSources.Add(signalType);
                            continue;
                        // Matches only when the whole block is exactly "NO SINC". The index bump
                        // skips the SINC token so it does not also set sinc on.
                        case "NO" when tokens.Length == 2 && tokens[1] == "SINC":
                            tokenIndex++;
                            configurations.Add("sinc", "off");
                            continue;
                        case "SINC":
                            configurations.Add("sinc", "on");
                            continue;
                        case "LEC":
                            configurations.Add("ec", "local");
                            continue;
                        case "DEC":
                            configurations.Add("ec", "distal");
                            continue;
                        case "RLD":
                        case "RLDMID":
                        case "RLDVBIAS":
                        case "VBIAS":
                            configurations.Add("rld", token);
                            continue;
                        case "MON1":
                            configurations.Add("rldMon", "on");
                            continue;
                    }

                    switch (token)
                    {
                        // These two-word blocks store the untrimmed block text as the channel
                        // selection, and the index bump skips the second word.
                        case "center" when tokens.Length == 2 && tokens[1] == "columns":
                        case "top" when tokens.Length == 2 && tokens[1] == "rows":
                            tokenIndex++;
                            configurations.Add("activeChannels", modeBlock);
                            continue;
                    }

                    // Reading starts at index 2, skipping the G and one separator, so "G=1" gives
                    // gain 1. A token with nothing at index 2 throws when sliced.
                    if (token.Length > 0 && token[0] == 'G')
                    {
                        tokenCursorOut = 2;
                        configurations.Add("gain", ReadDigits(token, ref tokenCursorOut));
                        continue;
                    }

                    // Skips the three characters "DC-" and keeps the rest as the upper limit, so
                    // "DC-500" gives bandwidth DC-500.
                    if (token.StartsWith("DC"))
                    {
                        tokenCursorOut = 3;
                        configurations.Add("bandwidth", "DC-" + ReadDigits(token, ref tokenCursorOut));
                        continue;
                    }

                    throw new Exception($"UNKNOWN TOKEN: Failed to parse \"{token}\" in configuration \"{modeBlock}\"\rMODE: \"{mode}\"");
                }
            }

            // With no extra sensor, the channel count decides the source: emgChannels 16 gives
            // emg_16_ch and so EMG_16_CH. Without a channel token the lookup throws
            // KeyNotFoundException, and an unlisted count such as 12 ends as UNKNOWN.
            if (parsedSources.Count == 1 && parsedSources.Contains("emg"))
            {
                parsedSources.Remove("emg");
                parsedSources.Add($"emg_{configurations["emgChannels"]}_ch");
            }

            // The array follows the set's enumeration order, and the converter compares position
            // by position. The sources must therefore come out in its table order, for example
            // emg, rms, acc, gyro for RMS_IMU.
            var sources = ConfigurationSourceConverter.ToSourceValue([.. parsedSources]);
            // Only the 16-channel EMG source gets rldMon off as a default, and only when no MON1
            // token has already set it.
            if (sources == ConfigurationSource.EMG_16_CH)
            {
                AddDefaultPair(configurations, "rldMon", "off");
            }

            return new ParsedSampleModeModel(mode, configurations, sources, _simplifiedModeStringConverter);
        }

        #endregion
    }
}
