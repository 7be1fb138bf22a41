/*
 * Disposable contract that runs an async operation for a result and then commits it as a separate
 * step.
 */
namespace Evrelix.FileManager.FileManagement.Importers {
  public interface ITransaction<T> : IDisposable {
    Task<T> ExecuteAsync();
    void Commit();
  }
}
