/*
 * Holds timed instructions sorted by start time. It checks that their ranges run from 0 to
 * positive infinity with each range ending where the next begins, so a lookup by time can find a
 * single instruction. RequiredStreamLength is stored as given and is not checked against the
 * ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrariRel.Utility.Instructions
{
    internal class TimedInstructionSet<TInstruction> where TInstruction : IInstruction
    {
        private readonly List<TInstruction> _instructions;
        public double RequiredStreamLength { get; }
        public TimedInstructionSet(List<TInstruction> instructions, double requiredStreamLength)
        {
            // The caller's list is sorted in place and kept, not copied. Any validation failure is
            // rethrown as ArgumentException naming the instructions parameter, with the original
            // as the inner exception.
            try
            {
                RequiredStreamLength = requiredStreamLength;
                instructions.Sort(new InstructionComparer());
                _instructions = instructions;
                VerifyRanges(_instructions);
            }
            catch (InvalidOperationException e)
            {
                throw new ArgumentException($"Could not create {nameof(TimedInstructionSet<TInstruction>)}. See inner exception for details.", nameof(instructions), e);
            }
        }
        /// <summary>
        /// Asks for ranges that include their start but not their end, so a time on a boundary
        /// belongs to the later instruction. Single throws unless exactly one range matches.
        /// </summary>
        public TInstruction GetInstruction(double x) => _instructions.Single(i => i.WithinRange(x, true, false));
        private static void VerifyRanges(List<TInstruction> instructions)
        {
            if (instructions.Count == 0)
            {
                throw new InvalidOperationException($"{nameof(instructions)} cannot be empty");
            }
            if (instructions.First().Start != 0)
            {
                throw new InvalidOperationException($"{nameof(instructions)}'s first range must start at 0");
            }
            if (instructions.Last().End != double.PositiveInfinity)
            {
                throw new InvalidOperationException($"{nameof(instructions)}'s last range must end at PositiveInfinity");
            }
            // Neighbouring ranges must meet exactly as doubles. For example, (0,1) then (1,2)
            // passes, while (0,1) then (1.5,2) throws naming index 0.
            for (var i = 0; i < instructions.Count - 1; i++)
            {
                var current = instructions[i];
                var next = instructions[i + 1];
                if (current.End != next.Start)
                {
                    throw new InvalidOperationException($"{nameof(instructions)}'s ranges are not continuous at index {i}: {current} not continuous with {next} ");
                }
            }
        }
        private class InstructionComparer : IComparer<TInstruction>
        {
            public int Compare(TInstruction? x, TInstruction? y)
            {
                if (x is null && x is null)
                {
                    return 0;
                }
                if (x is null)
                {
                    return -1;
                }
                if (y is null)
                {
                    return 1;
                }
         

                var xStart = x.Start;
                var yStart = y.Start;

                // Positive infinity sorts after any other start and negative infinity before it;
                // two equal infinities compare equal.
                if (double.IsInfinity(xStart) || double.IsInfinity(yStart))
                {
                    if (xStart == yStart)
                    {
                        return 0;
                    }
                    if (double.IsNegativeInfinity(xStart) || double.IsPositiveInfinity(yStart))
                    {
                        return -1;
                    }
                    return 1;
                }
                // The difference is rounded away from zero before the int cast. For starts 1.2 and
                // 1.0 the difference 0.2 becomes 1, so x sorts after y instead of truncating to
                // equal.
                var diff = xStart - yStart;
                return (int)(diff > 0 ? Math.Ceiling(diff) : Math.Floor(diff));
            }
        }
    }
}
