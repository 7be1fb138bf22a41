/*
 * Reports whether a double's remainder modulo one is at most Double.Epsilon.
 */
using System;

namespace IxdaVik.Extensions;

public static class DoubleExtensions
{
    public static bool IsWholeNumber(this double self)
    {
        return Math.Abs(self % 1d) <= Double.Epsilon;
    }
}
