/*
 * A window whose whole content is a CustomWindowContent control created in the constructor. Its
 * public properties forward the title, logo, body content, button visibility and custom theme URIs
 * to that inner control. A StateChanged handler keeps the inner fullscreen toggle matched to the
 * window state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Effects;

namespace Evrelix.WpfToolkit.Resources;

/// <summary>
/// XAML child elements are assigned to CustomContent and not to Window.Content, so they go into the
/// inner control's grid and never replace the inner control.
/// </summary>
[ContentProperty("CustomContent")]
public class CustomWindow : Window
{
    private readonly CustomWindowContent _customContent;
    protected string? _customtheme1;
    protected string? _customtheme2;

    public CustomWindow()
    {
        _customContent = new CustomWindowContent(this);
        Content = _customContent;

        // Handle the StateChanged event
        StateChanged += OnWindowStateChanged;
    }

    private void OnWindowStateChanged(object? sender, EventArgs e)
    {        
        // The toggle is unchecked when maximized and checked in every other state, minimized
        // included.
        if (WindowState == WindowState.Maximized)
        {
            _customContent._fullscreenToggle.IsChecked = false;
        }
        else
        {
            _customContent._fullscreenToggle.IsChecked = true;
        }
    }

    public EventHandler? ToggleMinMaxWindow { get; set; }

    public string WindowTitle
    {
        get => _customContent.Title;
        set => _customContent.Title = value;
    }

    public string WindowLogo
    {
        get => _customContent.DisplayedImagePath;
        set => _customContent.DisplayedImagePath = value;
    }
    
    public UIElement CustomContent
    {
        get => _customContent.MainContent;
        set => _customContent.MainContent = value;
    }
    
    public Visibility DisplaySettingsButton
    {
        get => _customContent._settingsbutton.Visibility;
        set => _customContent._settingsbutton.Visibility = value;
    }
    
    public Visibility DisplayThemeToggle
    {
        get => _customContent._themetoggle.Visibility;
        set => _customContent._themetoggle.Visibility = value;
    }

    public string CustomTheme1 
    { 
        get 
        { 
            return _customtheme1;
        }  
        set 
        { 
            _customtheme1 = value;
            // A null value is stored here but never forwarded, so the inner control keeps its
            // previous theme URI.
            if(_customtheme1 != null)
            {
                _customContent.CustomTheme1 = CustomTheme1;
            }
        } 
    }

    public string CustomTheme2
    {
        get
        {
            return _customtheme2;
        }
        set
        {
            _customtheme2 = value;
            if(_customtheme2!= null)
            {
                _customContent.CustomTheme2 = CustomTheme2;
            }
        }
    }

}
