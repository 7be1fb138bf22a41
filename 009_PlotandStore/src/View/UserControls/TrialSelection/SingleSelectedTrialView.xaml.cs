/*
 * Code-behind for the single-selected trial view, which only loads its XAML layout in the
 * constructor and adds no further behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.TrialSelection
{
	/// <summary>
	/// Interaction logic for SingleSelectedTrialView.xaml
	/// </summary>
	public partial class SingleSelectedTrialView : UserControl
	{
    public SingleSelectedTrialView()
    {
      InitializeComponent();
    }
}
}
