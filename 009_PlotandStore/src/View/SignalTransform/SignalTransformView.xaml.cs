/*
 * Code-behind for the signal transform user control; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.SignalTransform
{
    public partial class SignalTransformView : UserControl
    {
        public SignalTransformView()
        {
            InitializeComponent();
        }
    }
}
