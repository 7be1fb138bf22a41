/*
 * Wraps a calibration model for display. The label is built once in the constructor: the model
 * name followed by the helper's type text in square brackets. The creation and edit dates are
 * formatted on every read of CalibrationInformation, so later changes to the model's dates show up
 * there.
 */
using BrariRel.Model;
using BrariRel.Utility;
using BrariRel.Utility.Enums;

namespace BrariRel.ViewModel.Calibrations;

internal class CalibrationOverviewViewModel
{
    /// <summary>
    /// Static, so every instance shares one helper.
    /// </summary>
    private static readonly CalibrationTypeHelper _calibrationTypeHelper = new CalibrationTypeHelper();

    public CalibrationOverviewViewModel(CalibrationModel model)
    {
        Model = model;

        Name = $"{model.Name} [{_calibrationTypeHelper.ToString(model.Type)}]";
    }

    public CalibrationModel Model { get; }

    public string Name { get; }

    public string CalibrationInformation
    {
        get
        {
            // Two resource-formatted lines, one per date, joined with '\n'.
            var lines = new string[]
            {
                string.Format(Evrelix.CalibrationModule.Properties.Resources.DateCreated0, Model.DateCreated.ToCustomString("?")),
                string.Format(Evrelix.CalibrationModule.Properties.Resources.DateEdited0, Model.DateEdited.ToCustomString("?"))
            };

            return string.Join('\n', lines);
        }
    }

    /// <summary>
    /// The doubled braces produce literal braces, giving for example "Arm [type]: { c1, c2 }".
    /// </summary>
    public override string ToString() => $"{Name}: {{ {string.Join(", ", Model.Channels)} }}";
}
