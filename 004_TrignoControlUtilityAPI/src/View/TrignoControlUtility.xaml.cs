/*
 * Shows the control utility with the view model from Singleton.Instance as its data context, set
 * before the XAML loads.
 */
using TrignoControlUtility_API.Utility;
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View
{
    public partial class TrignoControlUtility : UserControl
    {
        public TrignoControlUtility()
        {
            DataContext = Singleton.Instance.TrignoControlUtilityViewModel;
            InitializeComponent();
        }
    }
}
