using Plot_and_Store.ViewModel.Triggers;

namespace Plot_and_Store.Model
{
    /// <summary>
    /// Provides the information/model objects needed to start a stream
    /// </summary>
    /// <remarks>
    /// This exists to provide the ViewModel layer these references without exposing the underlying ViewModel
    /// </remarks>
    public interface IStreamingInfoProvider
    {
        /// <summary>
        /// Gives the ViewModel layer the values needed to start a stream.
        /// </summary>
        public ITriggersViewModel TriggersSettings { get; }

        public int StreamDelayAmount { get; }

        public int TimedCollectionLength { get; }

        public string Comments { get; }

        /// <summary>
        /// Called once per new trial to name it.
        /// </summary>
        public string GetNextTrialName();
    }
}
