/*
 * Static slot for key binding settings; null until assigned.
 */
using Evrelix.Plotter.Interface;

namespace Evrelix.Plotter.ViewModel.Controls
{
    public class KeyConfiguration
    {
        public static IPlotterSettingsKeyBinding Instance { get; set; }
    }
}
