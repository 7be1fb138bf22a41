/*
 * Parses general Trigno mode strings into a ParsedSampleModeModel of settings and source names,
 * and serves as the base that MaizeSensorModeParser overrides. ParseMode first matches the two
 * exact Avanti analog-output strings and returns fixed models for them. Any other string goes
 * through ParseTrignoMode, a single character scan that tracks parenthesis depth and a current
 * signal type. The protected helpers AddDefaultPair, IsDigit and ReadDigits are shared with the
 * derived parser.
 */
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;
using TrignoControlUtility_API.Utility.TrignoRf.ModeParsers.SpecialModes;
using TrignoControlUtility_API.Utility.TrignoRf.ModeStringConverter;
using System.Globalization;
using System.Linq;
using System;
using System.Collections.Generic;

namespace TrignoControlUtility_API.Utility.TrignoRf.ModeParsers
{
    internal class TrignoSensorModeParser
    {
        #region Members

        /// <summary>
        /// Shared by every model ParseTrignoMode returns; the analog-output models get their own
        /// static text converters instead.
        /// </summary>
        private static readonly ISimplifiedModeStringConverter _simplifiedModeStringConverter = new SimplifiedModeStringConverter();

        #endregion

        #region Functions

        public virtual ParsedSampleModeModel ParseMode(string mode)
        {
            if (mode == AvantiSpecialModes.AnalogOutAccMode)
            {
                // These strings state no EMG rate, so the fixed model supplies emgRate 1926, the
                // IMU source and a fixed summary string.
                return new ParsedSampleModeModel(mode, new Dictionary<string, string>
                {
                    { "imuSource", "ACC" },
                    { "emgRate", "1926" },
                }, ConfigurationSource.ANALOG_OUT, new StaticSimplifiedModeStringConverter("EMG 1926Hz (11mv) | ACC 148Hz (16g)"));
            }

            if (mode == AvantiSpecialModes.AnalogOutGyroMode)
            {
                return new ParsedSampleModeModel(mode, new Dictionary<string, string>
                {
                    { "imuSource", "GYRO" },
                    { "emgRate", "1926" },
                }, ConfigurationSource.ANALOG_OUT, new StaticSimplifiedModeStringConverter("EMG 1926Hz (11mv) | GYRO 148Hz (2000dps)"));
            }

            return ParseTrignoMode(mode);
        }

