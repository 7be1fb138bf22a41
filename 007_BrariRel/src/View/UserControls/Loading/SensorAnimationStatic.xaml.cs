/*
 * Code-behind that only loads the markup for this static view.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrariRel.View.UserControls.Loading
{
    public partial class SensorAnimationStatic : UserControl
    {
        #region Constructor

        public SensorAnimationStatic()
        {
            this.InitializeComponent();
        }

        #endregion Constructor
    }

}
