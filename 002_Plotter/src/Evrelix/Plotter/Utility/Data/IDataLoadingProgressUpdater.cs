/*
 * Progress-reporting contract for data loading, called as started, then progress reports, then
 * finished.
 */
namespace Evrelix.Plotter.Utility.Data
{
    public interface IDataLoadingProgressUpdater
    {
        void LoadingStarted();

        /// <summary>
        /// Progress is passed as steps completed out of a total, for example 3 of 10.
        /// </summary>
        void ReportProgress(int stepsCompleted, int totalSteps);

        void LoadingFinished();
    }
}
