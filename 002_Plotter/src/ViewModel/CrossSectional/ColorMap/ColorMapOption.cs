/*
 * Pairs a display name with a two-dimensional table of RGB values.
 */
namespace Plotter.ViewModel.CrossSectional.ColorMap
{
    public class ColorMapOption
    {
        public string Name {  get; set; }
        public double[,] RGBVals { get; set; }
    }
}
