using System;
using System.IO;
using System.Linq;

namespace IxdaVik.ValidationRules;

/// <summary>
/// Common validation rules available for use on most WPF controls
/// </summary>
public class CommonValidationRules
{
    /// <summary>
    /// Validation rule used to determine whether or not a string input is empty
    /// </summary>
    /// <param name="input">the string being tested</param>
    /// <returns>whether or not the given input is empty</returns>
    public bool IsEmptyInput(string? input) => string.IsNullOrEmpty(input) || string.IsNullOrWhiteSpace(input);
    
    /// <summary>
    /// Validation rule for determining whether or not a string defines a double type
    /// </summary>
    /// <param name="input">the string being tested</param>
    /// <returns>whether or not the given string is a double type</returns>
    public bool IsDoubleType(string? input) => double.TryParse(input, out _);

    /// <summary>
    /// Verifies whether or not a proposed file name is valid. 
    /// </summary>
    /// <param name="input">potential file name to be checked</param>
    /// <returns>whether or not the given input is a valid file name</returns>
    public bool IsValidFileName(string input)
    {
        // check if each character in input string is a valid file name character
        // ReSharper disable once ForCanExtractNoLinqExpression
        foreach (var c in input) {
            // A single invalid character anywhere rejects the whole name. An empty string has no
            // characters, so it passes, and a null input throws when enumerated.
            if (Path.GetInvalidFileNameChars().Contains(c)) {
                return false;
            }
        }
        // Only characters are checked, so reserved names and names that are too long are not
        // rejected here.
        return true;
    }
}
