/*
 * Validation base that asks subclasses for a message per property, where an empty string means
 * valid, and caches the current messages by property name. The indexer and Error read from that
 * cache. ErrorsChanged fires when a property enters or leaves the cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using IxdaVik.ValidationRules;

namespace IxdaVik.BaseClasses;

public abstract class ValidateUserInputBase : PropertyChangedBase, IValidateUserInput
{
    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;
    private readonly Dictionary<string, string> _errors = new();
    protected readonly CommonValidationRules _rules = new();

    public bool HasErrors => _errors.Count() != 0;

    public string this[string propertyName] => GetErrorMessage(propertyName);
    
    public string Error => string.Join(Environment.NewLine, _errors.Values);

    protected void RaiseErrorsChanged(string propertyName)
    {
        RaiseErrorsChanged(new DataErrorsChangedEventArgs(propertyName));
    }

    protected void RaiseErrorsChanged(DataErrorsChangedEventArgs e)
    {
        ErrorsChanged?.Invoke(this, e);
    }

    protected abstract string ValidateProperty(string propertyName);

    protected void CheckForErrors(params string[] propertyNames)
    {
        // Any stops at the first property that has an error, so later names are not revalidated;
        // one ErrorsChanged with an empty name then follows.
        if (propertyNames.Any(propName => GetErrorMessage(propName, false) != ""))
            RaiseErrorsChanged(string.Empty);
    }

    private string GetErrorMessage(string propertyName, bool raiseErrorsChanged = true)
    {
        string error = ValidateProperty(propertyName);

        if (error != "")
        {
            // A property that is already listed keeps its first message, even if validation now
            // returns different text.
            if (!_errors.ContainsKey(propertyName))
            {
                _errors.Add(propertyName, error);
                if (raiseErrorsChanged) RaiseErrorsChanged(propertyName);
            }
        }
        else if (_errors.ContainsKey(propertyName))
        {
            _errors.Remove(propertyName);
            if (raiseErrorsChanged) RaiseErrorsChanged(propertyName);
        }

        return error;
    }
}
