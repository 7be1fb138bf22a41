/*
 * Maps this application's calculation types onto the signals library's cyclic-domain calculation
 * types, giving EnumHelper the table it converts from.
 */
using System.Collections.Generic;
using IxdaVik.Enums;
using SignalsCalculationType = Signals.Features.CyclicDomain.CalculationType;

namespace Plot_and_Store.Model.Analytics
{
    public class DiscoverToSignalsCalculationTypeEnumConverter : EnumHelper<CalculationType, SignalsCalculationType>
    {

        /// <summary>
        /// PeakValueIndex maps to the differently named PeakPoint, and TimeToPeak and Threshold
        /// have no entry in this table.
        /// </summary>
        protected override Dictionary<CalculationType, SignalsCalculationType> Conversions { get; } = new()
        {
            { CalculationType.Min, SignalsCalculationType.Min },
            { CalculationType.Max, SignalsCalculationType.Max },
            { CalculationType.Average, SignalsCalculationType.Average },
            { CalculationType.StandardDeviation, SignalsCalculationType.StandardDeviation },
            { CalculationType.PeakValueIndex, SignalsCalculationType.PeakPoint },
            { CalculationType.Integral, SignalsCalculationType.Integral },
            { CalculationType.Sum, SignalsCalculationType.Sum },
        };
    }
}
