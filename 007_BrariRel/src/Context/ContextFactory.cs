/*
 * Creates a new context of any parameterless DbContext type, once CheckInitialization confirms
 * database initialization has finished; otherwise it throws InvalidOperationException.
 */
namespace BrariRel.Context
{
    using BrariRel;
    using Microsoft.EntityFrameworkCore;

    /// <summary>
    /// Database context factory
    /// </summary>
    public class ContextFactory
    {
        internal T GetContext<T>() where T : DbContext, new()
        {
            DatabaseInfo.CheckInitialization();
            return new T();
        }
    }
}
