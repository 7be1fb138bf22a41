// Stand-in for the DevExpress WPF suite (not served here): the spin editor of DevExpress.Xpf.Editors,
// a plain text box holding its value.
namespace DevExpress.Xpf.Editors
{
    using System.Windows.Controls;

    public class SpinEdit : TextBox
    {
        public decimal Value { get; set; }
        public decimal? MinValue { get; set; }
        public decimal? MaxValue { get; set; }
        public decimal Increment { get; set; } = 1;
        public string Mask { get; set; }
    }
}
