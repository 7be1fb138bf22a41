/*
 * Lists the report template kinds; None is the default zero value.
 */
namespace Plot_and_Store.ViewModel.Analytics
{
    public enum TemplateType
    {
        None,
        Amplitude,
        Cyclical,
        Symmetry,
        CoActivation
    }
}
