/*
 * Code-behind for the import trial overlay that only loads its markup.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Import
{

    public partial class ImportTrialOverlayView : UserControl
    {
        public ImportTrialOverlayView()
        {
            InitializeComponent();
        }
    }
}
