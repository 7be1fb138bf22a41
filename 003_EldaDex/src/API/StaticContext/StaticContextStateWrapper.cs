/*
 * Wraps another static context and enforces a strict one-way life cycle: configure, then display,
 * then any number of saves, then dispose. Every call runs under one async mutex, so overlapping
 * calls are handled one at a time. The state moves forward only after the wrapped call completes
 * without an exception, so a failed step can be retried. Calls made out of order throw before the
 * wrapped context is touched.
 */
using System.Linq;
using EldaDex.API.Utility;
using EldaDex.Exceptions;

namespace EldaDex.API.StaticContext
{
    internal class StaticContextStateWrapper : IStaticContext
    {
        /// <summary>
        /// Maps each target state to the states it may be entered from; nothing leads back to
        /// Unconfigured, and Disposed can only be reached from Displayed, so disposing a context
        /// that was never displayed throws.
        /// </summary>
        private readonly static System.Collections.Generic.IReadOnlyDictionary<ContextState, System.Collections.Generic.IEnumerable<ContextState>> _validIncomingStates =
            new System.Collections.Generic.Dictionary<ContextState, System.Collections.Generic.IEnumerable<ContextState>>
            {
                { ContextState.Unconfigured,    System.Linq.Enumerable.Empty<ContextState>() },
                { ContextState.Configured,      [
                    ContextState.Unconfigured
                ] },
                { ContextState.Displayed,       [
                    ContextState.Configured
                ] },
                { ContextState.Disposed,        [
                    ContextState.Displayed
                ] },
            };

        private IStaticContext _wrappedContext;

        private readonly AsyncMutex _stateMutex = new AsyncMutex();
        private ContextState _state = ContextState.Unconfigured;

        public StaticContextStateWrapper(IStaticContext wrappedContext)
        {
            _wrappedContext = wrappedContext
                ?? throw new System.ArgumentNullException(nameof(wrappedContext));
        }

        public async System.Threading.Tasks.Task ConfigureAsync()
        {
            await _stateMutex.RunAsync(async () =>
            {
                ValidateStateTransition(ContextState.Configured);

                await _wrappedContext.ConfigureAsync();

                // If the wrapped ConfigureAsync throws, this line is skipped and the state stays
                // Unconfigured.
                _state = ContextState.Configured;
            });
        }

        public async System.Threading.Tasks.Task DisplayAsync()
        {
            await _stateMutex.RunAsync(async () =>
                    {
                        ValidateStateTransition(ContextState.Displayed);

                        await _wrappedContext.DisplayAsync();

                        _state = ContextState.Displayed;
                    });
        }

        public async System.Threading.Tasks.Task SaveAsync()
        {
            await _stateMutex.RunAsync(async () =>
            {
                // Saving does not change the state and may repeat, but only while Displayed.
                if (_state != ContextState.Displayed)
                {
                    throw new System.ApplicationException($"Cannot save static context data when not in the '{ContextState.Displayed}' state.");
                }

                await _wrappedContext.SaveAsync();
            });
        }

        public async System.Threading.Tasks.ValueTask DisposeAsync()
        {
            await _stateMutex.RunAsync(async () =>
            {
                ValidateStateTransition(ContextState.Disposed);

                await _wrappedContext.DisposeAsync();

                _state = ContextState.Disposed;

                // Releasing the wrapped context is safe to follow with more calls, because every
                // operation's state check rejects the Disposed state before the null reference
                // would be used.
                _wrappedContext = null;
            });
        }

        private void ValidateStateTransition(ContextState nextState)
        {
            // The indexer covers every enum value; the transition passes only if the current state
            // is in the allowed incoming set.
            if (!_validIncomingStates[nextState].Any(s => s == _state))
            {
                throw new InvalidStateTransitionException($"Context was in '{_state}' state: could not transition to '{nextState}'.");
            }
        }

        private enum ContextState
        {
            Unconfigured,
            Configured,
            Displayed,
            Disposed,
        }
    }
}
