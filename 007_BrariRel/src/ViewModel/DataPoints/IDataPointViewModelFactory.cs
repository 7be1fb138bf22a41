using BrariRel.Model;
using BrariRel.Utility.Enums;
using BrariRel.ViewModel.DataPoints.Abstract;

namespace BrariRel.ViewModel.DataPoints
{
    /// <summary>
    /// Factory to select and return appropriate viewmodel based
    /// on its associated channel type.
    /// </summary>
    internal interface IDataPointViewModelFactory
    {
        /// <summary>
        /// Creates a DataPointViewModel, which is ultimately
        /// based off the database model DataPointModel.
        /// </summary>
        /// <param name="model">Database model</param>
        public DataPointViewModel CreateDataPointViewModel(DataPointModel model, Unit inputUnit);
    }
}
