/*
 * Code-behind that only loads the markup; the view's layout and bindings are defined entirely in
 * XAML.
 */
using System.Windows.Controls;

namespace BrariRel.View.UserControls.CalibrationSelection
{
    public partial class SingleSensorCalibrationSelectionView : UserControl
    {
        #region Constructors

        public SingleSensorCalibrationSelectionView()
        {
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
