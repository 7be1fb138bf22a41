/*
 * Two CalculationType values, one within a cycle and one between cycles, plus a cycle-point flag.
 * Unlike the other models its properties have public setters, so an instance can change after
 * construction and everything holding that same instance sees it.
 */
using Evrelix.FileReader.ReportLayout.Enums;

namespace Evrelix.FileReader.ReportLayout.Models
{
    public class SingleValueMetricSetting
    {
        public int Version { get; } = 1;

        public SingleValueMetricSetting(CalculationType calculationTypeWithinCycle, CalculationType calculationTypeBetweenCycles, bool cyclePoint)
        {
            CalculationTypeWithinCycle = calculationTypeWithinCycle;
            CalculationTypeBetweenCycles = calculationTypeBetweenCycles;
            CyclePoint = cyclePoint;
        }

        public CalculationType CalculationTypeWithinCycle { get; set; }

        public CalculationType CalculationTypeBetweenCycles { get; set; }

        public bool CyclePoint { get; set; }
    }
}
