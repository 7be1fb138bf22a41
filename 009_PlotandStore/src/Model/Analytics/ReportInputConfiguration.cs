/*
 * Holds two init-only flags describing how report input is set up.
 */
namespace Plot_and_Store.Model.Analytics
{
    public class ReportInputConfiguration
    {
        public bool UsesThreshold { get; init; }
        public bool GlobalGroupSelector { get; init; }
    }
}
