/*
 * Code-behind that only loads the markup; the settings view's controls and bindings are declared
 * in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrariRel.View.UserControls.Instructions
{
    /// <summary>
    /// Interaction logic for InstructionPeriodSettingsView.xaml
    /// </summary>
    public partial class InstructionPeriodSettingsView : UserControl
    {
        public InstructionPeriodSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
