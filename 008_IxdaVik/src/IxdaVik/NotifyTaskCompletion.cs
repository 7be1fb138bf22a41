using IxdaVik.BaseClasses;

namespace IxdaVik;

/// <summary>
/// Watches a task so a view can bind to whether it is still running.
/// </summary>
public class NotifyTaskCompletion : PropertyChangedBase
{
    public NotifyTaskCompletion(Task task)
    {
        Task = task;
        if (!task.IsCompleted)
            _ = WatchTaskAsync(task);
    }

    public Task Task { get; }
    public bool IsNotCompleted => !Task.IsCompleted;
    public bool IsSuccessfullyCompleted => Task.Status == TaskStatus.RanToCompletion;

    private async Task WatchTaskAsync(Task task)
    {
        try
        {
            await task;
        }
        catch
        {
            // A faulted task leaves Result at its default.
        }
        // A null name raises every property, Result of the generic form included.
        RaisePropertyChanged(null);
    }
}

/// <summary>
/// Watches a task whose result a view binds to once it has completed.
/// </summary>
public class NotifyTaskCompletion<T> : NotifyTaskCompletion
{
    public NotifyTaskCompletion(Task<T> task) : base(task)
    {
    }

    public new Task<T> Task => (Task<T>)base.Task;
    public T Result => IsSuccessfullyCompleted ? Task.Result : default;
}
