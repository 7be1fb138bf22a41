/*
 * Internal contract requiring view models to expose a read-only display name.
 */
using System.ComponentModel;

namespace TrignoControlUtility_API.ViewModel
{
    internal interface IControlUtilityViewModel
    {
        public string DisplayName { get; }
    }
}
