/*
 * Code-behind that only loads the markup, leaving all layout and bindings of this header to XAML.
 */
using System.Windows.Controls;

namespace BrariRel.View.UserControls.Channels.ChannelOverviews.ChannelHeaderViews
{
    public partial class UnitedChannelHeaderView : UserControl
    {
        #region Constructors
        public UnitedChannelHeaderView()
        {
            this.InitializeComponent();
        }
        #endregion Constructors
    }
}
