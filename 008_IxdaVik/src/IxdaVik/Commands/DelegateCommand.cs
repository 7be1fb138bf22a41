/*
 * Fixes the type argument of DelegateCommand<T> to object. Each constructor passes its arguments
 * straight to the matching base constructor, including the one that takes an existing command plus
 * a new predicate.
 */
using System;

namespace IxdaVik.Commands
{
    /// <summary>
    /// Represents a DelegatedCommand with a type of 'object'
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action<object> executeAction) : base(executeAction) { }
        public DelegateCommand(Action<object> executeAction, Func<object,bool> canExecuteAction) : base(executeAction, canExecuteAction) { }
        public DelegateCommand(DelegateCommand baseCommand, Func<object, bool> canExecuteAction) : base(baseCommand, canExecuteAction) { }
    }
}
