/*
 * Title text for a display or table column: a name override string and a tooltip string, both
 * stored as given, null included.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class DisplayNameTitle
    {
        public int Version { get; } = 1;

        public DisplayNameTitle(string nameOverride, string tooltip)
        {
            NameOverride = nameOverride;
            Tooltip = tooltip;
        }
        public string NameOverride { get; }

        public string Tooltip { get; }
    }
}
