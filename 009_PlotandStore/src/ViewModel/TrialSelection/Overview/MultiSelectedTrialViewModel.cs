/*
 * Summarizes several selected trials: how many there are, a delete command from the caller, and
 * one tag manager built for all of them that shares the AppliedTags collection.
 */
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Model.TrialSelection;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.Tags;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.TrialSelection.Overview;
public class MultiSelectedTrialViewModel : ITrialOverview {
    public MultiSelectedTrialViewModel(SelectedTrialViewModelDependencyFactory dependencyFactory,
                                        IEnumerable<TrialDto> trials, ICommand deleteTrialsCommand) {
        // The trials are counted here and enumerated again by the factory.
        NumTrials = trials.Count();
        DeleteTrialsCommand = deleteTrialsCommand;

        // AppliedTags comes from a property initializer, which runs before this body, so the
        // factory gets the same collection the view binds to.
        TagManager = dependencyFactory.GetMultiTrialTagManagerViewModel(trials, AppliedTags);
    }

    public int NumTrials { get; }
    public ObservableCollection<TagDto> AppliedTags { get; } = new();
    public TagManagerViewModel TagManager { get; }
    public ICommand DeleteTrialsCommand { get; }
}
