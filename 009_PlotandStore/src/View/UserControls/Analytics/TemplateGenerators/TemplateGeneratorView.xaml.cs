/*
 * Code-behind for the template generator user control; its constructor only loads the XAML-defined
 * component.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Analytics.TemplateGenerators
{
    /// <summary>
    /// Interaction logic for TemplateGeneratorView.xaml
    /// </summary>
    public partial class TemplateGeneratorView : UserControl
    {
        public TemplateGeneratorView()
        {
            InitializeComponent();
        }
    }
}
