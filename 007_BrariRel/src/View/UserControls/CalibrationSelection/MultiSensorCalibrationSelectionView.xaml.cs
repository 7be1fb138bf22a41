/*
 * Code-behind that only loads the markup, so all layout and bindings of this view live in its
 * XAML.
 */
using System.Windows.Controls;

namespace BrariRel.View.UserControls.CalibrationSelection
{
    public partial class MultiSensorCalibrationSelectionView : UserControl
    {
        #region Constructors

        public MultiSensorCalibrationSelectionView()
        {
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
