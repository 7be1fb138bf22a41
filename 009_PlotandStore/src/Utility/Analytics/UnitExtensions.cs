namespace Plot_and_Store.Utility.Analytics
{
    public static class UnitExtensions
    {
       
        /// <summary>
        /// Typographic points: 72 per inch, so 36 points is 0.5 inch.
        /// </summary>
        private const int POINTS_PER_INCH = 72;
        /// <summary>
        /// WPF device-independent units: 96 per inch, so 0.5 inch is 48 units.
        /// </summary>
        private const int UNITS_PER_INCH = 96;
       
        /// <summary>
        /// Converts Points unit to Inches unit
        /// </summary>
        public static double PointsToInches(this double sizePoints) => sizePoints / POINTS_PER_INCH;
        /// <summary>
        /// Converts Inches unit to WPF XAML units.
        /// </summary>
        public static double InchesToWpfUnits(this double sizeInches) => sizeInches * UNITS_PER_INCH;
    }
}
