/*
 * Contract returning one key binding for each plotter action: placing a marker, a marker pair or a
 * marker group, and going to the live trace.
 */
namespace Evrelix.Plotter.Interface
{
    public interface IPlotterSettingsKeyBinding
    {
        IPlotterActionKeyBinding PlaceEventMarker();
        IPlotterActionKeyBinding PlaceEventMarkerPair();
        IPlotterActionKeyBinding GoToLiveTrace();
        IPlotterActionKeyBinding PlaceEventMarkerGroup();
    }
}
