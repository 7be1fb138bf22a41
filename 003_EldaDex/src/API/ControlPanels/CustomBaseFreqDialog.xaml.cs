/*
 * Code-behind for the custom base frequency window; it only loads its XAML.
 */
using System.Windows;

namespace EldaDex.API.ControlPanels
{
    public partial class CustomBaseFreqDialog : Window
    {
        public CustomBaseFreqDialog()
        {
            InitializeComponent();
        }
    }
}
