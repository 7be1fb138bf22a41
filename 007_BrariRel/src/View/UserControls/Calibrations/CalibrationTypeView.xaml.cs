/*
 * Code-behind that only calls InitializeComponent, so everything this view shows is declared in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrariRel.View.UserControls.Calibrations
{
    public partial class CalibrationTypeView : UserControl
    {
        #region Constructors
        public CalibrationTypeView()
        {
            InitializeComponent();
        }
        #endregion Constructors
    }
}
