/*
 * Runs a multi-channel MVC calibration stream and turns the samples into each channel's at-rest
 * and max-effort inputs. The constructor gives every channel its own InstructionRegionManager
 * keyed by UID. It also seeds the two data points with outputs 0 and 100 and the input "?". While
 * streaming, OnDataCollected finds the timed instruction for the elapsed time and feeds each
 * channel's sample values to its manager. When the stream completes, the lowest trimmed rest
 * result and the highest trimmed active result become the channel inputs. OnExit can first align
 * the channels' max values, then saves or resets every data point and drops the error handlers.
 */
using Evrelix.CalibrationModule.Properties;
using BrariRel.Model;
using BrariRel.Service;
using BrariRel.Utility;
using BrariRel.Utility.EventArguments;
using BrariRel.Utility.Instructions;
using BrariRel.ViewModel.Channels;
using BrariRel.ViewModel.Instructions;
using IxdaVik.BaseClasses;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using BrariRel.Utility.Enums;
using System.ComponentModel;
using ChannelTypeExtended = System.ValueTuple<BrariRel.Utility.Enums.ChannelType, int>;
using InstructionRegion = BrariRel.Utility.Instructions.InstructionRegion;

namespace BrariRel.ViewModel.Streaming.Behaviors
{
    internal class MVCStreamBehavior : PropertyChangedBase, IStreamBehavior, IPlottedStream
    {
        private const string UNSET_INPUT_VALUE_STRING = "?";
        private const double REGION_PERCENT_TRIMMED = 0.10; // percentage to trim from both sides of the region

        private static readonly string MAX_EFFORT_LABEL = Resources.MaxAmplitude;
        private static readonly string AT_REST_LABEL = Resources.NoiseBaselineMvc;
        private static readonly ChannelTypeHelper _channelTypeHelper = new ChannelTypeHelper();

        private readonly TimedInstructionSet<MVCInstructionViewModel> _instructionSet;

        /// <summary>
        /// Keys match each channel's Model.UID. Incoming data must use one of these keys, or the
        /// dictionary indexer throws.
        /// </summary>
        private readonly Dictionary<ChannelTypeExtended, InstructionRegionManager> _regionManagers = new Dictionary<ChannelTypeExtended, InstructionRegionManager>();

        private readonly int _sensorId;

        private bool _isOverlayVisible;

        private string _instructionText;

        public string CalibrationResults { get; } = "";

        /// <summary>
        /// Evaluates to 3 + 3 = 6 characters.
        /// </summary>
        public int MaxInputLength { get; } = "-#.".Length + 3;

        public MVCStreamBehavior(
            CalibrationModel calibrationModel,
            IEnumerable<MVCChannelViewModel> channels,
            TimedInstructionSet<MVCInstructionViewModel> instructionSet,
            bool shouldAdjustChannels)
        {
            _instructionSet = instructionSet;
            ShouldAdjustChannels = shouldAdjustChannels;

            _sensorId = calibrationModel.Sensor.SensorId;

            foreach (var c in channels)
            {
                // Add throws on a repeated key, so every channel needs a distinct UID.
                _regionManagers.Add(c.Model.UID, new InstructionRegionManager());

                // The outputs are fixed so rest maps to 0 and max effort to 100. "?" doesn't parse
                // as a number, so the mapping shows "?" until the stream supplies real inputs.
                c.AtRest.OutputValue = 0.ToString();
                c.AtRest.InputValue = UNSET_INPUT_VALUE_STRING;

                c.MaxEffort.OutputValue = 100.ToString();
                c.MaxEffort.InputValue = UNSET_INPUT_VALUE_STRING;

                // These handlers keep CanSaveChanges notifications current, and OnExit removes
                // them again.
                c.AtRest.ErrorsChanged += OnErrorsChanged;
                c.MaxEffort.ErrorsChanged += OnErrorsChanged;
            }

            Channels = channels;
        }

        public Grid PlotContainer { get; set; }

