/*
 * Edits a collected calibration: each channel of the model becomes a
 * DataPointBasedChannelViewModel whose points are CollectedDataPointViewModel instances from a
 * shared nested factory. Streaming takes the focused channel and its selected data point, wraps
 * them in a plotted or default stream behavior, and hands a StreamViewModel to the host as new
 * content through the base class's CloseView event.
 */
using BrariRel.Context;
using BrariRel.Model;
using BrariRel.Service;
using BrariRel.Utility.Enums;
using BrariRel.ViewModel.Calibrations.Abstract;
using BrariRel.ViewModel.Channels;
using BrariRel.ViewModel.DataPoints;
using BrariRel.ViewModel.DataPoints.Abstract;
using BrariRel.ViewModel.Streaming;
using BrariRel.ViewModel.Streaming.Behaviors;
using BrariRel.ViewModel.StreamSettings;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using System.Collections.Generic;
using System.Windows.Input;

namespace BrariRel.ViewModel.Calibrations.Implementations
{
    internal class CollectedCalibrationViewModel : BaseCalibrationViewModel, ICollectedCalibration
    {
        private static readonly DataPointFactory _dataPointFactory = new();
        private readonly ISolmeLixService _apiService;
        private readonly DelegateCommand _streamCommand;

        /// <summary>
        /// Turns each data point model into a CollectedDataPointViewModel, passing it the text
        /// UnitHelper gives for the input unit.
        /// </summary>
        private class DataPointFactory : IDataPointViewModelFactory
        {
            private static readonly UnitHelper _unitHelper = new();


            public DataPointViewModel CreateDataPointViewModel(DataPointModel model, Unit inputUnit)
            {
                return new CollectedDataPointViewModel(model, _unitHelper.ToString(inputUnit));
            }
        }

        public CollectedCalibrationViewModel(CalibrationContext context, CalibrationModel model, ISolmeLixService apiService)
            : base(context, model, CreateChannelViewModels(model))
        {
            _streamCommand = new DelegateCommand(OnStream, CanStream);
            _apiService = apiService;
        }

        /// <summary>
        /// Read only when the stream command runs, so a change affects the next stream behavior
        /// created, not one already built.
        /// </summary>
        public bool DoPlotCalibration { get; set; }

        #region ICommands
        public ICommand StreamCommand => _streamCommand;
        #endregion ICommands


        #region Commands
        private bool CanStream(object arg)
        {
            // The base constructor focuses the first channel, so this is false only for a
            // calibration without channels or after focus is set to null.
            return FocusedChannel != null;
        }

        private void OnStream(object obj)
        {
            // Every channel built by CreateChannelViewModels is a DataPointBasedChannelViewModel,
            // so this cast yields the focused channel itself.
            var focusedChannel = FocusedChannel as DataPointBasedChannelViewModel;
            IStreamBehavior behavior = DoPlotCalibration
                ? new PlottedStreamBehavior(this.Model, focusedChannel.Model, focusedChannel.SelectedDataPoint)
                : new DefaultStreamBehavior(this.Model, focusedChannel.Model, focusedChannel.SelectedDataPoint);

            InvokeCloseView(new CloseViewEventArgs(new StreamViewModel(_apiService, behavior, this)));
        }

        #endregion Commands


        #region Construction

        /// <summary>
        /// Static because it runs in the base constructor call, before this instance exists; it
        /// makes one channel view model per calibration channel, in the model's order.
        /// </summary>
        static IEnumerable<IChannelViewModel> CreateChannelViewModels(CalibrationModel calibration)
        {
            var obj = new List<IChannelViewModel>();
            foreach (var channel in calibration.Channels)
            {
                obj.Add(new DataPointBasedChannelViewModel(channel, _dataPointFactory));
            }
            return obj;
        }
        #endregion Construction
    }
}
