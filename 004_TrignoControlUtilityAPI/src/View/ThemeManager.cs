/*
 * Checks a custom WPF resource dictionary against the default theme and reports what it lacks.
 * Setting CustomApplicationTheme stores the value, then compares it key by key with the default.
 * Every default key must exist in the custom dictionary with a value of the same runtime type.
 * Missing keys are gathered into one MissingResourceException, which MissingResourceBehavior
 * decides to ignore, log as a warning, or log and rethrow. A type mismatch raises
 * InvalidTypeException instead, and any exception reaching the last catch is logged and rethrown.
 */
using Microsoft.Extensions.Logging;
using TrignoControlUtility_API.Utility.Exceptions;
using System.Collections;
using System.Windows;

namespace TrignoControlUtility_API.View
{
    public class ThemeManager
    {
        private readonly ILogger _logger;
        private readonly ResourceDictionary _defaultTheme;
        private ResourceDictionary? _applicationTheme;

        /// <summary>
        /// Crash has no catch of its own, so a MissingResourceException falls through to the
        /// general catch and is logged and rethrown.
        /// </summary>
        public MissingResourceBehavior MissingResourceBehavior { get; set; } = MissingResourceBehavior.Crash;

        internal ThemeManager(ILogger logger, ResourceDictionary defaultTheme)
        {
            _logger = logger;
            _defaultTheme = defaultTheme;
        }

        public ResourceDictionary? CustomApplicationTheme
        {
            get => _applicationTheme;
            set
            {
                // The value is assigned before verification, so the getter returns the new
                // dictionary even when the setter throws. A null value finds nothing missing and
                // passes.
                _applicationTheme = value;
                string errorMessage = "Found error(s) while setting CustomApplicationTheme";
                try
                {
                    VerifyCustomApplicationTheme(_applicationTheme);
                }
                catch (MissingResourceException) when (MissingResourceBehavior == MissingResourceBehavior.Ignore)
                {
                    // Just ignore these kinds of errors
                }
                catch (MissingResourceException ex) when (MissingResourceBehavior == MissingResourceBehavior.Warn)
                {
                    _logger.LogWarning(ex, errorMessage);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, errorMessage);
                    throw;
                }
            }
        }

        private void VerifyCustomApplicationTheme(ResourceDictionary? customTheme)
        {
            Dictionary<Type, IList<string>> missingResources = FindMissingResources(customTheme);
            if (missingResources.Count != 0)
            {
                List<string> messages = new();
                foreach ((Type type, IList<string> keys) in missingResources)
                {
                    string header = $"{type} with key(s)";
                    // Example: missing keys A and B of type SolidColorBrush produce the heading
                    // System.Windows.Media.SolidColorBrush with key(s), then A and B, each on its
                    // own tab-indented line.
                    string keysAsString = string.Join("\r\t", keys);
                    messages.Add(header + ":\r\t" + keysAsString);
                }

                throw new MissingResourceException("The resource dictionary was missing the following resources:\n" + string.Join('\n', messages));
            }
        }

        private Dictionary<Type, IList<string>> FindMissingResources(ResourceDictionary? customTheme)
        {
            // Maps each runtime value type in the default theme to the keys of that type that the
            // custom theme lacks.
            Dictionary<Type, IList<string>> missingResources = new();
            if (customTheme != null)
            {
                foreach (DictionaryEntry keyValuePair in _defaultTheme)
                {
                    if (!customTheme.Contains(keyValuePair.Key))
                    {
                        Type type = keyValuePair.Value!.GetType();
                        if (!missingResources.ContainsKey(type))
                        {
                            missingResources.Add(type, new List<string>());
                        }
                        missingResources[type].Add(keyValuePair.Key.ToString()!);
                    }
                    else if (customTheme[keyValuePair.Key].GetType() != keyValuePair.Value!.GetType())
                    {
                        throw new InvalidTypeException($"Resource dictionary does not contain the correct resource type for the key {keyValuePair.Key}." +
                            $" Expected the type to be {keyValuePair.Value.GetType()}, but found it to be {customTheme[keyValuePair.Key].GetType()}");
                    }
                }
            }
            return missingResources;
        }

    }
}
