/*
 * Informer that ignores every value; Inform does nothing.
 */
namespace FileReader.Shpf.Builder.Interfaces;

public class EmptyInformer<T> : IShpfInformer<T>
{
    public void Inform(T value)
    {
        // do nothing
    }
}
