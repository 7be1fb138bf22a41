/*
 * Extends the EF Core context factory with an event raised when the connection string changes.
 */
using Microsoft.EntityFrameworkCore;

namespace Evrelix.FileManager.Context {
  public interface IDynamicDbContextFactory<TContext> : IDbContextFactory<TContext>
    where TContext : DbContext {
    public event EventHandler? ConnectionStringChanged;
  }
}