        public bool IsOverlayVisible
        {
            get => _isOverlayVisible;
            private set => SetProperty(ref _isOverlayVisible, value);
        }

        public string InstructionText
        {
            get => _instructionText;
            set => SetProperty(ref _instructionText, value);
        }

        /// <summary>
        /// The required length is rounded up, so 12.2 becomes 13.
        /// </summary>
        public int StreamLength => Convert.ToInt32(Math.Ceiling(_instructionSet.RequiredStreamLength));

        public IEnumerable<MVCChannelViewModel> Channels { get; }

        public string MaxEffortLabel => MAX_EFFORT_LABEL + ": ";

        public string AtRestLabel => AT_REST_LABEL + ": ";

        public bool CanSaveChanges => Channels.All(c => !c.AtRest.HasErrors && !c.MaxEffort.HasErrors);

        public bool UseAdaptiveBaseline { get; set; }

        public bool ShouldAdjustChannels { get; }

        /// <summary>
        /// For example, rest 2 and max 10 give 8. If either input doesn't parse, the result is
        /// double.MinValue, so that channel loses any Max comparison.
        /// </summary>
        internal static double GetBaselineToMaxContractionDifference(MVCChannelViewModel chan)
        {
            var validOutput = double.TryParse(chan.MaxEffort.InputValue, out var maxContractionValueInput);
            var validInput = double.TryParse(chan.AtRest.InputValue, out var atRestValueInput);
            if (!validOutput || !validInput)
            {
                return double.MinValue;
            }
            return maxContractionValueInput - atRestValueInput;
        }

        public async Task<int> ConfigureStreamAsync(ISolmeLixService apiService, int delay)
        {
            // The external UIDs are sent in the order the channels are enumerated.
            var configInfo = Channels.Select(c => c.Model.ExternalUID).ToArray();
            var (success, streamLength) = await apiService.ConfigurePlottedCalibrationStreamAsync(
                CalibrationType.MVC, _sensorId, configInfo, delay, StreamLength, PlotContainer);

            return success ? streamLength : throw new ApplicationException("Could not configure stream");
        }

        public void OnDataCollected(double elapsedTime, CalibrationDataCollectedEventArgs e)
        {
            // One instruction is chosen per batch from the elapsed time, and every channel's
            // samples in that batch are filed under it.
            var newInstruction = _instructionSet.GetInstruction(elapsedTime);

            foreach (var (uid, data) in e.Data)
            {
                // Only the value of each (value, completed) pair is used, and the completed flag
                // is dropped.
                var dataValues = data.Select(GetSampleValue).ToList();
                _regionManagers[uid].HandleInstruction(newInstruction, dataValues);
            }

            // Invoke runs the text update on the UI thread and waits for it to finish before
            // returning.
            Application.Current.Dispatcher.Invoke(() =>
            {
                InstructionText = newInstruction.Instruction;
            });
        }

        public void OnStreamCompleted(CalibrationStreamCompletedEventArgs e)
        {
            // A cancelled stream leaves every channel's values as they were.
            if (e.WasCancelled)
            {
                Trace.WriteLine("Stream cancelled");
                return;
            }

            Trace.WriteLine("Stream completed successfully");

            foreach (var (uid, regionManager) in _regionManagers)
            {
                // Ignore the first rest in the calculation anticipating it to include possible artifacts
                var restResult = regionManager.GetRegionsByType(MVCInstructionType.Rest)[1..]
                    .Select(CalculateRegionResult).Min();

                var activeResult = regionManager.GetRegionsByType(MVCInstructionType.Active)
                    .Select(CalculateRegionResult).Max();

                // Single requires exactly one channel with this UID.
                var channelToModify = Channels.Single(c => c.Model.UID == uid);
                channelToModify.AtRest.InputValue = restResult.ToString();
                channelToModify.MaxEffort.InputValue = activeResult.ToString();
            }

            RaisePropertyChanged(nameof(CalibrationResults));
        }

