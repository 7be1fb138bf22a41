/*
 * Rounds to the given decimal places, with midpoints going away from zero rather than to even.
 */
using BrariRel.Model;
using System;

namespace BrariRel.Utility
{

    internal static class DoubleExtensions
    {
        public static double Round(this double d, int decimalPlaces) => Math.Round(d, decimalPlaces, MidpointRounding.AwayFromZero);
    }
}
