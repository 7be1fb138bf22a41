/*
 * Sorts a set of calibrations for display: those whose channels are equivalent to the sensor's
 * channels are listed as available, and the rest as incompatible. Available ones are also split by
 * calibration type. The constructor does all the sorting once, and each list entry is its own
 * CalibrationOverviewViewModel. This means an available MVC calibration appears as two separate
 * objects, one in AvailableModels and one in AvailableMVCModels.
 */
using BrariRel.Model;
using BrariRel.Model.DataTransferObjects;
using BrariRel.Utility.Enums;
using System.Collections.Generic;

namespace BrariRel.ViewModel.Calibrations;

internal class CalibrationCollectionViewModel
{
    public ICollection<CalibrationOverviewViewModel> AvailableModels { get; } = new List<CalibrationOverviewViewModel>();

    public ICollection<CalibrationOverviewViewModel> AvailableMVCModels { get; } = new List<CalibrationOverviewViewModel>();

    public ICollection<CalibrationOverviewViewModel> AvailableCollectedModels { get; } = new List<CalibrationOverviewViewModel>();
   
    public ICollection<CalibrationOverviewViewModel> AvailableManualModels { get; } = new List<CalibrationOverviewViewModel>();

    public ICollection<CalibrationOverviewViewModel> IncompatibleModels { get; } = new List<CalibrationOverviewViewModel>();
    
    /// <summary>
    /// Each flag is set the moment one calibration of its type is listed. The flags are not
    /// computed from the list counts, so adding to the public collections later does not change
    /// them.
    /// </summary>
    private bool isAvailableMVCModels = false;
    private bool isAvailableCollectedModels = false;
    private bool isAvailableManualModels = false;

    public CalibrationCollectionViewModel(ISensorModel sensorData, ICollection<CalibrationModel> calibrations)
    {
        foreach (var model in calibrations)
        {
            // A calibration lands either in AvailableModels or in IncompatibleModels, never in
            // both.
            if (sensorData.Channels.IsEquivalentTo(model.Channels))
            {
                AvailableModels.Add(new CalibrationOverviewViewModel(model));
                switch (model.Type)
                {
                    case CalibrationType.MVC:
                        AvailableMVCModels.Add(new CalibrationOverviewViewModel(model));
                        isAvailableMVCModels = true;
                        break;
                    case CalibrationType.Collected:
                        AvailableCollectedModels.Add(new CalibrationOverviewViewModel(model));
                        isAvailableCollectedModels = true;
                        break;
                    case CalibrationType.Manual:
                        AvailableManualModels.Add(new CalibrationOverviewViewModel(model));
                        isAvailableManualModels = true;
                        break;
                    // A type outside these three cases still counts as available, but it joins no
                    // typed list and sets no flag.
                    default:
                        break;
                }
            } 
            else
            {
                IncompatibleModels.Add(new CalibrationOverviewViewModel(model));
            }
        }
    }

    public bool IsAvailableMVCModels => isAvailableMVCModels;

    public bool IsAvailableCollectedModels => isAvailableCollectedModels;

    public bool IsAvailableManualModels => isAvailableManualModels;
}
