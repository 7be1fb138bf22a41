/*
 * Code-behind for a calibration overlay control; its constructor only loads the XAML markup that
 * defines it.
 */
using System.Windows.Controls;

namespace Plotter.View.UserControls.Overlay
{
    /// <summary>
    /// Interaction logic for InStreamCalibrationOverlay.xaml
    /// </summary>
    public partial class InStreamCalibrationOverlay : UserControl
    {
        public InStreamCalibrationOverlay()
        {
            InitializeComponent();
        }
    }
}
