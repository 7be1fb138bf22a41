/*
 * Static slot for the key binding settings object, shared by the whole process. It stays null
 * until something assigns it.
 */
using IxdaVik.Commands;

namespace TrignoControlUtility_API.ViewModel
{
    public class TcuKeyConfiguration
    {
        public static ITCUSettingsKeyBinding Instance
        {
            get;
            set;
        }
    }
}
