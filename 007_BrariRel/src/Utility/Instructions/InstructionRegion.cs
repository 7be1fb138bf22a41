/*
 * Pairs an instruction type with the metric calculator that gathers the samples of one continuous
 * stretch of that instruction.
 */
using BrariRel.Model;
using BrariRel.Utility.Enums;
using BrariRel.Utility.StreamMetrics;
using System;

namespace BrariRel.Utility.Instructions
{
    internal class InstructionRegion
    {
        public MVCInstructionType Type { get; }
        public StreamMetricCalculator<double> Calculator { get; }
        public InstructionRegion(MVCInstructionType type, StreamMetricCalculator<double> calculator)
        {
            Type = type;
            Calculator = calculator;
        }
    }
}
