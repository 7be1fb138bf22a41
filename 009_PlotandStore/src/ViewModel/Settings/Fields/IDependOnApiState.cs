/*
 * Contract for settings fields whose state depends on the device pipeline, where PullApiState
 * rereads the pipeline into IsApiBusy.
 */
using Plot_and_Store.Properties;

namespace Plot_and_Store.ViewModel.Settings.Fields
{
    public interface IDependOnApiState
    {
        public static string API_STATE_ERROR_RESOLUTION_MESSAGE => Resources.PleaseWaitForTheScanToCompleteOrSensorsToFinishBeingAddedAndClickTheRefreshButtonToTryAgain;

        public bool IsApiBusy { get; }

        public void PullApiState();
    }
}
