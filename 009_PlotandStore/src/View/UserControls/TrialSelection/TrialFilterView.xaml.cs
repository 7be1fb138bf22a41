/*
 * Code-behind for the trial filter view, loading only its XAML.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.TrialSelection
{
	public partial class TrialFilterView : UserControl
	{
		public TrialFilterView()
		{
			InitializeComponent();
		}
	}
}
