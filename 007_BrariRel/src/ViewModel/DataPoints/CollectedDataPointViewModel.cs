/*
 * Behaves exactly like the base data point, except that a non-numeric input value is reported with
 * the blank-field message instead of the decimal-value message.
 */
using BrariRel.Model;
using Evrelix.CalibrationModule.Properties;
using BrariRel.ViewModel.DataPoints.Abstract;

namespace BrariRel.ViewModel.DataPoints
{
    internal class CollectedDataPointViewModel : DataPointViewModel
    {
        protected override string NonDoubleInputValue { get; } = Resources.FieldCannotBeBlank;

        public CollectedDataPointViewModel(DataPointModel model, string inputUnit)
            : base(model, inputUnit)
        { }
    }
}
