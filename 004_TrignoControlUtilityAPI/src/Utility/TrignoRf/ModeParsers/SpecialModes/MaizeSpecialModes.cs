/*
 * Holds one fixed 16-channel Maize EMG mode string as a static property.
 */
namespace TrignoControlUtility_API.Utility.TrignoRf.ModeParsers.SpecialModes
{
    internal class MaizeSpecialModes
    {
        #region Properties

        public static string Default16ChEMGMode => "16ch, 1000Hz, 17bit, local EC, RLD off, G=1, 20-500Hz, sinc";

        #endregion

    }
}
