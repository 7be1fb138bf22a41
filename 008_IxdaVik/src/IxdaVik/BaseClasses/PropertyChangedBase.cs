/*
 * Base for bindable models: setters call SetProperty, which assigns and raises PropertyChanged
 * only when the value differs by EqualityComparer default equality.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxdaVik.BaseClasses;
public abstract class PropertyChangedBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// The property name comes from the calling member, so call this from the property's own
    /// setter.
    /// </summary>
    protected bool SetProperty<T>(ref T field, T newValue, [CallerMemberName] string? propertyName = null)
    {
        var result = SetPropertyQuiet(ref field, newValue);

        if (result)
            RaisePropertyChanged(propertyName);

        return result;
    }

    protected bool SetPropertyQuiet<T>(ref T field, T newValue)
    {
        if (!EqualityComparer<T>.Default.Equals(field, newValue))
        {
            field = newValue;
            return true;
        }

        return false;
    }

    /// <summary>
    /// A null name, the default, signals that all properties changed.
    /// </summary>
    protected void RaisePropertyChanged(string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
