/*
 * Contract for a sensor model that has a configure command and can open its configuration window.
 */
using System.Windows.Input;

namespace TrignoControlUtility_API.Model.TrignoLink
{
    internal interface IConfigurableSensor
    {
        ICommand ConfigureCommand { get; set; }

        void OpenConfiguration(IApplicationStateModel applicationState);
    }
}
