/*
 * Code-behind that only calls InitializeComponent; the header's layout lives in XAML.
 */
using System.Windows.Controls;

namespace BrariRel.View.UserControls.Channels
{
    public partial class ChannelHeaderView : UserControl
    {
        #region Constructor

        public ChannelHeaderView()
        {
            this.InitializeComponent();
        }

        #endregion Constructor
    }
}
