/*
 * Two input flags for a page layout: whether a threshold is used and whether a global group
 * selector applies.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class InputConfiguration
    {
        public int Version { get; } = 1;

        public InputConfiguration(bool usesThreshold, bool globalGroup)
        {
            UsesThreshold = usesThreshold;
            // The globalGroup argument is stored under the name GlobalGroupSelector.
            GlobalGroupSelector = globalGroup;
        }

        public bool UsesThreshold { get; }

        public bool GlobalGroupSelector { get; }
    }
}
