using System.Linq;
using System.Windows.Input;

namespace BrariRel.ViewModel.Calibrations.Abstract
{
    /// <summary>
    /// Represents a calibration viewmodel that is populated
    /// with data collected from the streaming engine
    /// </summary>
    internal interface ICollectedCalibration
    {
        /// <summary>
        /// The command that starts collecting data from the streaming engine for this calibration.
        /// </summary>
        public ICommand StreamCommand { get; }
    }
}
