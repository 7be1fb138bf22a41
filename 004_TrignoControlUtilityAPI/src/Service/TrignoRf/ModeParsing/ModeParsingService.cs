/*
 * Turns a sensor's sample mode strings into per-source sets of configuration options whose values
 * can rule each other out. The constructor parses each mode not in the exclusion list, files the
 * result per source in _parsedModes, and merges each key/value pair into an ordered option list in
 * _configurationData. Reading ConfigurationModel then does three things: each value blocks the
 * values of other options that never occur with it in any parsed mode of the same source, defaults
 * are picked for auto-selected options, and both dictionaries are handed to a new
 * ConfigurationModel. Derived services can swap the parser and change which options are
 * auto-selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TrignoControlUtility_API.Bridge.TrignoRf;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.Comparers;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;
using TrignoControlUtility_API.Utility.TrignoRf.ModeParsers;

namespace TrignoControlUtility_API.Service.TrignoRf.ModeParsing;

internal class ModeParsingService
{
    /// <summary>
    /// Options per source, iterated in the order given by ConfigurationSourceComparer. Within each
    /// list, names found in OptionToOrder are placed by their rank and unknown names are appended.
    /// </summary>
    private IDictionary<ConfigurationSource, ICollection<ConfigurationOptionModel>> _configurationData;

    /// <summary>
    /// Parsed modes grouped by source; GetAvailableValuesForOption scans these to learn which
    /// values occur together.
    /// </summary>
    private IDictionary<ConfigurationSource, ICollection<ParsedSampleModeModel>> _parsedModes;
    private readonly IRfSensorBridge _sensorData;

    private readonly TrignoSensorModeParser _parser;

    /// <summary>
    /// Uses the default parser; since parsing happens during construction, a mode string the parser
    /// rejects makes this constructor throw.
    /// </summary>
    public ModeParsingService(IRfSensorBridge sensorData)
        : this(sensorData, new TrignoSensorModeParser())
    { }

    protected ModeParsingService(IRfSensorBridge sensorData, TrignoSensorModeParser parser)
    {
        _sensorData = sensorData;
        _parser = parser;

        _parsedModes = new Dictionary<ConfigurationSource, ICollection<ParsedSampleModeModel>>();

        _configurationData =
            new SortedDictionary<ConfigurationSource, ICollection<ConfigurationOptionModel>>(
                new ConfigurationSourceComparer());

        // Runs last because it fills both dictionaries created above; this class reads the
        // bridge's SampleModes only here.
        ParseModes(_sensorData.SampleModes);
    }

    public ConfigurationModel ConfigurationModel
    {
        get
        {
            // Every value of every option collects the values it blocks. Each read of this
            // property repeats this pass and calls AddBlockedValue again.
            foreach (var type in _configurationData)
                foreach (var option in type.Value)
                    foreach (var configValue in option.Values)
                        SetBlockedValues(configValue, type.Key, option);

            foreach (var type in _configurationData)
            {
                foreach (var option in type.Value)
                {
                    // Auto-selected options get a default; others keep whatever SelectedValue they
                    // already have.
                    if (IsOptionAutoSelected(option))
                    { 
                        if (option.Option.Equals("emgRange"))
                        {
                            // emgRange defaults to its first value.
                            option.SelectedValue = option.Values.First();
                        }
                        else if (option.Option.Equals("imuSource"))
                        {
                            // Takes the one value whose text contains "acc" in any letter case;
                            // SingleOrDefault throws if more than one value matches, and no match
                            // falls back to the last value.
                            var accRange = option.Values.SingleOrDefault(v => v.Value.ToLowerInvariant().Contains("acc"));
                            if (accRange != null)
                            {
                                option.SelectedValue = accRange;
                            }
                            else
                            {
                                option.SelectedValue = option.Values.Last();
                            }
                        }
                        else
                        {
                            // Every other auto-selected option defaults to its last value.
                            option.SelectedValue = option.Values.Last();
                        }
                    }
                }
            }

            // Passes the dictionaries mutated above, so the blocked values and selections just set
            // are the ones handed over.
            return new ConfigurationModel(_sensorData, _configurationData, _parsedModes);
        }
    }

    /// <summary>
    /// True when the option cannot be cleared, its name contains "bandwidth", or it is exactly
    /// "gain"; virtual so derived services can change the rule.
    /// </summary>
    protected virtual bool IsOptionAutoSelected(ConfigurationOptionModel option) => 
        !option.CanClear || option.Option.Contains("bandwidth") || option.Option.Equals("gain");

    /// <summary>
    /// Finds or creates the named option in options, adds the value to it and returns the option
    /// name paired with the value model. A new option whose name OptionToOrder knows is inserted by
    /// rank, which replaces options with a new list through ref.
    /// </summary>
    private KeyValuePair<string, ConfigurationValueModel> AddOption
        (ref ICollection<ConfigurationOptionModel> options, string option, string value)
    {
        var optionModel = options.FirstOrDefault(opt => opt.Option == option);
        if (optionModel == null)
        {
            optionModel = new ConfigurationOptionModel(option);
            var order = OptionToOrder(optionModel);
            if (order != -1)
            {
                // Inserting into a copy means the caller's reference must be updated, which is why
                // options is passed by ref and ParseModes writes it back.
                var tempOptions = options.ToList();
                var count = tempOptions.Count();
                if (count == 0)
                    tempOptions.Add(optionModel);
                else
                {
                    var insertAt = 0;
                    // Stops at the first option with a higher rank. With [signalType(0),
                    // emgRange(5)], adding emgChannels(2) fails 2 < 0, passes 2 < 5, and inserts
                    // at 1. Unknown options rank -1, so the new option always passes over them.
                    for (insertAt = 0; insertAt < count; insertAt++)
                    {
                        if (order < OptionToOrder(tempOptions[insertAt]))
                            break;
                    }
                    tempOptions.Insert(insertAt, optionModel);
                }

                options = tempOptions;
            }
            else
            {
                // Names absent from knownOptions go to the end in the order they first appear.
                options.Add(optionModel);
            }
        }

        // The pair is stored in the parsed mode's ConfigurationModels, linking each mode to the
        // value models it uses.
        var  configurationModel = optionModel.AddValue(value);

        return new KeyValuePair<string, ConfigurationValueModel>(optionModel.Option, configurationModel);
    }

    private void AddParsedMode(ParsedSampleModeModel mode)
    {
        // The first mode of a source creates its list; later ones are appended.
        if(!_parsedModes.ContainsKey(mode.SourceValue))
        {
            var collection = new List<ParsedSampleModeModel>() { mode };

            _parsedModes.Add(mode.SourceValue, collection);

            return;
        }

        _parsedModes[mode.SourceValue].Add(mode);
    }

    /// <summary>
    /// Collects every value of option that appears in at least one parsed mode of the source that
    /// also contains blockingOption set to blockingValue. The HashSet drops repeats according to
    /// the value model's equality.
    /// </summary>
    private ICollection<ConfigurationValueModel> GetAvailableValuesForOption(
        ConfigurationSource sourceValue,
        string option, 
        string blockingOption, 
        string blockingValue)
    {
        var availableValues = new HashSet<ConfigurationValueModel>();

        // The key exists: a source gets options in _configurationData only after AddParsedMode has
        // registered a mode for it.
        var values = _parsedModes[sourceValue];

        foreach (var val in values)
        {
            bool includeRest = false;
            var optionsCollection = new List<ConfigurationValueModel>();
            foreach (var config in val.ConfigurationModels)
            {
                // The blocking pair may come before or after the option's values in the mode; the
                // decision waits until the whole mode has been scanned.
                if (config.Key == blockingOption && config.Value.Value == blockingValue)
                    includeRest = true;

                else if (config.Key == option)
                    optionsCollection.Add(config.Value);
            }

            if (includeRest)
                foreach (var configurationValue in optionsCollection)
                    availableValues.Add(configurationValue);
        }

        return availableValues;
    }

    /// <summary>
    /// Creates an empty option list the first time a source is seen.
    /// </summary>
    private ICollection<ConfigurationOptionModel> GetOptionsFromConfigurationData(ConfigurationSource source)
    {
        if (!_configurationData.ContainsKey(source))
        {
            _configurationData.Add(source, new List<ConfigurationOptionModel>());
        }

        return _configurationData[source];
    }

    private int OptionToOrder(ConfigurationOptionModel optionModel)
    {
        // Rank of each option name is its index here, used to order options for display; a name
        // listed twice, such as "gain", takes its first index, 9.
        var knownOptions = new string[]
        {
            //Base
            "signalType",
            "rmsWindow",
        
            //Channels
            "emgChannels",
            "ekgChannels",
            "sigChannels",
        
            //Range/Gain/GW
            "emgRange",
            "emgRate",
            "ekgRange",
            "ekgRate",
            "gain",
            "sigRate",
            "pushRate",
            "accRange",
            "accRate",
            "gyroRange",
            "gyroRate",
            "orRate",
            "gain",

            //EC
            "rld",
            "rldMode",
            "correction",
            "ec",

            //Resolution
            "emgBits",
            "rmsBits",
            "accBits",
            "gyroBits",
            "orBits",
            "bits",
        
            //Bandwidth
            "bandwidth",
            "odr",
            "sinc",
            "rldMon",
        
            //Sequence
            "activeChannels",
            "maxSR",
        
            //IMU Source
            "imuSource"
        };

        var opt = optionModel.Option;
        for (var i = 0; i < knownOptions.Length; i++)
        {
            if (opt == knownOptions[i])
                return i;
        }

        // Names not listed rank -1, which AddOption treats as append-at-end.
        return -1;
    }

    /// <summary>
    /// Parses each mode string and registers its options; the order of modes decides the order in
    /// which values are first added to options.
    /// </summary>
    private void ParseModes(ICollection<string> modes)
    {
        foreach (var mode in modes)
        {
            var exclude = new List<string>()
            {
                "SIG raw x4 (1926 Hz-148Hz), Low Bandwidth",
                "undefined",
                "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=1|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=2|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=3|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=4|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=6|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=8|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=12|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=1|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=2|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=3|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=4|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=6|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=8|Inputs Shorted|",
                "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=12|Inputs Shorted|",
                "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=1|1,2,3,4|",
                "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=1|5,6,7,8|",
                "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=1|9,10,11,12|",
                "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=1|13,14,15,16|",
                "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=6|1,2,3,4|",
                "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=6|5,6,7,8|",
                "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=6|9,10,11,12|",
                "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=6|13,14,15,16|",
                "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=12|1,2,3,4|",
                "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=12|5,6,7,8|",
                "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=12|9,10,11,12|",
                "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=12|13,14,15,16|",
                "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=1|1,2,3,4|",
                "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=1|5,6,7,8|",
                "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=1|9,10,11,12|",
                "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=1|13,14,15,16|",
                "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=6|1,2,3,4|",
                "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=6|5,6,7,8|",
                "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=6|9,10,11,12|",
                "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=6|13,14,15,16|",
                "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=12|1,2,3,4|",
                "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=12|5,6,7,8|",
                "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=12|9,10,11,12|",
                "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=12|13,14,15,16|",
                "4ch|1000Hz|17bit|LEC|RLDMID|DC-450|SINC|G=1|2mV@2Hz|",
                "4ch|1000Hz|17bit|LEC|RLDMID|DC-450|NO SINC|G=1|rails|",
                "IMU self-test (normal) (settings specified by IMU datasheet)",
                "IMU self-test (on int refset enabled) (settings specified by IMU datasheet)",
                "Identify mode - blink LED white, no data",
                "Export fault log",
                "Set fault log erase flag, no data",
                "Clear fault log erase flag, no data",
                "Analog data - no ADS fault (16ch, 1000Hz, 17bits, local EC, RLD off, G=1, DC-500Hz, normal input)",
                "LED color test, no data",
                "Keep-alive mode, no data"
            };

            // Only exact, case-sensitive matches are skipped.
            if (exclude.Contains(mode))
                continue;

            ParsedSampleModeModel parsedMode;
            ICollection<ConfigurationOptionModel> currentCollection;

            try
            {
                parsedMode = _parser.ParseMode(mode);
            }
            catch (Exception ex)
            {
                // Wraps the parser's error with the mode text and sensor type so the failing mode
                // can be identified.
                throw new Exception($"Failed to parse mode {mode} for type {_sensorData.SensorType}.", ex);
            }

            // A mode whose source cannot be determined is skipped only if its parsed ModeString is
            // in the list below; any other such mode throws.
            if (parsedMode.SourceValue == ConfigurationSource.UNKNOWN)
            {
                var ignoredModes = new List<string>()
                {
                    "1 HF Chan, 3 LF Chans",
                    "1 HF Chan - Gain x506",
                    "1 HF Chan - Gain x1015",
                    "1 HF Chan - Gain x2025",
                    "1 HF Chan, 3 LF Chans",
                    "1 HF Chan",
                    "1 HF Chan, 3 LF Chans",
                    "1 HF Chan, 3 LF Chans (x1813)",
                    "1 HF Chan, 3 LF Chans (x2221)",
                    "1 HF Chan, 3 LF Chans (x1413)",
                    "1 HF Chan, 3 LF Chans (x1015)",
                    "1 HF Chan, 3 LF Chans (x2025)",
                    "1 HF Chan, 3 LF Chans (x506)"
                };

                if (!ignoredModes.Contains(parsedMode.ModeString))
                    throw new Exception("Source value not found: " + parsedMode.ModeString);

                continue;
            }

            AddParsedMode(parsedMode);

            currentCollection = GetOptionsFromConfigurationData(parsedMode.SourceValue);
            
            foreach (var config in parsedMode.Configurations)
            {
                // AddOption may replace currentCollection through ref when it inserts a known
                // option by rank.
                parsedMode.ConfigurationModels.Add(AddOption(ref currentCollection, config.Key, config.Value));
            }

            // Stores the possibly replaced list back so _configurationData sees the inserted
            // options.
            _configurationData[parsedMode.SourceValue] = currentCollection;
        }
    }

    /// <summary>
    /// Adds to value's blocked list every value of another option in the same source that never
    /// shares a parsed mode with it. With modes {emgRange=A, emgRate=X} and {emgRange=B,
    /// emgRate=Y}, value A blocks Y and B blocks X.
    /// </summary>
    private void SetBlockedValues(
        ConfigurationValueModel value, 
        ConfigurationSource source, 
        ConfigurationOptionModel option)
    {
        foreach (var opt in _configurationData[source])
        {
            // Values of the same option are never blocked against one another.
            if (opt == option)
                continue;
            var availableValues = GetAvailableValuesForOption(source, opt.Option, option.Option, value.Value);
            foreach (var configValue in opt.Values)
            {
                if (!availableValues.Contains(configValue))
                    value.AddBlockedValue(configValue);
            }
        }
    }
}
