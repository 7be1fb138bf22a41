/*
 * Asynchronous configure, display, save and dispose steps for a static context.
 */
using System.Threading.Tasks;

namespace EldaDex.API.StaticContext;

public interface IStaticContext
{
    Task ConfigureAsync();
    Task DisplayAsync();
    Task SaveAsync();
    ValueTask DisposeAsync();
}
