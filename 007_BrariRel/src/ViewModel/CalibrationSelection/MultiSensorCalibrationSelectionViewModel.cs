/*
 * Reuses the single-sensor selection view model for a sensor sequence: the base receives the first
 * sensor, or null for an empty sequence, and Sensors exposes the whole sequence as passed in.
 */
using BrariRel.Context;
using BrariRel.Model.DataTransferObjects;
using System.Collections.Generic;
using System.Linq;
using BrariRel.Service;

namespace BrariRel.ViewModel.CalibrationSelection;

internal class MultiSensorCalibrationSelectionViewModel : SingleSensorCalibrationSelectionViewModel
{
    public MultiSensorCalibrationSelectionViewModel(ContextFactory contextFactory,
        IEnumerable<ISensorModel> sensors, ISolmeLixService apiService) : base(contextFactory, sensors.FirstOrDefault(), apiService)
    {
        Sensors = sensors;
    }

    public IEnumerable<ISensorModel> Sensors { get; }
}
