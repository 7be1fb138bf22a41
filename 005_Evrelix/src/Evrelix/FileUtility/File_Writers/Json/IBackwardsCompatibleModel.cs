/*
 * Lets a model convert itself to the oldest format type T, which is covariant.
 */
namespace Evrelix.FileUtility.File_Writers.Json;
public interface IBackwardsCompatibleModel<out T>
{
  T ConvertToOldest();
}
