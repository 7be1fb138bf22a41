/*
 * Data series source, tagged with the Cycle discriminator, that carries a single CalculationType
 * fixed in the constructor.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    using Evrelix.FileReader.ReportLayout.Enums;

    public class CycleDataSeriesSource : IDataSeriesSource
    {
        public int Version { get; } = 1;

        public DataSeriesSourceType Discriminator { get; } = DataSeriesSourceType.Cycle;

        public CycleDataSeriesSource(CalculationType calculationType)
        {
            CalculationType = calculationType;
        }

        public CalculationType CalculationType { get; }
    }
}
