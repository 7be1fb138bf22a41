/*
 * Turns raw configuration values into display labels: known codes map to fixed text or localized
 * resources, a null value or null model becomes an empty string, and any other value is shown
 * unchanged.
 */
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Properties;

namespace TrignoControlUtility_API.Utility.TrignoRf
{
    internal class ConfigurationValueDisplayConverter
    {
        public string GetDisplayString(ConfigurationValueModel value)
        {
            // A null model passes null on, and the switch maps null to an empty string.
            return GetDisplayString(value?.Value);
        }

        public string GetDisplayString(string value)
        {
            switch (value)
            {
                case "low":
                    return "DC-100";
                case "high":
                    return "DC-1000";
                case null:
                    return "";
                case "RLDMID":
                    return Resources.FixedReference;
                case "RLD":
                    return Resources.ActiveReference;
                case "top rows":
                    return Resources.TopRows;
                case "center columns":
                    return Resources.CenterColumns;
                // Only these exact comma-separated lists map to short corner labels. Any other
                // list, even the same numbers in another order, falls through to default and is
                // shown as is.
                case "1,2,3,6,7,8,9,10,11":
                    return "Top R";
                case "2,3,4,5,6,7,10,11,12":
                    return "Bottom R";
                case "6,7,8,9,10,11,14,15,16":
                    return "Top L";
                case "5,6,7,10,11,12,13,14,15":
                    return "Bottom L";

                default:
                    return value;
            }
        }
    }
}