        private static double CalculateRegionResult(InstructionRegion region)
        {
            return region.Calculator.CalculateResult(REGION_PERCENT_TRIMMED);
        }

        /// <summary>
        /// Only Ready and Startup are handled, and any other state leaves the overlay as it is.
        /// Startup clears the regions so samples from an earlier run aren't counted.
        /// </summary>
        public void OnStreamStateUpdated(StreamingState newState)
        {
            switch (newState)
            {
                case StreamingState.Ready:
                    IsOverlayVisible = false;
                    break;

                case StreamingState.Startup:
                    IsOverlayVisible = true;

                    foreach (var regionManager in _regionManagers.Values)
                    {
                        regionManager.Reset();
                    }
                    break;
            }
        }

        public void OnExit(bool saveChanges)
        {
            // Saving happens only when it is requested and every data point is free of errors.
            // Otherwise each point is reset from its model.
            var hasChanges = saveChanges && CanSaveChanges;
            // The adjustment runs before saving, so the adjusted max inputs are the ones written
            // to the models.
            if (hasChanges && ShouldAdjustChannels)
            {
                if (UseAdaptiveBaseline)
                {
                    SetCommonRangeForAllChannels();
                }
                else
                {
                    SetCommonMaxForAllChannels();
                }
            }

            // Go through each channel and either reset or save their in-out mappings
            foreach (var c in Channels)
            {
                c.AtRest.ErrorsChanged -= OnErrorsChanged;
                c.MaxEffort.ErrorsChanged -= OnErrorsChanged;

                if (hasChanges)
                {
                    c.AtRest.SaveChanges();
                    c.MaxEffort.SaveChanges();
                }
                else
                {
                    c.AtRest.ResetChanges();
                    c.MaxEffort.ResetChanges();
                }
            }
        }

        private void SetCommonRangeForAllChannels()
        {
            // For example, rest 2 / max 10 (difference 8) and rest 5 / max 9 (difference 4) give a
            // largest difference of 8, so the second channel's max becomes 13. A channel whose
            // rest doesn't parse is skipped.
            var largestDiff = GetLargestBaselineToMaxContractionDifference(Channels);

            foreach (var chan in Channels)
            {
                if (double.TryParse(chan.AtRest.InputValue, out double restVal))
                {
                    var maxValue = restVal + largestDiff;
                    chan.MaxEffort.InputValue = maxValue.ToString();
                }
            }
        }

        private void SetCommonMaxForAllChannels()
        {
            // Copies the highest max-effort text to every channel, so maxes "10" and "9" both
            // become "10".
            var maxValInput = GetLargestMaxContractionString(Channels);

            foreach (var chan in Channels)
            {
                // We can take the max active contraction if we didn't use adaptive forcefield margin
                chan.MaxEffort.InputValue = maxValInput;
            }
        }

        private static double GetSampleValue((double value, bool completed) sampleData) => sampleData.value;

        private void OnErrorsChanged(object? sender, DataErrorsChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(CanSaveChanges));
        }

        /// <summary>
        /// Channels that fail to parse contribute double.MinValue, so any valid difference wins.
        /// </summary>
        private static double GetLargestBaselineToMaxContractionDifference(IEnumerable<MVCChannelViewModel> channels) => channels.Max(c => GetBaselineToMaxContractionDifference(c));

        /// <summary>
        /// Returns the winning channel's original text rather than a reformatted number, and an
        /// empty string if no input parses.
        /// </summary>
        private static string GetLargestMaxContractionString(IEnumerable<MVCChannelViewModel> channels)
        {
            var maxValueString = string.Empty;
            var maxValueDouble = double.MinValue;

            foreach (var chan in channels)
            {
                if (double.TryParse(chan.MaxEffort.InputValue, out var tempMax) && tempMax > maxValueDouble)
                {
                    maxValueString = chan.MaxEffort.InputValue;
                    maxValueDouble = tempMax;
                }
            }

            return maxValueString;
        }
    }
}
