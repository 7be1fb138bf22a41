/*
 * Checks that two overlapping Cache requests for the same channel and calculation both get the
 * value stored by the first computation to finish, and that the cache keeps one entry.
 */
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Service.Analytics;

namespace PlotandStore.Tests;

public class AnalyticsCacheTests
{
    [Fact]
    public async Task TwoOverlappingRequestsForOneKey_BothGetTheFirstStoredValue()
    {
        // Each computation the cache starts is queued unfinished, so the test decides when and in
        // what order they complete.
        var pending = new Queue<TaskCompletionSource<string>>();
        var cache = new Cache<string, string, string>(channel => channel, (channel, type) =>
        {
            var computation = new TaskCompletionSource<string>();
            pending.Enqueue(computation);
            return computation.Task;
        });

        var first = cache.GetAsync("EMG 1", CalculationType.Max);
        var second = cache.GetAsync("EMG 1", CalculationType.Max);
        // The first computation finishes first, and its result, not the second's, is what both
        // callers get.
        pending.Dequeue().SetResult("first");
        pending.Dequeue().SetResult("second");

        Assert.Equal("first", await first);
        Assert.Equal("first", await second);
        Assert.Equal("first", Assert.Single(cache.Data).Value);
    }
}
