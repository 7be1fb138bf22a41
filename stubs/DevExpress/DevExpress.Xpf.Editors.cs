// Stand-in for the DevExpress WPF suite (not served here): the spin editor of DevExpress.Xpf.Editors,
// a plain text box.
namespace DevExpress.Xpf.Editors
{
    using System.Windows.Controls;

    public class SpinEdit : TextBox
    {
    }
}
