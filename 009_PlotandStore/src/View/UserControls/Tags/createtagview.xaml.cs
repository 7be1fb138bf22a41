using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Tags;
/// <summary>
/// Interaction logic for CreateTagView.xaml
/// </summary>
public partial class CreateTagView : UserControl
{
    //--------------------------------Methods--------------------------------

    public CreateTagView() => InitializeComponent();
}
