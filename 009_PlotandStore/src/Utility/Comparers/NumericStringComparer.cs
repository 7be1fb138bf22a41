/*
 * Walks both strings in step, comparing either a whole digit run or a single other character at a
 * time, and returns at the first difference. When one string runs out, the one with fewer
 * characters left sorts first, so "Trial" comes before "Trial 1".
 */
using System.Collections.Generic;

namespace Plot_and_Store.Utility.Comparers;

/// <summary>
/// Orders strings with their runs of digits compared as numbers ("Sensor 2" before "Sensor 10"),
/// other characters case-insensitively. Where a digit meets a non-digit, NumbersBeforeLetters
/// decides which comes first.
/// </summary>
public class NumericStringComparer : IComparer<string>
{
    public bool NumbersBeforeLetters { get; set; }

    public int Compare(string x, string y)
    {
        if (ReferenceEquals(x, y)) return 0;
        // Null sorts before any string.
        if (x == null) return -1;
        if (y == null) return 1;

        int i = 0, j = 0;
        while (i < x.Length && j < y.Length)
        {
            bool xDigit = char.IsDigit(x[i]), yDigit = char.IsDigit(y[j]);
            if (xDigit && yDigit)
            {
                int xStart = i, yStart = j;
                while (i < x.Length && char.IsDigit(x[i])) i++;
                while (j < y.Length && char.IsDigit(y[j])) j++;
                // Leading zeros are dropped, so "007" and "7" compare as equal. After that, more
                // digits means a larger number: "10" against "9" is decided by length, 2 against
                // 1.
                var xNumber = x[xStart..i].TrimStart('0');
                var yNumber = y[yStart..j].TrimStart('0');
                if (xNumber.Length != yNumber.Length) return xNumber.Length.CompareTo(yNumber.Length);
                int result = string.CompareOrdinal(xNumber, yNumber);
                if (result != 0) return result;
            }
            else if (xDigit != yDigit)
            {
                // With NumbersBeforeLetters set to true, "1a" sorts before "ab".
                return xDigit == NumbersBeforeLetters ? -1 : 1;
            }
            else
            {
                int result = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
                if (result != 0) return result;
                i++;
                j++;
            }
        }

        return (x.Length - i).CompareTo(y.Length - j);
    }
}
