/*
 * Contract for filling a given context with starting data asynchronously.
 */
using Microsoft.EntityFrameworkCore;

namespace Evrelix.FileManager.Context {
  public interface ISeedDataProvider<T> where T : DbContext {
    Task SeedDatabaseAsync(T context);
  }
}
