using EldaDex.API;
using IxdaVik.MVVM;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.ReviewTab;
using Plot_and_Store.ViewModel.MainViewTab;

namespace Plot_and_Store.Utility.Factories
{
    /// <summary>
    /// Creates the services and view models across the two main tabs of the application to ensure that their
    /// dependencies are correctly curated.
    /// </summary>
    public interface IMainTabsDependencyFactory
    {
        /// <summary>
        /// The export service may be null.
        /// </summary>
        public CollectionTabViewModel GetCollectionTabViewModel(ApiPipelineBridge apiBridge,
            IContentManager contentManager, TrialExportService? trialExportService);
        public ReviewTabViewModel GetReviewTabViewModel(IContentManager contentManager);
        /// <summary>
        /// The same bridge instance should be shared with the collection tab.
        /// </summary>
        public StreamingReviewTabService GetStreamingReviewTabService(ApiPipelineBridge apiBridge);
    }
}
