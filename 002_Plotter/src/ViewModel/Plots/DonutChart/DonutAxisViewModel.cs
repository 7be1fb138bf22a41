/*
 * Holds a donut chart axis's visibility and its X and Y limits as bindable properties. Each setter
 * passes its backing field and the new value to SetProperty from the base class. Visibility starts
 * true and the four limits start at 0.
 */
using IxdaVik.BaseClasses;


namespace Plotter.ViewModel.Plots.DonutChart
{
    public class DonutAxisViewModel : PropertyChangedBase
    {
        #region Properties
        private bool _axisVisibility = true;
        public bool AxisVisibility
        {
            get => _axisVisibility;
            set => SetProperty(ref _axisVisibility, value);
        }

        private double _xMax;
        public double XMax
        {
            get => _xMax;
            set => SetProperty(ref _xMax, value);
        }

        private double _xMin;
        public double XMin
        {
            get => _xMin;
            set => SetProperty(ref _xMin, value);
        }

        private double _yMax;
        public double YMax
        {
            get => _yMax;
            set => SetProperty(ref _yMax, value);
        }

        private double _yMin;
        public double YMin
        {
            get => _yMin;
            set => SetProperty(ref _yMin, value);
        }
        #endregion
    }
}
