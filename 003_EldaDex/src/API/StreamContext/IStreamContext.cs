/*
 * Public stream context whose configure step returns MasterBridgeComponent items, alongside start,
 * stop, save and dispose.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using EldaDex.Models;

namespace EldaDex.API.StreamContext;

public interface IStreamContext
{
    // methods
    Task<IEnumerable<MasterBridgeComponent>> ConfigureAsync();
    Task StartAsync();
    Task StopAsync();
    Task SaveAsync();
    ValueTask DisposeAsync();
}