        private ParsedSampleModeModel ParseTrignoMode(string mode)
        {
            var configurations = new Dictionary<string, string>();
            var parsedSources = new HashSet<string>();

            var scope = 0;

            string signalType = null;

            // Spaces are removed first, so "20-450 Hz" and "20-450Hz" read the same.
            var cleanMode = mode.Replace(" ", "");

            // Letters are matched as three-character windows ending at i, so a non-digit start
            // begins at 2. A digit start also reaches index 2 before the first window, since
            // ReadDigits and the loop increment each move i. An empty or all-space mode throws on
            // cleanMode[0].
            for (var i = IsDigit(cleanMode[0]) ? 0 : 2; i < cleanMode.Length; i++)
            {
                var token = cleanMode[i];
                if (token == '(')
                {
                    scope++;
                    continue;
                }
                if (token == ')')
                {
                    scope--;
                    continue;
                }
                // A top-level comma closes a group, so numbers after it belong to no signal until
                // a new signal word appears.
                if (scope == 0 && token == ',')
                {
                    signalType = null;
                    continue;
                }
                if (IsDigit(token))
                {
                    // Inside one pair of parentheses, an x right before a number marks a gain, so
                    // "(x10)" gives gain 10.
                    if (scope == 1 && cleanMode[i - 1] == 'x')
                    {
                        configurations.Add("gain", ReadDigits(cleanMode, ref i));
                        continue;
                    }

                    // ReadDigits leaves i on the first character of the unit, and the loop's i++
                    // then skips that character. The unit letters are therefore checked here
                    // rather than by the window code.
                    var value = ReadDigits(cleanMode, ref i);
                    // After a "gai" or "odr" word the number is stored under that key, and the
                    // unit checks below still run.
                    if (signalType == "gain" || signalType == "odr")
                    {
                        configurations.Add(signalType, value);
                    }

                    if (i >= cleanMode.Length)
                        break;

                    token = cleanMode[i];
                    var nextToken = cleanMode[i + 1];
                    if (token == '(')
                    {
                        scope++;
                    }
                    else if (token == ')')
                    {
                        scope--;
                    }

                    // Hz goes to the current signal's rate, or to bandwidth when no signal is
                    // active, so ",20-450Hz" gives bandwidth 20-450. After a ski, odr or gain word
                    // the value is dropped.
                    if (token == 'H' && nextToken == 'z')
                    {
                        if (signalType == "emg" || signalType == "acc" || signalType == "gyro" || signalType == "sig" || signalType == "or" || signalType == "push" || signalType == "ekg")
                        {
                            configurations.Add($"{signalType}Rate", value);
                            continue;
                        }
                        if (signalType == null)
                        {
                            configurations.Add("bandwidth", value);
                            continue;
                        }
                        if (signalType == "maxSR")
                        {
                            configurations.Add("maxSR", value);
                            continue;
                        }
                        continue;
                    }

                    // A g unit is an accelerometer range and also switches the group to acc, so
                    // "(+/-16g)" gives accRange 16.
                    if (token == 'g')
                    {
                        configurations.Add("accRange", value);
                        signalType = "acc";
                        parsedSources.Add(signalType);
                        continue;
                    }

                    if (token == 'd' && nextToken == 'p')
                    {
                        configurations.Add("gyroRange", value);
                        signalType = "gyro";
                        parsedSources.Add(signalType);
                        continue;
                    }

                    // Millivolts set a range for each of emg, sig, push and ekg already seen,
                    // doubling it for emg and ekg, with the number parsed in the invariant
                    // culture. So "+/-5.5mV" after EMG gives emgRange 11.
                    if (token == 'm' && nextToken.ToString().ToLowerInvariant() == "v")
                    {
                        foreach (var source in new string[] { "emg", "sig", "push", "ekg" })
                        {
                            if (!parsedSources.Contains(source))
                                continue;

                            var rangeValue = value;
                            if (source == "emg" || source == "ekg")
                            {
                                var doubledValue = double.Parse(rangeValue, CultureInfo.InvariantCulture);
                                rangeValue = $@"{doubledValue * 2}";
                            }
                            configurations.Add($@"{source}Range", rangeValue);
                        }

                        continue;
                    }

                    // Bits go to the current acc, gyro, emg or ekg key, or to plain bits outside a
                    // group; other signals drop them.
                    if (token == 'b' && nextToken == 'i')
                    {
                        if (signalType == "acc" || signalType == "gyro" || signalType == "emg" || signalType == "ekg")
                        {
                            configurations.Add($"{signalType}Bits", value);
                        }
                        else if (signalType == null)
                        {
                            configurations.Add("bits", value);
                        }
                        continue;
                    }

                    // A window length in ms is kept only once an RMS word has put signalType rms
                    // into the settings.
                    if (token == 'm' && nextToken == 's')
                    {
                        if (configurations.Contains(new KeyValuePair<string, string>("signalType", "rms")))
                        {
                            configurations.Add("rmsWindow", value);
                        }
                        continue;
                    }

                    // HF and LF counts become hfChannels and lfChannels, so "2HF" gives hfChannels
                    // 2.
                    if ((token == 'H' || token == 'L') && nextToken == 'F')
                    {
                        var newSignalType = $@"{token.ToString().ToLowerInvariant()}{nextToken.ToString().ToLowerInvariant()}";
                        configurations.Add($"{newSignalType}Channels", value);
                        continue;
                    }

                    // A channel count is either a single digit right after x, where i-2 lands on
                    // the x as in "EMGx4,", or a number followed by x. Its key uses the current
                    // signal.
                    if ((i - 2 > 0 && cleanMode[i - 2] == 'x') || token == 'x')
                    {
                        configurations.Add($"{signalType}Channels", value);
                    }
                    continue;
                }

                // Any other character closes a three-letter window with the two characters before
                // it, compared in lower case. Windows that match no case are ignored, so the rest
                // of each word passes through: "Gyroscope" matches at "gyr".
                var currentSignalType = $@"{cleanMode[i - 2]}{cleanMode[i - 1]}{cleanMode[i]}".ToLowerInvariant();
                switch (currentSignalType)
                {
                    case "emg":
                    case "ekg":
                    case "acc":
                    case "sig":
                        signalType = currentSignalType;
                        parsedSources.Add(signalType);
                        continue;
                    case "gyr":
                        signalType = "gyro";
                        parsedSources.Add(signalType);
                        continue;
                    // The leading comma keeps "or" inside other words from matching, so
                    // orientation is picked up only at the start of a group.
                    case ",or":
                        signalType = "or";
                        parsedSources.Add("orientation");
                        continue;
                    case "pus":
                        signalType = "push";
                        parsedSources.Add("push");
                        continue;
                    case "gai":
                        signalType = "gain";
                        continue;
                    case "max":
                        signalType = "maxSR";
                        continue;
                    case "gon":
                        parsedSources.Add("goni");
                        continue;
                    // These only change the current signal, so later Hz and bit values in that
                    // group are not filed under the previous signal.
                    case "ski":
                    case "odr":
                        signalType = currentSignalType;
                        continue;
                    // raw and rms record the signal kind under signalType. Only rms also counts as
                    // a source, and its value enables the ms branch above.
                    case "raw":
                        configurations.Add("signalType", currentSignalType);
                        continue;
                    case "rms":
                        configurations.Add("signalType", currentSignalType);
                        parsedSources.Add(currentSignalType);
                        continue;
                    case "low":
                        configurations.Add("bandwidth", "low");
                        continue;
                    case "hig":
                        configurations.Add("bandwidth", "high");
                        continue;
                }
            }

            var parsedSourcesArray = parsedSources.ToArray();
            // Only the first of emg, sig or ekg in set order gets a default channel count of 1,
            // and only when no key containing its Channels name exists. For example, "EMG" alone
            // gives emgChannels 1.
            foreach (var source in parsedSourcesArray)
            {
                if (source == "emg" || source == "sig" || source == "ekg")
                {
                    AddDefaultPair(configurations, $"{source}Channels", "1", false);
                    break;
                }
            }

            return new ParsedSampleModeModel(mode, configurations, parsedSourcesArray, _simplifiedModeStringConverter);
        }

