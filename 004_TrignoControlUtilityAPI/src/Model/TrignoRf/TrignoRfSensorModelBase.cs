/*
 * Empty base that gives RF sensor models change notification through PropertyChangedBase.
 */
using IxdaVik.BaseClasses;

namespace TrignoControlUtility_API.Model.TrignoRf
{
    internal class TrignoRfSensorModelBase : PropertyChangedBase { }
}
