/*
 * Code-behind that only loads the XAML markup for this overview.
 */
using System.Windows.Controls;

namespace BrariRel.View.UserControls.Channels.ChannelOverviews
{
    public partial class MVCChannelOverview : UserControl
    {
        public MVCChannelOverview()
        {
            this.InitializeComponent();
        }
    }
}
