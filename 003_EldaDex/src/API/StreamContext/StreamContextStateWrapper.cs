/*
 * Enforces a lifecycle on a wrapped stream context, so configure, start, stop, save and dispose
 * run only in the order the incoming-state table allows. Each public call first takes the
 * per-instance state mutex and checks the transition. Calls that touch the pipeline then also take
 * the caller-supplied pipeline mutex around the wrapped call. State advances only after the
 * wrapped call returns. Stopped is reached through the wrapped context's CollectionComplete event,
 * which also forwards to the caller's handler.
 */
using System.Diagnostics.CodeAnalysis;
using SolmeLix.Events;
using EldaDex.API.Utility;
using EldaDex.Exceptions;
using EldaDex.Models;
using EldaDex.Utility;
using IxdaVik.Extensions;

namespace EldaDex.API.StreamContext
{
    [ExcludeFromCodeCoverage(Justification = "Developer instantiated exceptions in this file are given specific messages")]
    internal class StreamContextStateWrapper : IStreamContext
    {
        #region Fields and Properties

        /// <summary>
        /// Each target state maps to the only states it may be entered from, so the lifecycle runs
        /// Unconfigured, Configured, Streaming, Stopped, Disposed, except that a context that never
        /// started streaming may also be disposed.
        /// </summary>
        private static readonly IReadOnlyDictionary<ContextState, IEnumerable<ContextState>> _validIncomingStates = new Dictionary<ContextState, IEnumerable<ContextState>>
        {
            { ContextState.Unconfigured, [] },
            { ContextState.Configured, [ContextState.Unconfigured] },
            { ContextState.Streaming, [ContextState.Configured] },
            { ContextState.Stopped, [ContextState.Streaming] },
            { ContextState.Disposed, [ContextState.Unconfigured, ContextState.Configured, ContextState.Stopped] },
        };

        /// <summary>
        /// Wraps the semaphore passed to the constructor, so pipeline work here is serialized with
        /// any other code holding that same semaphore.
        /// </summary>
        private readonly AsyncMutex _pipelineMutex;
        /// <summary>
        /// Guards _state; public methods take it before _pipelineMutex, keeping one lock order.
        /// </summary>
        private readonly AsyncMutex _stateMutex = new();
        private readonly SolmeLix.Pipelines.Pipeline? _pipeline;
        private readonly EventHandler<CollectionCompleteEvent> _collectionCompleteHandler;
        private ContextState _state = ContextState.Unconfigured;

        private IInternalStreamContext? _wrappedContext;

        #endregion

        #region Constructor

        public StreamContextStateWrapper(SemaphoreSlim pipelineMutex, SolmeLix.Pipelines.Pipeline? pipeline, IInternalStreamContext wrappedContext, EventHandler<CollectionCompleteEvent> collectionCompleteHandler)
        {
            if (pipelineMutex == null) throw new ArgumentNullException(nameof(pipelineMutex));

            _pipelineMutex = new AsyncMutex(pipelineMutex);
            _pipeline = pipeline;

            _wrappedContext = wrappedContext ?? throw new ArgumentNullException(nameof(wrappedContext));
            _collectionCompleteHandler = collectionCompleteHandler ?? throw new ArgumentNullException(nameof(collectionCompleteHandler));

            _wrappedContext.CollectionComplete += OnCollectionComplete;
        }

        #endregion

        #region Public Methods

