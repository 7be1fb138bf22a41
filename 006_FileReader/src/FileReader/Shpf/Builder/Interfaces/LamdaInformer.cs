/*
 * Informer that forwards each value to the delegate given at construction, once per Inform call.
 */
namespace FileReader.Shpf.Builder.Interfaces;

public class LamdaInformer<T> : IShpfInformer<T>
{
    private readonly Action<T> _internalInformee;

    public LamdaInformer(Action<T> internalInformee)
    {
        _internalInformee = internalInformee;
    }
    
    public void Inform(T value)
    {
        _internalInformee.Invoke(value);
    }
}
