/*
 * An IProgress<T> that runs the given callback directly on whichever thread calls Report.
 */
namespace Plot_and_Store.Utility;
internal class ProgressUpdater<T> : IProgress<T>
{
    private readonly Action<T> _onProgressUpdate;

    public ProgressUpdater(Action<T> onProgressUpdate)
    {
        _onProgressUpdate = onProgressUpdate;
    }

    public void Report(T value)
    {
        _onProgressUpdate(value);
    }
}
