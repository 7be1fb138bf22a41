/*
 * Code-behind that only loads the markup for this view.
 */
using System.Windows.Controls;

namespace BrariRel.View.UserControls.Channels.ChannelDetails
{
    public partial class MVCChannelDetails : UserControl
    {
        public MVCChannelDetails()
        {
            this.InitializeComponent();
        }
    }
}
