/*
 * Edits a calibration whose data points are typed in by hand: each calibration channel becomes a
 * DataPointBasedChannelViewModel, and a shared nested factory makes its points as
 * ManuallyEnteredDataPointViewModel, with the input unit passed as UnitHelper's text for it.
 */
using BrariRel.Context;
using BrariRel.Model;
using BrariRel.Utility.Enums;
using BrariRel.ViewModel.Calibrations.Abstract;
using BrariRel.ViewModel.Channels;
using BrariRel.ViewModel.DataPoints;
using BrariRel.ViewModel.DataPoints.Abstract;
using System.Collections.Generic;

namespace BrariRel.ViewModel.Calibrations.Implementations
{
    /// <summary>
    /// View Model for calibrations created from manual data entry.
    /// </summary>
    internal class ManuallyEnteredCalibrationViewModel : BaseCalibrationViewModel
    {
        private static readonly DataPointFactory _dataPointFactory = new();

        /// <summary>
        /// Constructor.
        /// </summary>
        public ManuallyEnteredCalibrationViewModel(CalibrationContext context, CalibrationModel model)
            : base(context, model, CreateChannelViewModels(model))
        {
        }


        /// <summary>
        /// Static so it can run in the base constructor call before the instance exists; channel
        /// order follows the model.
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


        /// <summary>
        /// Holds no instance state, so one static instance serves every channel of every
        /// calibration.
        /// </summary>
        private class DataPointFactory : IDataPointViewModelFactory
        {
            private static readonly UnitHelper _unitHelper = new();


            public DataPointViewModel CreateDataPointViewModel(DataPointModel model, Unit inputUnit)
            {
                return new ManuallyEnteredDataPointViewModel(model, _unitHelper.ToString(inputUnit));
            }
        }
    }
}
