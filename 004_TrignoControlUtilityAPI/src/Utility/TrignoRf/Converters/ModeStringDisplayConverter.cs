/*
 * Prepares a mode string for display by removing its first comma-separated section that mentions
 * "skin", along with the comma that follows it.
 */
namespace TrignoControlUtility_API.Utility.TrignoRf.Converters
{
    internal class ModeStringDisplayConverter
    {
        public string GetDisplayString(string modeString)
        {
            return RemoveSkinCheck(modeString);
        }

        private string RemoveSkinCheck(string modeString)
        {
            // The match ignores case. For example, "EMG,Skin Check,ACC" finds "Skin Check", sees a
            // comma after it and returns "EMG,ACC".
            var skin = modeString.Split(',').ToList().FirstOrDefault(section => section.ToLowerInvariant().Contains("skin"));
            if(skin != null)
            {
                int pivot = modeString.IndexOf(skin) + skin.Length;
                if(pivot < modeString.Length && modeString[pivot] == ',')
                {
                    skin += ",";
                }

                return modeString.Replace(skin, "");
            }

            return modeString;
        }
    }
}
