namespace Plot_and_Store.ViewModel.TrialSelection.Overview;

/// <summary>
/// Marks the overview shown for the trials selected in the trial browser: one trial or several.
/// </summary>
public interface ITrialOverview { }
