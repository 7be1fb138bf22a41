/*
 * Holds an executing flag behind a lock and invokes a change callback only when a set actually
 * changes the value, so setting true twice fires the callback once.
 */
using System;

namespace IxdaVik.Commands
{
    class ExecutionStateManager
    {
        private readonly Action _onExecutionStateChanged;
        private readonly object _isExecutingLock = new object();
        private bool _isExecuting;

        public ExecutionStateManager(Action onExecutionStateChanged)
        {
            // The callback is required; a null one throws at construction.
            _onExecutionStateChanged = onExecutionStateChanged ?? throw new ArgumentNullException(nameof(onExecutionStateChanged));
        }

        public bool IsExecuting
        {
            get
            {
                lock (_isExecutingLock)
                {
                    return _isExecuting;
                }
            }
            set
            {
                bool hasChanged = false;
                lock (_isExecutingLock)
                {
                    if ( _isExecuting != value)
                    {
                        hasChanged = true;
                        _isExecuting = value;
                    }
                }
                if (hasChanged)
                {
                    // Invoked after the lock is released, so the callback can read IsExecuting
                    // without holding the lock.
                    _onExecutionStateChanged();
                }
            }
        }
    }
}
