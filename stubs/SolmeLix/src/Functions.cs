// Stand-in for the device SDK (namespace SolmeLix.Utils.Functions): calibration functions that
// map raw values to calibrated ones. Device-free.
namespace SolmeLix.Utils.Functions
{
    public interface IFunction
    {
        double Evaluate(double x);
    }

    /// <summary>
    /// The straight line through two (x, y) points.
    /// </summary>
    public class LinearFunction : IFunction
    {
        private readonly double _slope;
        private readonly double _intercept;

        public LinearFunction(Tuple<double, double> point1, Tuple<double, double> point2)
        {
            _slope = (point2.Item2 - point1.Item2) / (point2.Item1 - point1.Item1);
            _intercept = point1.Item2 - _slope * point1.Item1;
        }

        public double Evaluate(double x) => _slope * x + _intercept;
    }

    /// <summary>
    /// Straight lines between consecutive (x, y) points, sorted by x; values outside the points
    /// follow the first or last line.
    /// </summary>
    public class PiecewiseLinearFunction : IFunction
    {
        private readonly List<Tuple<double, double>> _points;

        public PiecewiseLinearFunction(IEnumerable<Tuple<double, double>> points)
        {
            _points = points.OrderBy(p => p.Item1).ToList();
        }

        public double Evaluate(double x)
        {
            int segment = 1;
            while (segment < _points.Count - 1 && x > _points[segment].Item1)
            {
                segment++;
            }
            return new LinearFunction(_points[segment - 1], _points[segment]).Evaluate(x);
        }
    }
}
