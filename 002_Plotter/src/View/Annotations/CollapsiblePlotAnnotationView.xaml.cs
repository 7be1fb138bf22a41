/*
 * SciChart custom annotation loaded from XAML; its button's Click handler flips the inner content
 * control between visible and collapsed.
 */
using SciChart.Charting.Visuals.Annotations;
using System.Windows;

namespace Plotter.View.Annotations
{
    public partial class CollapsiblePlotAnnotationView : CustomAnnotation
    {
        public CollapsiblePlotAnnotationView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Any state other than Visible, including Hidden, becomes Visible.
            annotationContent.Visibility = annotationContent.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
