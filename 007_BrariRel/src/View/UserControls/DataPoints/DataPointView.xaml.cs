/*
 * Code-behind that only calls InitializeComponent; the view itself is declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrariRel.View.UserControls.DataPoints
{
    public partial class DataPointView : UserControl
    {
        #region Constructors

        public DataPointView()
        {
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
