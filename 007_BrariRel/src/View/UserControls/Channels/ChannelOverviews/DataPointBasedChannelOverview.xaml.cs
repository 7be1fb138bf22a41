/*
 * Code-behind that only loads the markup for the overview sketched below. That sketch puts the
 * Desc/Points column beside a header, which sits above rows of DataPoints.
 */
using System.Windows.Controls;

namespace BrariRel.View.UserControls.Channels.ChannelOverviews
{
    /// <summary>
    /// 
    ///   |------+-----------|
    ///   | Desc | Header    |
    ///   |------+-----------|
    ///   |Points| DataPoints|
    ///   |      |-----------|
    ///   |      |           |
    ///   |      |-----------|
    /// 
    /// </summary>
    public partial class DataPointBasedChannelOverview : UserControl
    {
        public DataPointBasedChannelOverview()
        {
            this.InitializeComponent();
        }
    }
}
