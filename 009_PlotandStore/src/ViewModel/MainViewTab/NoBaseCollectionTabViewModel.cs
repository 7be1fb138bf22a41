using SolmeLix.EvrelixDevices;
using IxdaVik.Commands;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Properties;
using Plot_and_Store.ViewModel.MainViewTab.Abstract;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Settings.TrignoSystems;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SolmeLix.Utils;


namespace Plot_and_Store.ViewModel.MainViewTab
{
    /// <summary>
    /// View model that displays the collection view with no Trigno Base Station nor Link found.
    /// </summary>
    internal class NoBaseCollectionTabViewModel : CollectionTabViewModelBase
    {
        private readonly Func<bool> _initializeAPIPipeline;
        private readonly OverlayViewModel _overlayViewModel;

        public NoBaseCollectionTabViewModel(OverlayViewModel overlayViewModel, Func<bool> initializeAPIPipeline)
            : base()
        {
            _initializeAPIPipeline = initializeAPIPipeline;
            _overlayViewModel = overlayViewModel;
            FindConnectedTrignoSystemCommand = new DelegateCommand(OnFindConnectedTrignoSystemCommand);
        }

        /// <summary>
        /// Command used for finding Trigno systems connected to the computer.
        /// </summary>
        public ICommand FindConnectedTrignoSystemCommand { get; }



        /// <summary>
        /// Function called when command executes, attempts to sync device state with the UI to display
        /// our connected Trigno System.
        /// </summary>
        /// <param name="obj">Information passed when the command is executed</param>
        public async void OnFindConnectedTrignoSystemCommand(object obj)
        {
            LoadingOverlayViewModel loadingOverlay = new LoadingOverlayViewModel
            {
                LoadingMessage = Resources.SearchingForTrignoSystems,
                ShowBackground = true
            };
            _overlayViewModel.Show(loadingOverlay);

            // Runs on a worker thread to keep the UI responsive. The initializer marshals its own
            // UI work to the dispatcher.
            bool systemFound;
            try
            {
                systemFound = await Task.Run(_initializeAPIPipeline);
            }
            catch (Exception)
            {
                systemFound = false;
            }
            if (systemFound)
            {
                loadingOverlay.LoadingMessage = Resources.LoadingTrignoSystem;
            }
            // Keeps the overlay on screen for at least one second after the search, so the result
            // message can be read before Hide.
            await Task.Delay(1000);
            _overlayViewModel.Hide();
        }
    }
}
