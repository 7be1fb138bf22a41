/*
 * Builds the timed script for a maximum-contraction recording: an initial rest, then alternating
 * contract and rest periods, then a final rest. Each period gets one instruction per second that
 * counts down. Settings can be changed before Generate is called; Generate checks them first and
 * throws if any is invalid. The last instruction is stretched to infinity so that the set covers
 * every later time.
 */
using BrariRel.Model;
using BrariRel.Utility.Enums;
using BrariRel.ViewModel.Instructions;
using System;
using System.Collections.Generic;
using System.Linq;
using Resources = Evrelix.CalibrationModule.Properties.Resources;

namespace BrariRel.Utility.Instructions
{
    internal class MVCInstructionSetGenerator
    {
        /// <summary>
        /// With the default settings a run lasts 6 + 3 + 8 + 3 + 8 + 3 + 3 = 34 seconds.
        /// </summary>
        private const int DEFAULT_NUM_CONTRACTIONS = 3;

        private static readonly InstructionPeriodSettingsModel _defaultInitialRestPeriodSettings = new()
        {
            Text = Resources.REST,
            Length = 6
        };
        private static readonly InstructionPeriodSettingsModel _defaultContractPeriodSettings = new()
        {
            Text = Resources.CONTRACT,
            Length = 3
        };
        private static readonly InstructionPeriodSettingsModel _defaultRestPeriodSettings = new()
        {
            Text = Resources.REST,
            Length = 8
        };
        private static readonly InstructionPeriodSettingsModel _defaultFinalRestPeriodSettings = new()
        {
            Text = Resources.REST,
            Length = 3
        };

        public int NumContractions { get; set; } = DEFAULT_NUM_CONTRACTIONS;
        public InstructionPeriodSettingsModel InitialRestPeriodSettings { get; set; } = _defaultInitialRestPeriodSettings;
        public InstructionPeriodSettingsModel ContractPeriodSettings { get; set; } = _defaultContractPeriodSettings;
        public InstructionPeriodSettingsModel RestPeriodSettings { get; set; } = _defaultRestPeriodSettings;
        public InstructionPeriodSettingsModel FinalRestPeriodSettings { get; set; } = _defaultFinalRestPeriodSettings;

        public TimedInstructionSet<MVCInstructionViewModel> Generate()
        {
            ValidateNumContractions(NumContractions);
            ValidatePeriodLength(InitialRestPeriodSettings, nameof(InitialRestPeriodSettings));
            ValidatePeriodLength(ContractPeriodSettings, nameof(ContractPeriodSettings));
            ValidatePeriodLength(RestPeriodSettings, nameof(RestPeriodSettings));
            ValidatePeriodLength(FinalRestPeriodSettings, nameof(FinalRestPeriodSettings));


            // startTime is passed by ref, so each period begins where the previous one ended. At
            // the end it holds the total length in seconds.
            var startTime = 0;
            var instructions = new List<MVCInstructionViewModel>();
            instructions.AddRange(GeneratePeriod(ref startTime, InitialRestPeriodSettings, GetCountDownText, MVCInstructionType.Rest));
            for (var i = 0; i < NumContractions; i++)
            {
                instructions.AddRange(GeneratePeriod(ref startTime, ContractPeriodSettings, GetCountDownText, MVCInstructionType.Active));
                // With three contractions the order is contract, rest, contract, rest, contract,
                // then the final rest.
                if (i == NumContractions - 1)
                {
                    break; //done after last contraction, so no need for another rest period.
                }
                instructions.AddRange(GeneratePeriod(ref startTime, RestPeriodSettings, GetCountDownText, MVCInstructionType.Rest));
            }
            instructions.AddRange(GeneratePeriod(ref startTime, FinalRestPeriodSettings, GetCountDownText, MVCInstructionType.Rest));
            // The last one-second instruction is swapped for a copy that ends at positive
            // infinity, because TimedInstructionSet requires an open-ended last range. The
            // required stream length stays at the finite startTime.
            var lastInstruction = instructions.Last();
            instructions.Remove(lastInstruction);
            instructions.Add(new MVCInstructionViewModel(lastInstruction.Instruction, lastInstruction.Start, double.PositiveInfinity, lastInstruction.Type));

            return new TimedInstructionSet<MVCInstructionViewModel>(instructions, startTime);
        }
        private static void ValidatePeriodLength(InstructionPeriodSettingsModel setting, string periodName)
        {
            // A zero-length period would emit no instructions, so each period must last at least
            // one second.
            if(setting.Length <= 0)
            {
                throw new InvalidOperationException($"{periodName}: Length must be a positive integer");
            }
        }
        private static void ValidateNumContractions(int numContractions)
        {
            // Fewer than two contractions is refused, so every run has at least one rest between
            // contractions.
            if(numContractions <= 1)
            {
                throw new InvalidOperationException($"{nameof(numContractions)} must be greater than 1");
            }
        }

        /// <summary>
        /// Builds the period text, then " : ", the remaining seconds and the localized word for
        /// seconds.
        /// </summary>
        private static string GetCountDownText(string baseInstructionText, int remainingTime) => $"{baseInstructionText} : {remainingTime} {Resources.Seconds}";

        private static List<MVCInstructionViewModel> GeneratePeriod(ref int startTime, InstructionPeriodSettingsModel settings, Func<string, int, string> getCountDownText, MVCInstructionType type)
        {
            var instructions = new List<MVCInstructionViewModel>();
            // Each second gets an instruction spanning startTime to startTime + 1, with the
            // countdown running from Length down to 1. For example, a 3-second contraction
            // starting at 6 yields ranges 6-7, 7-8 and 8-9 showing 3, 2 and 1.
            for (var i = 0; i < settings.Length; i++)
            {
                var instructionText = getCountDownText(settings.Text, settings.Length - i);
                instructions.Add(new MVCInstructionViewModel(instructionText, startTime, startTime + 1, type));
                startTime++;
            }
            return instructions;
        }
    }
}
