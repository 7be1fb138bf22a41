// Stand-in for the DevExpress WPF suite (not served here): the theme types Plot_and_Store registers at
// start-up (DevExpress.Xpf.Core) and the localizer it hooks (DevExpress.Utils.Localization). Themes
// and palettes only keep their names; nothing is styled.
using System;
using System.Windows.Media;

namespace DevExpress.Xpf.Core
{
    public class Theme
    {
        public Theme(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string AssemblyName { get; set; }

        public static Theme Default { get; } = new Theme("Default");

        public static Theme CreateTheme(ThemePalette palette, Theme baseTheme)
        {
            return new Theme(baseTheme.Name + "." + palette.Name);
        }

        public static void RegisterTheme(Theme theme) { }
    }

    public class ThemePalette
    {
        public ThemePalette(string name)
        {
            Name = name;
        }

        public string Name { get; }

        protected void SetColor(string name, Color color) { }
    }

    public static class ApplicationThemeHelper
    {
        public static string ApplicationThemeName { get; set; }
    }
}

namespace DevExpress.Utils.Localization
{
    public class XtraLocalizer
    {
        public static event EventHandler<QueryLocalizedStringEventArgs> QueryLocalizedString;

        public class QueryLocalizedStringEventArgs : EventArgs
        {
            public QueryLocalizedStringEventArgs(string resourceStringID, string value)
            {
                ResourceStringID = resourceStringID;
                Value = value;
            }

            public string ResourceStringID { get; }

            public string Value { get; set; }
        }
    }
}
