namespace Signals.Filters
{
    /// <summary>
    /// A filter that reduces a window of a signal to one value. The window settings tell how the signal is cut into windows.
    /// </summary>
    public abstract class MovingWindow
    {
        /// <summary>
        /// The settings of the moving window
        /// </summary>
        public WindowSettings WindowSettings { get; }

        /// <summary>
        /// The name of the filter
        /// </summary>
        public string Name { get; }

        protected MovingWindow(WindowSettings windowSettings, string name)
        {
            WindowSettings = windowSettings;
            Name = name;
        }

        /// <summary>
        /// Reduce the given window of data to one value
        /// </summary>
        public abstract double Filter(double[] data);
    }
}
