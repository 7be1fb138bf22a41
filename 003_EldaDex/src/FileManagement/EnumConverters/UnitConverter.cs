/*
 * Pairs each file-format Unit value with a SolmeLix Units value through a conversion table that
 * the EnumHelper base receives, with None as the default on each side. CsvConverter uses it to
 * turn file units into the other type before looking up display names.
 */
using SolmeLix.Utils;
using IxdaVik.Enums;
using FileReader.Shpf.Enums;
using System.Collections.Generic;

namespace EldaDex.FileManagement.EnumConverters
{
    public class UnitConverter : EnumHelper<FileReader.Shpf.Enums.Unit, SolmeLix.Utils.Units>
    {
        /// <summary>
        /// Both defaults are None, matching the table's own None-to-None entry.
        /// </summary>
        protected override FileReader.Shpf.Enums.Unit DefaultEnumValue => FileReader.Shpf.Enums.Unit.None;
        protected override SolmeLix.Utils.Units DefaultOtherValue => SolmeLix.Utils.Units.None;
        /// <summary>
        /// The table has 33 entries and no two keys share a value, so it can be read in either
        /// direction without ambiguity. Some pairs differ in name, for example Gravity maps to
        /// PerS2 and Degrees to Gyro_Signal, so look up the table rather than matching names. Keys
        /// must stay unique, because the collection initializer calls Add, which throws on a
        /// repeated key when an instance is constructed.
        /// </summary>
        protected override Dictionary<FileReader.Shpf.Enums.Unit, SolmeLix.Utils.Units> Conversions { get; } =
            new Dictionary<FileReader.Shpf.Enums.Unit, SolmeLix.Utils.Units>()
            {
                { FileReader.Shpf.Enums.Unit.Gravity, SolmeLix.Utils.Units.PerS2 },
                { FileReader.Shpf.Enums.Unit.Mmg, SolmeLix.Utils.Units.EMG_Signal },
                { FileReader.Shpf.Enums.Unit.Rom, SolmeLix.Utils.Units.Rom },
                { FileReader.Shpf.Enums.Unit.Degrees, SolmeLix.Utils.Units.Gyro_Signal },
                { FileReader.Shpf.Enums.Unit.DegreesPerSecond, SolmeLix.Utils.Units.DegPerS },
                { FileReader.Shpf.Enums.Unit.Bytes, SolmeLix.Utils.Units.Bytes },
                { FileReader.Shpf.Enums.Unit.Minute, SolmeLix.Utils.Units.Minute },
                { FileReader.Shpf.Enums.Unit.Milliliter, SolmeLix.Utils.Units.ml },
                { FileReader.Shpf.Enums.Unit.Percent, SolmeLix.Utils.Units.Percent },
                { FileReader.Shpf.Enums.Unit.WattsPerMeterSquared, SolmeLix.Utils.Units.WattPerM2 },
                { FileReader.Shpf.Enums.Unit.MillilitersPerSecond, SolmeLix.Utils.Units.mlPerS },
                { FileReader.Shpf.Enums.Unit.BreathsPerSecond, SolmeLix.Utils.Units.BreathsPerS },
                { FileReader.Shpf.Enums.Unit.Second, SolmeLix.Utils.Units.Second },
                { FileReader.Shpf.Enums.Unit.Hertz, SolmeLix.Utils.Units.Hertz },
                { FileReader.Shpf.Enums.Unit.KiloHertz, SolmeLix.Utils.Units.KiloHertz },
                { FileReader.Shpf.Enums.Unit.Sample, SolmeLix.Utils.Units.Sample },
                { FileReader.Shpf.Enums.Unit.MicrovoltsPerMeter, SolmeLix.Utils.Units.MicroVoltsPerMeter },
                { FileReader.Shpf.Enums.Unit.Microvolts, SolmeLix.Utils.Units.MicroVolt },
                { FileReader.Shpf.Enums.Unit.Microamp, SolmeLix.Utils.Units.MicroAmp },
                { FileReader.Shpf.Enums.Unit.Microseconds, SolmeLix.Utils.Units.MicroSecond },
                { FileReader.Shpf.Enums.Unit.Millisecond, SolmeLix.Utils.Units.Millisecond },
                { FileReader.Shpf.Enums.Unit.Millivolts, SolmeLix.Utils.Units.MilliVolt },
                { FileReader.Shpf.Enums.Unit.Nanovolts, SolmeLix.Utils.Units.NanoVolt },
                { FileReader.Shpf.Enums.Unit.Volts, SolmeLix.Utils.Units.Volt },
                { FileReader.Shpf.Enums.Unit.Microtesla, SolmeLix.Utils.Units.MicroTesla },
                { FileReader.Shpf.Enums.Unit.Millibar, SolmeLix.Utils.Units.Millibar },
                { FileReader.Shpf.Enums.Unit.DegreesCelsius, SolmeLix.Utils.Units.DegC },
                { FileReader.Shpf.Enums.Unit.None, SolmeLix.Utils.Units.None },
                { FileReader.Shpf.Enums.Unit.Liter, SolmeLix.Utils.Units.Liter },
                { FileReader.Shpf.Enums.Unit.CentimetersOfWater, SolmeLix.Utils.Units.cmH2O },
                { FileReader.Shpf.Enums.Unit.ImpedanceAngle, SolmeLix.Utils.Units.ImpedanceAngle },
                { FileReader.Shpf.Enums.Unit.Impedance, SolmeLix.Utils.Units.Impedance },
                { FileReader.Shpf.Enums.Unit.Count, SolmeLix.Utils.Units.Count },
            };
    }
}
