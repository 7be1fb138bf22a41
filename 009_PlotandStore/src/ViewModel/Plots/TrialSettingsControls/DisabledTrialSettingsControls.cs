/*
 * An ITrialSettingsControls implementation with no members of its own.
 */
namespace Plot_and_Store.ViewModel.Plots.TrialSettingsControls;

internal class DisabledTrialSettingsControls : ITrialSettingsControls { }
