/*
 * Edits an MVC calibration: each calibration channel becomes an MVCChannelViewModel, and one
 * MVCInstructionSetGenerator is shared by the stream settings view and by streaming. Both commands
 * replace the module content through the base's CloseView event, one with
 * MVCStreamSettingsViewModel, the other with a StreamViewModel whose MVCStreamBehavior gets either
 * all channels or only the focused one, the generated instruction set and the same-values flag.
 */
using BrariRel.Context;
using BrariRel.Model;
using BrariRel.Service;
using BrariRel.Utility.Enums;
using BrariRel.Utility.Instructions;
using BrariRel.ViewModel.Calibrations.Abstract;
using BrariRel.ViewModel.Channels;
using BrariRel.ViewModel.StreamSettings;
using BrariRel.ViewModel.Streaming;
using BrariRel.ViewModel.Streaming.Behaviors;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace BrariRel.ViewModel.Calibrations.Implementations
{
    internal class MVCCalibrationViewModel : BaseCalibrationViewModel, ICollectedCalibration
    {
        private readonly ISolmeLixService _apiService;
        private readonly bool _useSameValuesForAllChannels;
        /// <summary>
        /// The settings view model and ConstructStreamViewModel receive this same instance;
        /// Generate is called only when a stream is built.
        /// </summary>
        private readonly MVCInstructionSetGenerator _instructionSetGenerator = new();
        
        /// <summary>
        /// Sensors of these types use the same values for all channels and start with
        /// StreamFromAllChannels set; any other type streams only the focused channel by default.
        /// </summary>
        private static readonly SensorType[] _multiChannelStreamTypes =
            { SensorType.Galileo, SensorType.Maize };

        public MVCCalibrationViewModel(CalibrationContext context, CalibrationModel model, ISolmeLixService apiService) : 
            base(context, model, CreateChannelViewModels(model))
        {
            StreamCommand = new DelegateCommand(OnStream);
            EditStreamSettingsCommand = new DelegateCommand(OnEditStreamSettingsCommand);
            _apiService = apiService;
            _useSameValuesForAllChannels = _multiChannelStreamTypes.Contains(Model.Sensor.Type);
            StreamFromAllChannels = _useSameValuesForAllChannels;
        }

        public bool StreamFromAllChannels { get; set; }

        #region ICommands
        public ICommand StreamCommand { get; }
        public ICommand EditStreamSettingsCommand { get; }
        #endregion ICommands

        private void OnStream(object obj)
        {
            InvokeCloseView(new CloseViewEventArgs(ConstructStreamViewModel(_instructionSetGenerator)));
        }

        private void OnEditStreamSettingsCommand(object obj)
        {
            InvokeCloseView(
                new CloseViewEventArgs(
                    new MVCStreamSettingsViewModel(this, _instructionSetGenerator)));
        }

        private StreamViewModel ConstructStreamViewModel(MVCInstructionSetGenerator instructionSetGenerator)
        {
            // With StreamFromAllChannels the Cast succeeds because CreateChannelViewModels only
            // adds MVCChannelViewModel; otherwise the array holds just the focused channel, which
            // is null if nothing has focus.
            MVCChannelViewModel[] viewModels = StreamFromAllChannels
                ? Channels.Cast<MVCChannelViewModel>().ToArray()
                : new[] { FocusedChannel as MVCChannelViewModel };

            var behavior = new MVCStreamBehavior(this.Model, viewModels, instructionSetGenerator.Generate(), _useSameValuesForAllChannels);
            
            return new StreamViewModel(_apiService, behavior, this);
        }

        /// <summary>
        /// Static so the base constructor call can use it; yields one MVCChannelViewModel per
        /// calibration channel in model order.
        /// </summary>
        private static IEnumerable<IChannelViewModel> CreateChannelViewModels(CalibrationModel calibration)
        {
            var obj = new List<IChannelViewModel>();
            foreach (var channel in calibration.Channels)
            {
                obj.Add(new MVCChannelViewModel(channel));
            }
            return obj;
        }
    }
}
