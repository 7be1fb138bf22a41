using System;
using System.ComponentModel;

namespace IxdaVik.BaseClasses
{
    /// <summary>
    /// IValidateUserInput - Interface that must be implemented when we need user input
    ///     validated.
    /// </summary>
    public interface IValidateUserInput : INotifyPropertyChanged, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Raised when the validation errors of this object change.
        /// </summary>
        event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

        /// <summary>
        /// A simple boolean denoting whether or not the current state of this object
        /// has any errors.
        /// </summary>
        bool HasErrors { get; }
    }
}
