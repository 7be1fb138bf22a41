/*
 * Checks that OverlayViewModel shows and loads an overlay, follows its close request to a next
 * overlay, and drops it on the last close or on Hide. The nested Overlay fake counts Load calls
 * and raises CloseRequested, passing a next overlay only when one is given.
 */
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;

namespace WpfToolkit.Tests;

public class OverlayViewModelTests
{
    /// <summary>
    /// Test double whose Load count lets the test see that each overlay is loaded once when shown.
    /// </summary>
    private class Overlay : IOverlayContent
    {
        public event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;
        public int Loads { get; private set; }
        public void Load() => Loads++;
        public void Close(IOverlayContent next = null) =>
            CloseRequested?.Invoke(this, next == null ? new OverlayCloseRequestedEventArgs() : new OverlayCloseRequestedEventArgs(next));
    }

    [Fact]
    public void Closing_an_overlay_shows_its_next_overlay_and_the_last_one_hides_the_host()
    {
        var host = new OverlayViewModel();
        var first = new Overlay();
        var second = new Overlay();

        host.Show(first);
        Assert.True(host.IsVisible);
        Assert.Equal(1, first.Loads);

        // A close with a next overlay swaps the content, so the host stays visible.
        first.Close(second);
        Assert.Same(second, host.Content);
        Assert.Equal(1, second.Loads);
        Assert.True(host.IsVisible);

        second.Close();
        Assert.Null(host.Content);
        Assert.False(host.IsVisible);

        // The first overlay is no longer listened to once it has closed.
        first.Close(new Overlay());
        Assert.Null(host.Content);
    }

    [Fact]
    public void Hide_stops_listening_to_the_overlay()
    {
        var host = new OverlayViewModel();
        var overlay = new Overlay();
        host.Show(overlay);

        host.Hide();
        // After Hide this close request must not reach the host, or Content would become the new
        // overlay.
        overlay.Close(new Overlay());

        Assert.Null(host.Content);
        Assert.False(host.IsVisible);
    }
}
