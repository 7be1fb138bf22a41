namespace FileReader.Shpf.Builder.Interfaces;

/// <summary>
/// Internal source only interface which conforms to the informer pattern in
/// order to generically create builder objects from Shpf contents
/// </summary>
public interface IShpfInformer<T>
{
    /// <summary>
    /// Hands the builder to the informer, which fills in the values it has read from the file.
    /// </summary>
    void Inform(T value);
}
