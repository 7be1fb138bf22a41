/*
 * Builds a short, readable label for a sensor mode from its configuration values. Each recognised
 * rate option becomes an entry such as "EMG 2000Hz", with the matching range appended when
 * present. A range without its rate becomes an entry of its own. An "rms" anywhere in the mode
 * string prefixes the EMG part, the entries are joined with " | ", and if nothing is recognised
 * the raw mode string is returned.
 */
using System;
using System.Collections.Generic;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;

namespace TrignoControlUtility_API.Utility.TrignoRf.ModeStringConverter
{
    internal class SimplifiedModeStringConverter : ISimplifiedModeStringConverter
    {
        public string Convert(IDictionary<string, ConfigurationValueModel> configModels, ConfigurationSource sourceValue, string modeString)
        {
            var optionStrings = new Dictionary<string, string>();
            // Keys not listed in the switch are ignored. Each entry key is written by at most one
            // case, because every range case is skipped when its rate is present.
            foreach(var (option, value) in configModels)
            {
                switch(option)
                {
                    case "emgRate":
                        optionStrings.Add("EMG", $"EMG {value.Value}Hz");
                        AddRangeString(configModels, optionStrings, "EMG", "mv");
                        break;
                    case "accRate":
                        optionStrings.Add("ACC", $"ACC {value.Value}Hz");
                        AddRangeString(configModels, optionStrings, "ACC", "g");
                        break;
                    case "gyroRate":
                        optionStrings.Add("GYRO", $"GYRO {value.Value}Hz");
                        AddRangeString(configModels, optionStrings, "GYRO", "dps");
                        break;
                    case "orRate":
                        optionStrings.Add("ORIENT", $"Orient {value.Value}Hz");
                        break;
                    case "sigRate":
                        optionStrings.Add("SIG", $"Signal {value.Value}Hz");
                        break;
                    case "pushRate":
                        optionStrings.Add("PUSH", $"Push {value.Value}Hz");
                        break;
                    case "ekgRate":
                        optionStrings.Add("EKG", $"EKG {value.Value}Hz");
                        break;
                    case "emgRange":
                        // For IMU sources a lone EMG range is not shown at all.
                        if(sourceValue == ConfigurationSource.IMU ||
                            configModels.ContainsKey("emgRate"))
                        {
                            break;
                        }
                        optionStrings.Add("EMG", $"EMG ({value.Value}mv)");
                        break;
                    case "accRange":
                        if (configModels.ContainsKey("accRate"))
                        {
                            break;
                        }
                        optionStrings.Add("ACC", $"ACC ({value.Value}g)");
                        break;
                    case "gyroRange":
                        if (!configModels.ContainsKey("gyroRate"))
                        {
                            optionStrings.Add("GYRO", $"GYRO ({value.Value}dps)");
                        }
                        break;
                }
            }

            var buildString = "";
            // Example: entry "EMG 2000Hz (11mv)" with a mode containing "RMS" gives "RMS EMG
            // 2000Hz (11mv)". With no EMG entry but "ACC 148Hz" the result is "RMS EMG | ACC
            // 148Hz", and with no entries at all it is "RMS EMG" after trimming.
            if(modeString.ToLowerInvariant().Contains("rms"))
            {
                if(optionStrings.ContainsKey("EMG"))
                {
                    optionStrings["EMG"] = "RMS " + optionStrings["EMG"];
                }
                else
                {
                    buildString = "RMS EMG ";
                    if (optionStrings.Count > 0)
                    {
                        buildString += "| ";
                    }
                }
            }
            buildString += string.Join(" | ", optionStrings.Values);

            // An empty result only happens with no entries and no rms, and then the caller's mode
            // string is returned unchanged.
            return buildString == "" ?
                modeString :
                buildString.Trim();
        }

        private static void AddRangeString(IDictionary<string, ConfigurationValueModel> configModels, Dictionary<string, string> optionStrings, string source, string units)
        {
            // Source "EMG" becomes key "emgRange", so each source must match the lower-cased
            // prefix of its range key.
            var key = $"{source.ToLowerInvariant()}Range";
            if(configModels.ContainsKey(key))
            {
                optionStrings[source] += $" ({configModels[key].Value}{units})";
            }
        }
    }
}
