/*
 * Copies every entry of one dictionary into another; a key already present makes Dictionary.Add
 * throw, leaving earlier entries added.
 */
namespace EldaDex.FileManagement.Extensions;
public static class DictionaryExtensions
{
    public static void Add<TKey, TValue>(this Dictionary<TKey, TValue> self, Dictionary<TKey, TValue> other)
    {
        foreach (var (key, value) in other)
        {
            self.Add(key, value);
        }
    }
}
