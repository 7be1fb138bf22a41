using System.Windows.Controls;
using TrignoControlUtility_API.View.TrignoRf.UserControls.AnalogInput;

namespace EldaDex.UserControls;

/// <summary>
///     Interaction logic for the embedded analog input configuration view.
/// </summary>
public partial class AnalogInputConfigurationView : UserControl
{
    public AnalogInputConfigurationView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Forwards to the embedded view named AnalogInputs, which does the actual saving.
    /// </summary>
    public void Save()
    {
        AnalogInputs.Save();
    }
}
