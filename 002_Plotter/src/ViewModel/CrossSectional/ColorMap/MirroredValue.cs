/*
 * One border copy in the heatmap: cell (x, y) takes the value already at (wx, wy).
 */
namespace Plotter.ViewModel.CrossSectional.ColorMap
{
    public class MirroredValue
    {
        public int wx { get; set; } 
        public int wy { get; set; } 
        public int x { get; set; }
        public int y { get; set; }
    }
}
