/*
 * Checks that StaticContextStateWrapper forwards Configure, Display, Save and Dispose to the
 * wrapped IStaticContext only in that order. Save may be repeated. Any call out of order must
 * throw before it reaches the context. RecordingContext logs each call by name so the exact
 * sequence can be compared.
 */
using EldaDex.API.StaticContext;
using EldaDex.Exceptions;

namespace MasterBridge.Tests;

public class StaticContextStateWrapperTests
{
    private class RecordingContext : IStaticContext
    {
        public List<string> Calls { get; } = new();
        public Task ConfigureAsync() { Calls.Add("Configure"); return Task.CompletedTask; }
        public Task DisplayAsync() { Calls.Add("Display"); return Task.CompletedTask; }
        public Task SaveAsync() { Calls.Add("Save"); return Task.CompletedTask; }
        public ValueTask DisposeAsync() { Calls.Add("Dispose"); return ValueTask.CompletedTask; }
    }

    [Fact]
    public async Task Review_lifecycle_runs_the_wrapped_context_in_order()
    {
        var context = new RecordingContext();
        var wrapper = new StaticContextStateWrapper(context);

        await wrapper.ConfigureAsync();
        await wrapper.DisplayAsync();
        await wrapper.SaveAsync();
        // A second Save is accepted, so saving can repeat before Dispose.
        await wrapper.SaveAsync();
        await wrapper.DisposeAsync();

        Assert.Equal(["Configure", "Display", "Save", "Save", "Dispose"], context.Calls);
    }

    [Fact]
    public async Task Steps_out_of_order_are_refused_without_reaching_the_context()
    {
        var context = new RecordingContext();
        var wrapper = new StaticContextStateWrapper(context);

        await Assert.ThrowsAsync<InvalidStateTransitionException>(wrapper.DisplayAsync);
        // Save before Configure throws exactly ApplicationException, as Assert.ThrowsAsync
        // requires the exact type. This differs from the InvalidStateTransitionException of the
        // other refusals.
        await Assert.ThrowsAsync<ApplicationException>(wrapper.SaveAsync);
        await wrapper.ConfigureAsync();
        await Assert.ThrowsAsync<InvalidStateTransitionException>(wrapper.ConfigureAsync);
        // Dispose straight after Configure is refused as well.
        await Assert.ThrowsAsync<InvalidStateTransitionException>(async () => await wrapper.DisposeAsync());

        // Only the one valid Configure reached the context, and every refused call left no trace.
        Assert.Equal(["Configure"], context.Calls);
    }
}
