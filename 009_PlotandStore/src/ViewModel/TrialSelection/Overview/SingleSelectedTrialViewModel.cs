/*
 * Summarizes a single selected trial: its data, a tag manager for that trial, a delete command
 * from the caller, and an edit command that opens the edit-trial overlay.
 */
using IxdaVik.Commands;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Model.TrialSelection;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.Tags;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.TrialSelection.Overview;
public class SingleSelectedTrialViewModel : ITrialOverview {
    private readonly SelectedTrialViewModelDependencyFactory _dependencyFactory;
    private readonly OverlayViewModel _overlayViewModel;

    #region Methods
    public SingleSelectedTrialViewModel(SelectedTrialViewModelDependencyFactory dependencyFactory, TrialDto trial, ICommand deleteTrialCommand,
            OverlayViewModel overlayViewModel) {
        _dependencyFactory = dependencyFactory;
        _overlayViewModel = overlayViewModel;

        Trial = trial;
        // The tag manager is built once here, for this one trial.
        TagManager = _dependencyFactory.GetSingleTrialTagManagerViewModel(trial);

        EditTrialCommand = new DelegateCommand(OnEditTrial);
        DeleteTrialCommand = deleteTrialCommand;
    }

    /// <summary>
    /// Each edit opens a new edit view model for the same TrialDto on the shared overlay.
    /// </summary>
    private void OnEditTrial(object obj) {
        _overlayViewModel.Show(_dependencyFactory.GetEditTrialViewModel(Trial));
    }

    #endregion
    #region Properties
    public TrialDto Trial { get; }
    public TagManagerViewModel TagManager { get; }
    public ICommand EditTrialCommand { get; }
    public ICommand DeleteTrialCommand { get; }

    #endregion
}
