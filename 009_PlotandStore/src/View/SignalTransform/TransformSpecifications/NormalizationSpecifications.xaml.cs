/*
 * Code-behind for the normalization settings user control; its constructor does nothing except
 * load the XAML markup through InitializeComponent.
 */
using Plot_and_Store.ViewModel.SignalTransform.TransformSpecifications;
using System.Windows.Controls;

namespace Plot_and_Store.View.SignalTransform.TransformSpecifications
{
    public partial class NormalizationSpecifications : UserControl
    {
        public NormalizationSpecifications()
        {
            InitializeComponent();
        }

    }
}
