/*
 * Code-behind for the RMS settings user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.SignalTransform.TransformSpecifications
{
    public partial class RmsSpecificationsView : UserControl
    {
        public RmsSpecificationsView()
        {
            InitializeComponent();
        }
    }
}
