/*
 * Loads the channel selection layout and exposes a bindable CheckBoxCommand dependency property,
 * so a host can supply the command through binding. The property is registered without metadata,
 * so it stays null until it is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Plotter.View.UserControls
{
    /// <summary>
    /// Interaction logic for ChannelSelectionView.xaml
    /// </summary>
    public partial class ChannelSelectionView : UserControl
    {
        public static readonly DependencyProperty CheckBoxCommandProperty =
            DependencyProperty.Register("CheckBoxCommand", typeof(ICommand), typeof(ChannelSelectionView));

        public ICommand CheckBoxCommand
        {
            get { return (ICommand)GetValue(CheckBoxCommandProperty); }
            set { SetValue(CheckBoxCommandProperty, value); }
        }
        public ChannelSelectionView()
        {
            InitializeComponent();
        }
    }
}
