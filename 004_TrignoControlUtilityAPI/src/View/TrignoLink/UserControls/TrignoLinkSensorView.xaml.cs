/*
 * Code-behind for a Link sensor view that copies mouse hover state into the bound sensor model. It
 * sets IsMouseOver to true on enter and back to false on leave.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TrignoControlUtility_API.Model.TrignoLink;

namespace TrignoControlUtility_API.View.TrignoLink.UserControls
{
    /// <summary>
    /// Interaction logic for TrignoLinkSensorView.xaml
    /// </summary>
    public partial class TrignoLinkSensorView : UserControl
    {
        public TrignoLinkSensorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both handlers require the DataContext to be an ILinkSensorModel. Enter and leave come in
        /// pairs, so the flag goes back to false once the pointer leaves the border.
        /// </summary>
        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            (base.DataContext as ILinkSensorModel).IsMouseOver = true;
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            (base.DataContext as ILinkSensorModel).IsMouseOver = false;
        }

    }
}
