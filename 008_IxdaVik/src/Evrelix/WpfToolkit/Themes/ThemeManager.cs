/*
 * Swaps theme resource dictionaries in Application.Resources.MergedDictionaries. Before adding a
 * new theme it removes the one it merged last, so at most one theme added by this manager stays
 * merged. The constructor stores the newly built instance in the static Instance, which the static
 * wrappers use. A wrapper called before any instance exists throws NullReferenceException. The
 * string overload loads a dictionary from a URI, checks it against every key in the default dark
 * theme and handles any missing keys according to MissingResourceBehavior before applying it.
 * ThemeName is read from the applied dictionary's "Theme" entry and raises change notification
 * through SetProperty.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Resources;
using TrignoControlUtility_API.Utility.Exceptions;
using Microsoft.Xaml.Behaviors;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace Evrelix.WpfToolkit.Themes;

public class ThemeManager : PropertyChangedBase
{
    private static ThemeManager? _instance;
    private string? _themeName;
    private ResourceDictionary? _appliedTheme;
    public static ThemeManager? Instance 
    {
        get { return _instance; }
    }

    /// <summary>
    /// With the default Crash, missing keys reach the general catch and are rethrown, so the theme
    /// is not applied.
    /// </summary>
    public MissingResourceBehavior MissingResourceBehavior { get; set; } = MissingResourceBehavior.Crash;

    public ThemeManager()
    {
        DefaultDarkTheme = new ResourceDictionary();
        DefaultDarkTheme.Source = new Uri("pack://application:,,,/Evrelix.WpfToolkit;component/themes/darktheme.xaml", UriKind.RelativeOrAbsolute);

        DefaultLightTheme = new ResourceDictionary();
        DefaultLightTheme.Source = new Uri("pack://application:,,,/Evrelix.WpfToolkit;component/themes/lighttheme.xaml", UriKind.RelativeOrAbsolute);

        // Each construction replaces the static instance, so the static wrappers use the most
        // recently built manager.
        _instance = this;
    }

    public string? ThemeName
    {
        get { return _themeName; }
        set { SetProperty(ref _themeName, value); }
    }

    public ResourceDictionary DefaultDarkTheme { get; }
    /// <summary>
    /// Each get builds a new dictionary, so every caller receives a separately loaded, distinct
    /// object.
    /// </summary>
    public static ResourceDictionary StaticDarkTheme 
    { 
        get 
        { 
            return new ResourceDictionary() { Source = new Uri("pack://application:,,,/Evrelix.WpfToolkit;component/themes/darktheme.xaml", UriKind.RelativeOrAbsolute) };
        } 
    }

    public ResourceDictionary DefaultLightTheme { get; }
    public static ResourceDictionary StaticLightTheme 
    { 
        get 
        { 
            return new ResourceDictionary() { Source = new Uri("pack://application:,,,/Evrelix.WpfToolkit;component/themes/lighttheme.xaml", UriKind.RelativeOrAbsolute) };
        } 
    }

    public void ChangeTheme(Application app, String theme)
    {
        ResourceDictionary themeToChange = new ResourceDictionary();
        themeToChange.Source = new Uri(theme, UriKind.RelativeOrAbsolute);

        if (DefaultDarkTheme == themeToChange)
        {
            return;
        }
        // A type mismatch raises ArgumentException, which no MissingResourceException filter
        // catches, so it is always rethrown.
        try
        {
            VerifyCustomApplicationTheme(themeToChange);
        }
        catch (MissingResourceException) when (MissingResourceBehavior == MissingResourceBehavior.Ignore)
        {
            // Ignore any missing resources and continue as normal
        }
        catch (MissingResourceException ex) when (MissingResourceBehavior == MissingResourceBehavior.Warn)
        {
            // With Warn the missing keys are shown and the theme is still applied; Crash is not
            // matched by any filter and falls through to the general catch, which rethrows.
            CustomMessageBox.Show("Warning", ex.Message);
        }
        catch (Exception)
        {
            throw;
        }
        // Reached only when verification passes, or when missing keys are ignored or warned about.
        ChangeTheme(app, themeToChange);
    }

    public void ChangeTheme(Application app, ResourceDictionary dictionary)
    {
        // Only the dictionary this manager added last is removed; other merged dictionaries stay
        // in place.
        if (_appliedTheme != null)
        {
            app.Resources.MergedDictionaries.Remove(_appliedTheme);
        }
        _appliedTheme = dictionary;
        app.Resources.MergedDictionaries.Add(dictionary);
        // The "Theme" entry must be a string; a missing key yields null, while any other type
        // throws InvalidCastException.
        ThemeName = (string)dictionary["Theme"];
    }
    public static void ChangeThemeStatic(Application app, ResourceDictionary dictionary)
    {
        _instance.ChangeTheme(app,dictionary);
    }

    public void ChangeFrameworkElementTheme(FrameworkElement frameworkElement, ResourceDictionary theme)
    {
        // Only the application-level theme is removed from the element, so dictionaries added by
        // earlier calls stay merged.
        if (frameworkElement.Resources.MergedDictionaries.Contains(_appliedTheme))
        {
            frameworkElement.Resources.MergedDictionaries.Remove(_appliedTheme);
        }
        frameworkElement.Resources.MergedDictionaries.Add(theme);
    }

    public static void ChangeFrameworkElementThemeStatic(FrameworkElement frameworkElement, ResourceDictionary theme)
    {
        _instance.ChangeFrameworkElementTheme(frameworkElement, theme);
    }

    private void VerifyCustomApplicationTheme(ResourceDictionary customTheme)
    {
        Dictionary<Type, IList<string>> missingResources = FindMissingResources(customTheme);

        if (missingResources.Count != 0)
        {
            List<string> missingDefinitions = new();
            foreach (var (type, resourceKeys) in missingResources)
            {
                // Each group reads like "System.Windows.Media.SolidColorBrush with key(s):",
                // followed by one tab-indented key per line.
                string typeName = $"{type} with key(s)";
                string keyList = string.Join("\r\t", resourceKeys);
                missingDefinitions.Add($"{typeName}:\r\t{keyList}");
            }
            throw new MissingResourceException("The resource dictionary was missing the following resources:\n" + string.Join('\n' , missingDefinitions));
        }
    }

    private Dictionary<Type, IList<string>> FindMissingResources(ResourceDictionary customTheme)
    {
        Dictionary<Type, IList<string>> missingResources = new Dictionary<Type, IList<string>>();
        // A null dictionary yields an empty result and so passes verification.
        if (customTheme != null)
        {
            // The default dark theme defines the required key set; extra keys in the custom
            // dictionary are not checked.
            foreach (DictionaryEntry item in DefaultDarkTheme)
            {
                if (!customTheme.Contains(item.Key))
                {
                    // Missing keys are grouped by the runtime type of the default value, so the
                    // message lists them per type.
                    Type missingType = item.Value.GetType();
                    if (!missingResources.ContainsKey(missingType))
                    {
                        missingResources.Add(missingType, new List<string>());
                    }
                    missingResources[missingType].Add(item.Key.ToString());
                }
                // If we already know the resource is missing, there is no reason to check the type
                else if (customTheme[item.Key].GetType() != item.Value.GetType())
                {
                    // A mismatch stops the scan at once and discards any missing keys collected so
                    // far.
                    throw new ArgumentException($"Resource dictionary does not contain the correct resource type for the key {item.Key}." +
                        $" Expected the type to be {item.Value.GetType()}," +
                        $" but found it to be {customTheme[item.Key].GetType()}");
                }
            }
        }

        return missingResources;
    }
}