        /// <summary>
        /// Adds key with defaultValue unless a key already matches, either by equality or, when
        /// exactMatch is false, by containing key as a substring. Existing values are never
        /// overwritten.
        /// </summary>
        protected void AddDefaultPair(Dictionary<string, string> configurations, string key, string defaultValue, bool exactMatch = true)
        {
            var alreadyContainsKey = false;
            foreach (var pair in configurations)
            {
                var search = exactMatch ? pair.Key.Equals(key) : pair.Key.Contains(key);
                if (search)
                {
                    alreadyContainsKey = true;
                    break;
                }
            }
            if (!alreadyContainsKey)
            {
                configurations.Add(key, defaultValue);
            }
        }

        /// <summary>
        /// Accepts only the ASCII characters 0 to 9.
        /// </summary>
        protected bool IsDigit(char character) => character >= '0' && character <= '9';

        /// <summary>
        /// Takes the character at index without checking it, then extends over digits, '-' and '.',
        /// leaving index on the first other character or at the end. So "20-450Hz" read from 0
        /// returns "20-450" with index 6. An index at or past the end throws when slicing.
        /// </summary>
        protected string ReadDigits(string input, ref int index)
        {
            var start = index;
            for (index += 1; index < input.Length; index++)
            {
                var character = input[index];
                if (!IsDigit(character) && character != '-' && character != '.')
                    break;
            }

            return input[start..index];
        }

        #endregion
    }
}
