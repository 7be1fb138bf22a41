/*
 * Defines a DevExpress WPF theme palette named "darkTheme" that maps the library's named color
 * slots to fixed dark-scheme colors. All of the work happens in the constructor. The base
 * constructor receives the palette name first. Then each SetColor call pairs a slot key with a
 * Color parsed from a hex string.
 */
using System.Windows.Media;


namespace DevExpressDark
{
    /// <summary>
    /// The class adds no members of its own, and every color is fixed at construction, so changing
    /// the scheme means editing the literals below.
    /// </summary>
    public class darkThemePalette : DevExpress.Xpf.Core.ThemePalette
    {
        /// <summary>
        /// The string passed to base is the palette's name. The keys given to SetColor are plain
        /// strings that nothing here checks, so they must match slot names the DevExpress theme
        /// recognizes.
        /// </summary>
        public darkThemePalette()
            : base("darkTheme")
        {
           
            // Each value is an eight-digit #AARRGGBB string whose leading FF makes the color fully
            // opaque. ConvertFromString returns object, which is why the cast to Color is needed,
            // and a malformed string would throw while the palette is being built.
            SetColor("Accent", (Color)ColorConverter.ConvertFromString("#FF6DB761"));
            SetColor("Backstage.Background", (Color)ColorConverter.ConvertFromString("#FF262626"));
            SetColor("Backstage.Focused", (Color)ColorConverter.ConvertFromString("#FF363636"));
            SetColor("Backstage.ItemHoverBackground", (Color)ColorConverter.ConvertFromString("#FF64A859"));
            SetColor("Backstage.ItemHoverBorder", (Color)ColorConverter.ConvertFromString("#FFD3D3D3"));
            SetColor("Backstage.ItemSelectionBackground", (Color)ColorConverter.ConvertFromString("#FFCCC9DC"));
            SetColor("Backstage.ItemSelectionBorder", (Color)ColorConverter.ConvertFromString("#FFD3D3D3"));
            SetColor("Border", (Color)ColorConverter.ConvertFromString("#FFD3D3D3"));
            SetColor("Button.Background", (Color)ColorConverter.ConvertFromString("#FFCCC9DC"));
            // Checked and pressed states share one shade and hover states share another, so a
            // checked button looks the same as one being held down.
            SetColor("Button.CheckedBackground", (Color)ColorConverter.ConvertFromString("#FF5C9A51"));
            SetColor("Button.CheckedBorder", (Color)ColorConverter.ConvertFromString("#FF5C9A51"));
            SetColor("Button.CheckedHoverBackground", (Color)ColorConverter.ConvertFromString("#FF64A859"));
            SetColor("Button.CheckedHoverBorder", (Color)ColorConverter.ConvertFromString("#FF64A859"));
            SetColor("Button.CheckedPressedBackground", (Color)ColorConverter.ConvertFromString("#FF5C9A51"));
            SetColor("Button.CheckedPressedBorder", (Color)ColorConverter.ConvertFromString("#FF5C9A51"));
            SetColor("Button.DisableBackground", (Color)ColorConverter.ConvertFromString("#FF717171"));
            SetColor("Button.DisableBorder", (Color)ColorConverter.ConvertFromString("#FF717171"));
            SetColor("Button.HoverBackground", (Color)ColorConverter.ConvertFromString("#FF64A859"));
            SetColor("Button.HoverBorder", (Color)ColorConverter.ConvertFromString("#FF64A859"));
            SetColor("Button.PressedBackground", (Color)ColorConverter.ConvertFromString("#FF5C9A51"));
            SetColor("Button.PressedBorder", (Color)ColorConverter.ConvertFromString("#FF5C9A51"));
            // Simple buttons reuse the backstage background, so they blend into that surface until
            // hovered, when the border switches to the disabled-button gray.
            SetColor("Button.SimpleButtonBackground", (Color)ColorConverter.ConvertFromString("#FF262626"));
            SetColor("Button.SimpleButtonBorder", (Color)ColorConverter.ConvertFromString("#FF262626"));
            SetColor("Button.SimpleButtonHoverBorder", (Color)ColorConverter.ConvertFromString("#FF717171"));
            SetColor("Button.SimpleButtonPressedBorder", (Color)ColorConverter.ConvertFromString("#FF262626"));
            SetColor("Button.WindowCloseButtonHover", (Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
            SetColor("Button.WindowCloseButtonPressed", (Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
           
            // Both control background slots get one value, so neutral and ordinary controls are
            // not told apart by color in this scheme.
            SetColor("Control.Background", (Color)ColorConverter.ConvertFromString("#FF3B3C3D"));
            SetColor("Control.NeutralBackground", (Color)ColorConverter.ConvertFromString("#FF3B3C3D"));
            SetColor("Editor.Background", (Color)ColorConverter.ConvertFromString("#FFACB1AC"));
           
            SetColor("Editor.Border", (Color)ColorConverter.ConvertFromString("#FFD3D3D3"));
            // This is the only six-digit string here, and with no alpha digits WPF treats it as
            // opaque, giving the same white as the eight-digit values below. Disabled, muted and
            // secondary text all use that white, so those states are not dimmed by color.
            SetColor("Foreground", (Color)ColorConverter.ConvertFromString("#FFFFFF"));
            SetColor("Foreground.Disabled", (Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
            SetColor("Foreground.Muted", (Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
            SetColor("Foreground.Secondary", (Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
            // Alternate list selection and general selection both use the value also given to the
            // button background.
            SetColor("ListItem.SelectionAlt", (Color)ColorConverter.ConvertFromString("#FFCCC9DC"));
            SetColor("SelectionBackground", (Color)ColorConverter.ConvertFromString("#FFCCC9DC"));
            SetColor("SelectionBorder", (Color)ColorConverter.ConvertFromString("#FFCCC9DC"));
        }

    }

}
