/*
 * An immutable pairing of the object that started a task with the result the task produced.
 */
namespace Plot_and_Store.Utility.Tasks;
public abstract class TaskResultContext<TOriginalContext, TResult>
{
    public TaskResultContext(TOriginalContext originalContext, TResult result)
    {
        OriginalContext = originalContext;
        Result = result;
    }

    public TOriginalContext OriginalContext { get; }
    public TResult Result { get; }
}
