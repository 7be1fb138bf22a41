/*
 * A title bar plus body control that drives its owning window. The minimize and maximize buttons
 * change the window state directly. The MainContent, Title and DisplayedImagePath dependency
 * properties push each new value into the named XAML elements through their change callbacks. The
 * theme buttons apply either the built-in dark or light dictionary, or one loaded from the
 * CustomTheme1 or CustomTheme2 URI. Either way the change goes through ThemeManager's static
 * wrappers, so a ThemeManager must already have been constructed.
 */
using IxdaVik.BaseClasses;
using Evrelix.WpfToolkit.Themes;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;

namespace Evrelix.WpfToolkit.Resources;

public partial class CustomWindowContent : UserControl
{
    private readonly Window _mainWindow;
    public bool _windowmaxamized = true;
    private string? _customtheme1;
    private string? _customtheme2;

    public CustomWindowContent(CustomWindow mainWindow)
    {
        _mainWindow = mainWindow;
        InitializeComponent();
        // The title is copied once, at construction; later changes arrive through the Title
        // property.
        _windowtitle.Text = mainWindow.Title;
        IsChecked = true;
    }

    public bool IsChecked { get; set; }

    private void OnMinimizeButtonClick(object sender, RoutedEventArgs e)
    {
        _mainWindow.WindowState = WindowState.Minimized;
    }

    private void OnMaximizeRestoreButtonClick(object sender, RoutedEventArgs e)
    {
        // A minimized window matches neither branch, so the click leaves it unchanged.
        if (_mainWindow.WindowState == WindowState.Maximized)
        {
            _mainWindow.WindowState = WindowState.Normal;            
        }
        else if(_mainWindow.WindowState == WindowState.Normal)
        {
            _mainWindow.WindowState = WindowState.Maximized;
        }
    }


    public static readonly DependencyProperty MainContentProperty =
    DependencyProperty.Register(
        name: "MainContent",
        propertyType: typeof(UIElement),
        ownerType: typeof(CustomWindowContent),
        typeMetadata: new PropertyMetadata { PropertyChangedCallback = OnMainContentChanged }
    );

    public UIElement? MainContent
    {
        get => GetValue(MainContentProperty) as UIElement;
        set => SetValue(MainContentProperty, value);
    }

    private static void OnMainContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (d as CustomWindowContent)?.UpdateContent();
    }

    private void UpdateContent()
    {
        // Clearing before adding keeps the grid holding only the current MainContent.
        if (_mainContentGrid.Children.Count > 0)
        {
            _mainContentGrid.Children.Clear();
       }
        _mainContentGrid.Children.Add(MainContent);
    }

    public static readonly DependencyProperty TitleProperty =
    DependencyProperty.Register(
        name: "Title",
        propertyType: typeof(string),
        ownerType: typeof(CustomWindowContent),
        typeMetadata: new PropertyMetadata { PropertyChangedCallback = OnTitleChanged }
    );

    public string? Title
    {
        get => GetValue(TitleProperty) as string;
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// Registered under the name "DisplayedImagePath", which is what bindings and styles must use.
    /// </summary>
    public static readonly DependencyProperty LogoProperty =
    DependencyProperty.Register(
        name: "DisplayedImagePath",
        propertyType: typeof(string),
        ownerType: typeof(CustomWindowContent),
        typeMetadata: new PropertyMetadata { PropertyChangedCallback = OnLogoChanged }
    );

    public string? DisplayedImagePath
    {
        get => GetValue(LogoProperty) as string;
        set => SetValue(LogoProperty, value);
    }

    public string? CustomTheme1
    {
        get
        {
            return _customtheme1;
        }
        set
        {
            _customtheme1 = value;
        }
    }

    public string? CustomTheme2
    {
        get
        {
            return _customtheme2;
        }
        set
        {
            _customtheme2 = value;
        }
    }


    private static void OnTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (d as CustomWindowContent)?.UpdateTitle();
    }

    private static void OnLogoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (d as CustomWindowContent)?.UpdateLogo();
    }

    private void UpdateTitle()
    {
        _windowtitle.Text = Title;
    }
    private void UpdateLogo()
    {
        // The path must be an absolute URI; a relative one makes the Uri constructor throw
        // UriFormatException.
        _windowlogo.Source = new BitmapImage(new Uri(DisplayedImagePath, UriKind.Absolute));
    }
    /// <summary>
    /// Flips the flag and sets the toggle to its inverse, so starting from true the first call
    /// checks the toggle.
    /// </summary>
    private void UpdateWindowMax()
    {
        _windowmaxamized = !_windowmaxamized;
        _fullscreenToggle.IsChecked = !_windowmaxamized;
    }

    void Button_Click_DarkMode(object sender, RoutedEventArgs e)
    {
        // A null custom URI falls back to the built-in dark theme; otherwise the dictionary loads
        // from the given URI, which must be absolute.
        if(CustomTheme1 == null)
        {
            ThemeManager.ChangeThemeStatic(Application.Current, ThemeManager.StaticDarkTheme);
        }
        else
        {
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri(CustomTheme1);
            ThemeManager.ChangeThemeStatic(Application.Current, resourceDictionary);
        }
        // Records the last choice, false for dark and true for light, matching the constructor's
        // default of true.
        IsChecked = false;
    }
    void Button_Click_LightMode(object sender, RoutedEventArgs e)
    {
        if(CustomTheme2 == null)
        {
            ThemeManager.ChangeThemeStatic(Application.Current, ThemeManager.StaticLightTheme);
        }
        else
        {
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri(CustomTheme2);
            ThemeManager.ChangeThemeStatic(Application.Current, resourceDictionary);
        }

        IsChecked = true;
    }

}
