/*
 * Picks the concrete calibration view model from the model's Type. The Collected and MVC view
 * models also receive the service; the Manual one does not. Any other enum value throws
 * ArgumentException naming the model parameter, so callers must pass one of these three types.
 */
using BrariRel.Context;
using BrariRel.Model;
using BrariRel.Service;
using BrariRel.Utility.Enums;
using BrariRel.ViewModel.Calibrations.Abstract;
using System;

namespace BrariRel.ViewModel.Calibrations;

internal class CalibrationViewModelFactory
{
    public BaseCalibrationViewModel CreateCalibrationViewModel(CalibrationContext context, CalibrationModel model,
        ISolmeLixService apiService)
    {
        switch (model.Type)
        {
            case CalibrationType.Manual:
                return new Implementations.ManuallyEnteredCalibrationViewModel(context, model);
            case CalibrationType.Collected:
                return new Implementations.CollectedCalibrationViewModel(context, model, apiService);
            case CalibrationType.MVC:
                return new Implementations.MVCCalibrationViewModel(context, model, apiService);
            default:
                throw new ArgumentException($"Could not create view model for given model {model} with type {model.Type}", nameof(model));
        }
    }
}
