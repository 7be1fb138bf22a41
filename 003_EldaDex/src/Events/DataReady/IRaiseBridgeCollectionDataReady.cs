/*
 * Raises events when collected component data is ready and when collection completes.
 */
using System;

using SolmeLix.Events;

namespace EldaDex.Events.DataReady;

internal interface IRaiseBridgeCollectionDataReady
{
    event EventHandler<ComponentDataReadyEventArgs> CollectionDataReady;
    event EventHandler<CollectionCompleteEvent> CollectionComplete;
}
