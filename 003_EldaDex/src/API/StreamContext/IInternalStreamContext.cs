/*
 * Stream context steps for use inside this assembly: configuring the stream and its consuming
 * modules, disarming when reconfiguring is needed, then start, stop, save and dispose, with an
 * event raised when collection completes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using SolmeLix.Events;

using EldaDex.Models;

namespace EldaDex.API.StreamContext;

public interface IInternalStreamContext
{
    event EventHandler<CollectionCompleteEvent> CollectionComplete;

    // methods
    Task ConfigureStreamAsync();
    Task<IEnumerable<MasterBridgeComponent>> ConfigureConsumingModules();
    Task DisarmIfConfiguringIsNeeded();
    Task StartAsync();
    Task StopAsync();
    Task SaveAsync();
    ValueTask DisposeAsync();
}
