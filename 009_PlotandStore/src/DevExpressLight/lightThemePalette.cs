/*
 * Defines the light counterpart palette, named "lightTheme" and built the same way. The base
 * constructor takes the name, and the constructor body fills each DevExpress color slot with a
 * Color parsed from a hex string. It shares its accent value with the dark palette but uses pale
 * backgrounds, gray borders and black text, and it also sets pressed-state slots for editors.
 */
using System.Windows.Media;


namespace DevExpressLight
{
    /// <summary>
    /// The class holds no state beyond what the base class keeps, and every color is fixed in the
    /// constructor.
    /// </summary>
    public class lightThemePalette : DevExpress.Xpf.Core.ThemePalette
    {
        public lightThemePalette()
            : base("lightTheme")
        {
            
            // This is the same accent as the dark palette. Here that value also fills the button
            // background and the checked and checked-pressed states, while checked hover gets a
            // different shade.
            SetColor("Accent", (Color)ColorConverter.ConvertFromString("#FF6DB761"));
            SetColor("Backstage.Background", (Color)ColorConverter.ConvertFromString("#FFDBDBDB"));
            SetColor("Backstage.Focused", (Color)ColorConverter.ConvertFromString("#FFF0F0F0"));
            SetColor("Backstage.ItemHoverBackground", (Color)ColorConverter.ConvertFromString("#FF549D51"));
            SetColor("Backstage.ItemHoverBorder", (Color)ColorConverter.ConvertFromString("#FF808080"));
            SetColor("Backstage.ItemSelectionBackground", (Color)ColorConverter.ConvertFromString("#FFC1BFD6"));
            SetColor("Backstage.ItemSelectionBorder", (Color)ColorConverter.ConvertFromString("#FF949494"));
            SetColor("Border", (Color)ColorConverter.ConvertFromString("#FF808080"));
            SetColor("Button.Background", (Color)ColorConverter.ConvertFromString("#FF6DB761"));
            SetColor("Button.CheckedBackground", (Color)ColorConverter.ConvertFromString("#FF6DB761"));
            SetColor("Button.CheckedBorder", (Color)ColorConverter.ConvertFromString("#FF6DB761"));
            SetColor("Button.CheckedHoverBackground", (Color)ColorConverter.ConvertFromString("#FF549D51"));
            SetColor("Button.CheckedHoverBorder", (Color)ColorConverter.ConvertFromString("#FF549D51"));
            SetColor("Button.CheckedPressedBackground", (Color)ColorConverter.ConvertFromString("#FF6DB761"));
            SetColor("Button.CheckedPressedBorder", (Color)ColorConverter.ConvertFromString("#FF6DB761"));
            // Disabled fill and border share one value, so a disabled button shows no outline
            // distinct from its fill.
            SetColor("Button.DisableBackground", (Color)ColorConverter.ConvertFromString("#FFACB1AC"));
            SetColor("Button.DisableBorder", (Color)ColorConverter.ConvertFromString("#FFACB1AC"));
           
            SetColor("Button.SimpleButtonBackground", (Color)ColorConverter.ConvertFromString("#FFF0F0F0"));
            SetColor("Button.SimpleButtonBorder", (Color)ColorConverter.ConvertFromString("#FFF0F0F0"));
            // The simple button's border matches its fill at rest, then takes a darker value on
            // hover and a darker one again when pressed.
            SetColor("Button.SimpleButtonHoverBorder", (Color)ColorConverter.ConvertFromString("#FFBCB9CA"));
            SetColor("Button.SimpleButtonPressedBorder", (Color)ColorConverter.ConvertFromString("#FFABA9B9"));
            // The close-button states are black here, where the dark palette uses white.
            SetColor("Button.WindowCloseButtonHover", (Color)ColorConverter.ConvertFromString("#FF000000"));
            SetColor("Button.WindowCloseButtonPressed", (Color)ColorConverter.ConvertFromString("#FF000000"));
            
            SetColor("Control.Background", (Color)ColorConverter.ConvertFromString("#FFEAEAEA"));
            SetColor("Control.NeutralBackground", (Color)ColorConverter.ConvertFromString("#FFF4F4F4"));
            SetColor("Editor.Background", (Color)ColorConverter.ConvertFromString("#FFFCFCFC"));
           
            SetColor("Editor.Border", (Color)ColorConverter.ConvertFromString("#FFDBDBDB"));
            // A pressed editor keeps the normal editor background and changes only its border and
            // text colors.
            SetColor("Editor.PressedBackground", (Color)ColorConverter.ConvertFromString("#FFFCFCFC"));
            SetColor("Editor.PressedBorder", (Color)ColorConverter.ConvertFromString("#FFACACAC"));
            SetColor("Editor.PressedForeground", (Color)ColorConverter.ConvertFromString("#FFD2D2D2"));
            // The six-digit form has no alpha digits and parses as opaque black. That matches the
            // eight-digit black given to the disabled, primary and secondary slots, so these text
            // states do not differ by color.
            SetColor("Foreground", (Color)ColorConverter.ConvertFromString("#000000"));
            SetColor("Foreground.Disabled", (Color)ColorConverter.ConvertFromString("#FF000000"));
            SetColor("Foreground.Primary", (Color)ColorConverter.ConvertFromString("#FF000000"));
            SetColor("Foreground.Secondary", (Color)ColorConverter.ConvertFromString("#FF000000"));
            SetColor("ListItem.SelectionAlt", (Color)ColorConverter.ConvertFromString("#FFC1BFD6"));
            // Foreground is given opaque black again, this time in eight-digit form, and both
            // strings yield the same Color.
            SetColor("Foreground", (Color)ColorConverter.ConvertFromString("#FF000000"));
            // Both selection slots use the same value as in the dark palette, which differs from
            // the alternate list selection set above.
            SetColor("SelectionBackground", (Color)ColorConverter.ConvertFromString("#FFCCC9DC"));
            SetColor("SelectionBorder", (Color)ColorConverter.ConvertFromString("#FFCCC9DC"));
        }

    }

}
