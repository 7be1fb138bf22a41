/*
 * Resource dictionary code-behind that loads its XAML-defined resources when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace Evrelix.WpfToolkit.Themes;

public partial class CustomScichartDark : ResourceDictionary
{
    public CustomScichartDark() 
    {
        InitializeComponent();
    }
}
