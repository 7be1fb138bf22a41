/*
 * Adds nothing to the base data point, so it keeps every default validation message.
 */
using BrariRel.Model;
using BrariRel.ViewModel.DataPoints.Abstract;

namespace BrariRel.ViewModel.DataPoints
{
    internal class ManuallyEnteredDataPointViewModel : DataPointViewModel
    {
        public ManuallyEnteredDataPointViewModel(DataPointModel model, string inputUnit)
            : base(model, inputUnit)
        { }
    }
}
