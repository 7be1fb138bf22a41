/*
 * Code-behind for the multi-selected trial view; it only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.TrialSelection
{
	public partial class MultiSelectedTrialView : UserControl
	{
    public MultiSelectedTrialView()
    {
      InitializeComponent();
    }
}
}