        public async Task<IEnumerable<MasterBridgeComponent>> ConfigureAsync()
        {
            return await _stateMutex.RunAsync(async () =>
            {
                ValidateStateTransition(ContextState.Configured);

                return await _pipelineMutex.RunAsync(async () =>
                {
                    // The second check reads CurrentState afresh, so if disarming leaves the
                    // pipeline READY_TO_STREAM the stream is configured in this same call; in any
                    // other pipeline state both steps are skipped and only the consuming modules
                    // are configured.
                    if (_pipeline.CurrentState == SolmeLix.Pipelines.Pipeline.ProcessState.STREAMING)
                    {
                        await _wrappedContext.DisarmIfConfiguringIsNeeded();
                    }

                    if (_pipeline.CurrentState == SolmeLix.Pipelines.Pipeline.ProcessState.READY_TO_STREAM)
                    {
                        await _wrappedContext.ConfigureStreamAsync();
                    }

                    var configResult = await _wrappedContext.ConfigureConsumingModules();

                    // Set only after every await succeeds, so an exception leaves the context
                    // Unconfigured and configuring can be tried again.
                    _state = ContextState.Configured;

                    return configResult;
                });
            });

        }

        public async Task StartAsync()
        {
            await _stateMutex.RunAsync(async () =>
            {
                ValidateStateTransition(ContextState.Streaming);

                await _pipelineMutex.RunAsync(async () =>
                {
                    await _wrappedContext.StartAsync();

                    _state = ContextState.Streaming;
                });
            });

        }

        /// <summary>
        /// Leaves _state unchanged: the context becomes Stopped only when the wrapped context
        /// raises CollectionComplete, so SaveAsync and DisposeAsync fail their checks until that
        /// event has been handled.
        /// </summary>
        public async Task StopAsync()
        {
            await _stateMutex.RunAsync(async () =>
            {
                ValidateStateTransition(ContextState.Stopped);

                await _pipelineMutex.RunAsync(_wrappedContext.StopAsync);
            });
        }

        public async Task SaveAsync()
        {
            await _stateMutex.RunAsync(async () =>
            {
                // Unlike the transition checks this throws InvalidOperationException, and saving
                // does not change the state, so it may be repeated while Stopped.
                ValidateCurrentState(ContextState.Stopped);

                await _wrappedContext.SaveAsync();
            });
        }

        public async ValueTask DisposeAsync()
        {
            await _stateMutex.RunAsync(async () =>
            {
                // Streaming is not an allowed source, so a running context must reach Stopped
                // first; a second call throws because Disposed is not an incoming state of itself.
                ValidateStateTransition(ContextState.Disposed);

                await _wrappedContext.DisposeAsync();

                _state = ContextState.Disposed;
                // After this, every public method fails its state check before it would use the
                // null reference.
                _wrappedContext = null;
            });
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Does not await: the state update is queued on _stateMutex, and failures, such as
        /// completion arriving when the context is not Streaming, go to the ExecuteSafeAsync
        /// callback, which writes them to the debug log instead of reaching the event raiser.
        /// </summary>
        private void OnCollectionComplete(object sender, CollectionCompleteEvent e)
        {
            _stateMutex.RunAsync(() =>
            {
                DebugLog.Write("StreamContextStateWrapper: Notified of stream completion");

                ValidateStateTransition(ContextState.Stopped);

                _state = ContextState.Stopped;

                _collectionCompleteHandler?.Invoke(this, e);
            }).ExecuteSafeAsync(ex => DebugLog.Write($"Could not handle end of stream: {ex}"));
        }

        /// <summary>
        /// The table holds every state, so the lookup cannot miss; for example, from Streaming to
        /// Disposed the list Unconfigured, Configured, Stopped lacks Streaming, so it throws.
        /// </summary>
        private void ValidateStateTransition(ContextState nextState)
        {
            if (!_validIncomingStates[nextState].Any(s => s == _state))
            {
                throw new InvalidStateTransitionException($"Context was in '{_state}' state: could not transition to '{nextState}'.");
            }
        }

        private void ValidateCurrentState(ContextState expectedState)
        {
            if (_state != expectedState) throw new InvalidOperationException($"Context was in '{_state}' state: expected to be in '{expectedState}'.");
        }

        #endregion

        private enum ContextState
        {
            Unconfigured,
            Configured,
            Streaming,
            Stopped,
            Disposed,
        }
    }
}
