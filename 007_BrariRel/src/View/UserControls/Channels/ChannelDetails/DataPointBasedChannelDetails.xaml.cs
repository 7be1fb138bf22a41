/*
 * Code-behind that only loads the XAML markup for these channel details.
 */
using System.Windows.Controls;

namespace BrariRel.View.UserControls.Channels.ChannelDetails
{
    public partial class DataPointBasedChannelDetails : UserControl
    {
        public DataPointBasedChannelDetails()
        {
            this.InitializeComponent();
        }
    }
}
