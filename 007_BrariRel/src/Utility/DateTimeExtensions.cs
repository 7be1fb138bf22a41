/*
 * Treats the local-kind DateTime at year 1 as an unset value and lets callers show placeholder
 * text for it.
 */
using BrariRel.Model;
using System;

namespace BrariRel.Utility
{

    internal static class DateTimeExtensions
    {
        public static DateTime DefaultDateTimeValue { get; } = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Local);

        public static bool IsDefault(this DateTime dt)
        {
            // DateTime.Equals compares ticks only, so a year-1 midnight value of any kind matches.
            return dt.Equals(DefaultDateTimeValue);
        }
        public static string ToCustomString(this DateTime self, string defaultRep)
        {
            return self.IsDefault() ? defaultRep : $"{self}";
        }
    }
}
