namespace TrignoControlUtility_API.ViewModel.TrignoRf
{
    using IxdaVik.BaseClasses;
    using TrignoControlUtility_API.Model.TrignoRf;

    /// <summary>A base class for all Trigno RF Sensor view-models.</summary>
    internal class TrignoRfSensorViewModelBase : PropertyChangedBase
    {
        /// <summary>Gets a model of the Trigno RF sensor.</summary>
        public virtual TrignoRfSensorModel Model { get; }
    }
}
