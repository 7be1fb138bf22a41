/*
 * Formats values for report text: numbers to two decimals, and unit names as a parenthesized
 * suffix.
 */
namespace Plot_and_Store.Utility.Analytics
{
    public static class ReportFormat
    {
        public static string ToString(double d)
        {
            // For example, 1234.5 becomes "1,234.50" under an en-US culture.
            return string.Format("{0:N2}", d);
        }

        public static string DisplayUnitText(SolmeLix.Utils.Units unit)
        {
            var temp = SolmeLix.Channels.Channel.GetUnitName(unit);

            // An empty unit name is returned as is, so no bare " ()" gets appended.
            if (temp.Length == 0)
            {
                return temp;
            }
            else
            {
                return " (" + temp + ")";
            }
        }
    }
}
