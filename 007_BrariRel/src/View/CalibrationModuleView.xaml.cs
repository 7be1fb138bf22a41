using System.Windows.Controls;

namespace BrariRel.View;

/// <summary>
/// Interaction logic for CalibrationModuleView.xaml
/// </summary>
public partial class CalibrationModuleView : UserControl
{
    public CalibrationModuleView()
    {
        // Loads the controls declared in CalibrationModuleView.xaml; nothing else happens on
        // construction.
        InitializeComponent();
    }
}
