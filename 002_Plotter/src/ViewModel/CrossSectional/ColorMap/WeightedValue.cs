/*
 * One interpolated heatmap cell (x, y) as a weighted sum, where weight[k] multiplies the cell at
 * (wx[k], wy[k]), so the three lists grow together and stay the same length.
 */
using System.Collections.Generic;

namespace Plotter.ViewModel.CrossSectional.ColorMap
{
    public class WeightedValue
    {

        public List<int> wx { get; set; }
        public List<int> wy { get; set; }
        public int x { get; set; }
        public int y { get;set; }
        public List<double> weight { get; set; }
        public WeightedValue() { 
            wx = new List<int>();
            wy = new List<int>();
            weight = new List<double>();
        }
    }
}
