/*
 * Search bar control whose only code adds a WatermarkText dependency property. When no value is
 * set, it falls back to the localized Search resource string.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plotter.View.UserControls
{
    /// <summary>
    /// Interaction logic for SearchBarView.xaml
    /// </summary>
    public partial class SearchBarView : UserControl
    {
        public string WatermarkText
        {
            get { return (string)GetValue(WatermarkTextProperty); }
            set { SetValue(WatermarkTextProperty, value); }
        }

        /// <summary>
        /// Registered under the literal name "WatermarkText", which must match the wrapper property
        /// for XAML and bindings to resolve it.
        /// </summary>
        public static readonly DependencyProperty WatermarkTextProperty =
            DependencyProperty.Register(
                "WatermarkText", 
                typeof(string), 
                typeof(SearchBarView), 
                new FrameworkPropertyMetadata(Evrelix.Plotter.Properties.Resources.Search)
                );

        public SearchBarView()
        {
            InitializeComponent();
        }
    }
}
