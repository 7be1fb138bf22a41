/*
 * Builds a fixed heatmap color palette from a table of RGB rows. The constructor sets a 0-to-1
 * value range and passes the table to SetGradient. SetGradient turns the table into evenly spaced,
 * fully opaque gradient stops through CreateGradientStops and installs them as the palette's
 * GradientStops. Because SetGradient is public, a caller can later swap in another RGB table,
 * optionally scaling every channel by an integer factor, without touching Minimum or Maximum.
 */
using SciChart.Charting.Visuals.RenderableSeries;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Plotter.ViewModel
{
    public class EvrelixHeatmapColorPalette : HeatmapColorPalette
    {
        /// <summary>
        /// Each row holds one color as red, green and blue, in that order, on a 0-255 scale. Row
        /// order is gradient order: the first row sits at offset 0 and later rows at increasing
        /// offsets. The values are doubles, and CreateGradientStops multiplies them by its scale
        /// factor before casting to byte.
        /// </summary>
        double[,] hotMap = new double[,]
        {
            { 127, 52, 215 },
            { 127, 55, 217 },
            { 126, 58, 219 },
            { 126, 61, 221 },
            { 126, 63, 223 },
            { 125, 66, 226 },
            { 124, 68, 228 },
            { 124, 70, 230 },
            { 123, 72, 232 },
            { 122, 75, 235 },
            { 121, 77, 237 },
            { 120, 79, 239 },
            { 119, 81, 241 },
            { 118, 82, 243 },
            { 117, 84, 245 },
            { 115, 86, 247 },
            { 114, 88, 249 },
            { 113, 90, 250 },
            { 112, 92, 251 },
            { 111, 94, 252 },
            { 110, 96, 252 },
            { 109, 98, 253 },
            { 108, 100, 252 },
            { 107, 102, 252 },
            { 106, 104, 252 },
            { 105, 106, 252 },
            { 105, 108, 251 },
            { 104, 110, 251 },
            { 103, 112, 250 },
            { 102, 114, 249 },
            { 101, 116, 249 },
            { 100, 118, 248 },
            { 99, 120, 247 },
            { 98, 122, 246 },
            { 97, 124, 245 },
            { 97, 126, 244 },
            { 96, 128, 243 },
            { 95, 130, 243 },
            { 94, 131, 242 },
            { 93, 133, 241 },
            { 92, 135, 240 },
            { 91, 136, 238 },
            { 90, 138, 237 },
            { 88, 140, 236 },
            { 87, 141, 235 },
            { 86, 143, 233 },
            { 85, 144, 232 },
            { 84, 146, 230 },
            { 83, 147, 228 },
            { 82, 149, 227 },
            { 81, 150, 225 },
            { 80, 152, 223 },
            { 78, 153, 222 },
            { 77, 154, 220 },
            { 76, 156, 218 },
            { 75, 157, 217 },
            { 74, 159, 215 },
            { 73, 160, 213 },
            { 71, 162, 211 },
            { 70, 163, 210 },
            { 68, 165, 208 },
            { 67, 166, 206 },
            { 65, 168, 204 },
            { 64, 169, 202 },
            { 62, 171, 200 },
            { 61, 172, 198 },
            { 60, 174, 196 },
            { 58, 175, 194 },
            { 57, 176, 192 },
            { 57, 178, 190 },
            { 56, 179, 188 },
            { 56, 180, 186 },
            { 56, 181, 184 },
            { 56, 183, 182 },
            { 56, 184, 180 },
            { 56, 185, 177 },
            { 57, 186, 175 },
            { 57, 187, 173 },
            { 58, 188, 171 },
            { 59, 189, 169 },
            { 59, 190, 166 },
            { 60, 191, 164 },
            { 61, 193, 162 },
            { 62, 194, 160 },
            { 63, 195, 158 },
            { 64, 196, 155 },
            { 65, 196, 153 },
            { 65, 197, 151 },
            { 66, 198, 149 },
            { 67, 199, 146 },
            { 68, 200, 144 },
            { 68, 201, 142 },
            { 69, 202, 140 },
            { 70, 203, 137 },
            { 70, 204, 135 },
            { 71, 205, 133 },
            { 72, 205, 130 },
            { 72, 206, 128 },
            { 73, 207, 126 },
            { 74, 208, 123 },
            { 74, 209, 121 },
            { 75, 209, 119 },
            { 76, 210, 117 },
            { 76, 211, 114 },
            { 77, 212, 112 },
            { 78, 213, 110 },
            { 78, 213, 108 },
            { 79, 214, 106 },
            { 80, 215, 103 },
            { 80, 216, 100 },
            { 81, 217, 98 },
            { 82, 218, 95 },
            { 82, 219, 92 },
            { 83, 219, 89 },
            { 84, 220, 87 },
            { 85, 221, 84 },
            { 85, 222, 82 },
            { 86, 223, 80 },
            { 87, 224, 78 },
            { 88, 224, 76 },
            { 89, 225, 74 },
            { 90, 226, 73 },
            { 91, 226, 73 },
            { 92, 227, 72 },
            { 93, 227, 72 },
            { 95, 228, 73 },
            { 97, 229, 73 },
            { 99, 229, 73 },
            { 101, 230, 73 },
            { 103, 230, 74 },
            { 106, 231, 74 },
            { 108, 231, 75 },
            { 111, 232, 75 },
            { 114, 232, 76 },
            { 116, 233, 76 },
            { 119, 233, 77 },
            { 122, 233, 78 },
            { 124, 234, 78 },
            { 127, 234, 79 },
            { 130, 234, 79 },
            { 132, 234, 79 },
            { 135, 234, 80 },
            { 137, 235, 80 },
            { 139, 235, 81 },
            { 142, 235, 81 },
            { 144, 235, 82 },
            { 147, 235, 82 },
            { 149, 235, 82 },
            { 152, 235, 83 },
            { 154, 235, 83 },
            { 157, 235, 84 },
            { 159, 235, 84 },
            { 162, 235, 84 },
            { 164, 235, 85 },
            { 166, 235, 85 },
            { 169, 235, 85 },
            { 171, 235, 86 },
            { 173, 236, 86 },
            { 175, 236, 86 },
            { 177, 236, 86 },
            { 179, 236, 87 },
            { 181, 236, 87 },
            { 183, 236, 87 },
            { 185, 236, 87 },
            { 187, 236, 88 },
            { 189, 236, 88 },
            { 191, 236, 88 },
            { 192, 236, 88 },
            { 194, 236, 88 },
            { 196, 236, 89 },
            { 198, 236, 89 },
            { 199, 236, 89 },
            { 201, 236, 89 },
            { 202, 236, 89 },
            { 204, 236, 89 },
            { 205, 235, 90 },
            { 206, 235, 90 },
            { 207, 235, 90 },
            { 208, 234, 90 },
            { 209, 233, 90 },
            { 210, 232, 90 },
            { 211, 231, 90 },
            { 212, 230, 91 },
            { 213, 229, 91 },
            { 214, 227, 91 },
            { 215, 226, 91 },
            { 216, 224, 91 },
            { 217, 223, 91 },
            { 218, 222, 91 },
            { 219, 220, 91 },
            { 220, 219, 91 },
            { 222, 217, 92 },
            { 223, 216, 92 },
            { 224, 215, 92 },
            { 225, 213, 92 },
            { 227, 212, 92 },
            { 228, 211, 92 },
            { 229, 209, 92 },
            { 231, 207, 93 },
            { 232, 206, 93 },
            { 234, 204, 93 },
            { 235, 203, 93 },
            { 236, 201, 93 },
            { 238, 199, 93 },
            { 239, 197, 93 },
            { 240, 196, 93 },
            { 241, 194, 93 },
            { 241, 192, 93 },
            { 242, 190, 93 },
            { 243, 188, 93 },
            { 243, 186, 93 },
            { 244, 184, 93 },
            { 244, 182, 93 },
            { 245, 180, 93 },
            { 245, 177, 93 },
            { 246, 175, 93 },
            { 246, 173, 93 },
            { 247, 170, 93 },
            { 247, 168, 92 },
            { 247, 165, 92 },
            { 248, 163, 92 },
            { 248, 160, 92 },
            { 248, 158, 91 },
            { 248, 155, 91 },
            { 248, 152, 91 },
            { 249, 150, 91 },
            { 250, 148, 90 },
            { 250, 146, 90 },
            { 250, 144, 90 },
            { 250, 142, 90 },
            { 250, 140, 90 },
            { 251, 138, 89 },
            { 251, 136, 89 },
            { 251, 134, 89 },
            { 251, 132, 89 },
            { 251, 130, 89 },
            { 251, 128, 88 },
            { 251, 126, 88 },
            { 251, 124, 88 },
            { 251, 122, 88 },
            { 252, 120, 88 },
            { 252, 118, 88 },
            { 252, 116, 87 },
            { 252, 114, 87 },
            { 252, 112, 87 },
            { 252, 110, 87 },
            { 252, 108, 87 },
            { 252, 106, 87 },
            { 252, 104, 86 },
            { 252, 102, 86 },
            { 252, 100, 86 },
            { 253, 98, 86 },
            { 253, 96, 86 },
            { 253, 94, 85 },
            { 253, 92, 85 },
            { 253, 90, 85 },
            { 253, 88, 85 },
            { 253, 86, 85 },
            { 254, 84, 85 },
            { 254, 82, 85 },
            { 254, 80, 84 },
            { 254, 78, 84 },
            { 254, 76, 84 },
            { 254, 74, 84 },
            { 255, 72, 84 },
            { 255, 70, 84 },
            { 255, 68, 84 },
            { 255, 66, 84 },
            { 255, 64, 84 },
            { 255, 62, 84 },
            { 255, 60, 84 },
            { 255, 58, 84 },
            { 255, 56, 84 },
            { 255, 54, 84 },
            { 255, 52, 84 },
            { 255, 50, 84 },
            { 255, 48, 84 },
            { 255, 46, 84 },
            { 255, 44, 84 },
            { 255, 42, 84 }
        };

        /// <summary>
        /// Sets the range and the gradient during construction, so a new instance needs no further
        /// calls before use.
        /// </summary>
        public EvrelixHeatmapColorPalette()
        {
            // Minimum and Maximum span 0 to 1, the same unit range that CreateGradientStops lays
            // the stop offsets out in.
            this.Minimum = 0;
            SetGradient(hotMap);
            this.Maximum = 1;

        }

        /// <summary>
        /// Converts an n-by-3 RGB table into n gradient stops, one per row, at offsets i/n. For
        /// example, with 4 rows the step is 0.25, giving offsets 0, 0.25, 0.5 and 0.75, so the last
        /// row starts at (n-1)/n rather than at 1. An empty table gives step = 1/0, which is
        /// positive infinity; the loop never runs and an empty collection is returned.
        /// </summary>
        private ObservableCollection<GradientStop> CreateGradientStops(double[,] rgbValues, int c = 1)
        {
            ObservableCollection<GradientStop> stops = new ObservableCollection<GradientStop>();

            // Dividing by the row count rather than the row count minus one keeps a one-row table
            // valid: the step is 1 and the single stop sits at offset 0.
            double step = 1.0 / rgbValues.GetLength(0);

            for (int i = 0; i < rgbValues.GetLength(0); i++)
            {
                System.Windows.Media.Color color = new System.Windows.Media.Color();
                // Each channel is multiplied by c before the cast. With the default c = 1 the
                // table values pass through, and the truncating cast drops any fractional part.
                // For example, with c = 2 a stored 100 becomes 200.
                color.R = (byte)(rgbValues[i, 0] * c);
                color.G = (byte)(rgbValues[i, 1] * c);
                color.B = (byte)(rgbValues[i, 2] * c);
                // Alpha is set to 255 so every stop is fully opaque, whatever the table holds.
                color.A = 255;
                // Stops are added in row order, so their offsets increase with i and match the
                // table's sequence.
                stops.Add(new GradientStop(color, i * step));
            }

            return stops;
        }

        /// <summary>
        /// Replaces the whole GradientStops collection instead of editing it, so any stops set
        /// earlier are discarded. The optional c is passed straight through to CreateGradientStops.
        /// </summary>
        public void SetGradient(double[,] rgbValues, int c = 1)
        {
            this.GradientStops = CreateGradientStops(rgbValues, c);
        }

    }
}
