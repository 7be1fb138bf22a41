/*
 * Checks two task helpers: ExecuteSafeAsync passes a fault to its handler instead of throwing, and
 * NotifyTaskCompletion raises PropertyChanged once its task finishes.
 */
using IxdaVik;
using IxdaVik.Extensions;

namespace WpfToolkit.Tests;

public class TaskTests
{
    [Fact]
    public async Task ExecuteSafeAsync_hands_a_fault_to_onError_and_completes()
    {
        Exception caught = null;
        var fault = new InvalidOperationException();

        // The await returns normally; had the fault escaped, the test would fail before the
        // assertion.
        await Task.FromException(fault).ExecuteSafeAsync(onError: e => caught = e);

        Assert.Same(fault, caught);
    }

    [Fact]
    public async Task NotifyTaskCompletion_tells_the_view_when_the_result_is_there()
    {
        var source = new TaskCompletionSource<int>();
        var watched = new NotifyTaskCompletion<int>(source.Task);
        var raised = new TaskCompletionSource<string>();
        // TrySetResult keeps only the first property name raised, so later notifications are
        // ignored.
        watched.PropertyChanged += (_, e) => raised.TrySetResult(e.PropertyName);
        Assert.True(watched.IsNotCompleted);

        source.SetResult(7);

        // A null name refreshes every binding, Result included.
        Assert.Null(await raised.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        Assert.Equal(7, watched.Result);
    }
}
