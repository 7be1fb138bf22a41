/*
 * Review-tab streaming service with streaming turned off: CanStreamData is never set, so it stays
 * false, and asking for a factory throws.
 */
using Plot_and_Store.Utility.Factories;

namespace Plot_and_Store.Service.ReviewTab;
public class NoStreamingReviewTabService : IReviewTabStreamingService
{
    public bool CanStreamData { get; }

    public IStreamViewModelFactory GetSimulatedStreamViewModelFactory(int trialId)
    {
        throw new NotImplementedException("GetSimulatedStreamViewModelFactory cannot be used while CanStreamData is false");
    }
}
