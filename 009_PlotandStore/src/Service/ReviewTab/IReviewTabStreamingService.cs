using SolmeLix.Events;
using SolmeLix.Utils;
using Plot_and_Store.Utility.Factories;

namespace Plot_and_Store.Service.ReviewTab
{
    /// <summary>
    /// Defines an interface to access information about which type of streaming, if possible, should occur when clicking
    /// the Stream button in the header of the Review tab.
    /// </summary>
    public interface IReviewTabStreamingService
    {
        /// <summary>
        /// Tells whether the Stream button in the Review tab can start a stream.
        /// </summary>
        bool CanStreamData { get; }

        /// <summary>
        /// Creates a factory for a simulated stream of the trial with the given id.
        /// </summary>
        IStreamViewModelFactory GetSimulatedStreamViewModelFactory(int trialId);
    }
}
