namespace Plot_and_Store.ViewModel.Plots.TrialSettingsControls;

/// <summary>
/// Marks the trial settings controls shown beside a static review: the live TrialSettingsViewModel,
/// or DisabledTrialSettingsControls where they cannot be changed.
/// </summary>
public interface ITrialSettingsControls { }
