/*
 * Builds an IStaticContext from a ModuleCollection; GetContext is internal, so only this assembly
 * can call it.
 */
using System.Threading.Tasks;

using EldaDex.Utility;

namespace EldaDex.API.StaticContext;

public interface IStaticContextConfiguration
{
    internal Task<IStaticContext> GetContext(ModuleCollection moduleCollection);
}
