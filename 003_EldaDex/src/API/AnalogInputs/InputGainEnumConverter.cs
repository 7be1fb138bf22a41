/*
 * Supplies the table that the EnumHelper base uses to translate the app's input-gain values into
 * the device's input-gain values for ToApi.
 */
using EldaDex.API.AnalogInputs;
using IxdaVik.Enums;
using System.Collections.Generic;

using TrignoCentroEnum = SolmeLix.Utils.TrignoCentro.WiredAnalogInputSettings.InputGain;

namespace EldaDex.API.AnalogInputs
{
    internal class InputGainEnumConverter : EnumHelper<InputGain, TrignoCentroEnum>
    {
        /// <summary>
        /// Pairs are matched by entry, not by name: V1_2 maps to _0_2 and V1_9 maps to _0_1, so
        /// check both sides when editing. All four gains used by the channel presets appear here.
        /// </summary>
        protected override Dictionary<InputGain, TrignoCentroEnum> Conversions { get; } = new()
        {
            { InputGain.V10, TrignoCentroEnum._10 },
            { InputGain.V5, TrignoCentroEnum._5 },
            { InputGain.V1, TrignoCentroEnum._1 },
            { InputGain.V1_2, TrignoCentroEnum._0_2 },
            { InputGain.V1_6, TrignoCentroEnum._0_66 },
            { InputGain.V1_5, TrignoCentroEnum._0_5 },
            { InputGain.V1_8, TrignoCentroEnum._0_8 },
            { InputGain.V1_9, TrignoCentroEnum._0_1 },
            { InputGain.V0_09, TrignoCentroEnum._0_09 },
            { InputGain.V0_055, TrignoCentroEnum._0_055 },
            { InputGain.V0_08, TrignoCentroEnum._0_08 },
            { InputGain.V0_2, TrignoCentroEnum._0_02 }
        };
    }
}
