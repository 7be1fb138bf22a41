/*
 * Splits an incoming sample stream into regions by instruction type. Each call feeds data to the
 * current region, and a change of type starts a new region with its own calculator. Rest regions
 * average their samples and active regions take the maximum, so each contraction can be read back
 * separately by type.
 */
using BrariRel.Utility.StreamMetrics;
using BrariRel.ViewModel.Instructions;
using System;
using System.Collections.Generic;
using System.Linq;
using BrariRel.Utility.Enums;

namespace BrariRel.Utility.Instructions
{
    internal class InstructionRegionManager
    {
        private readonly List<InstructionRegion> _regions = new();
        private InstructionRegion _lastRegion;
        public void HandleInstruction(MVCInstructionViewModel instruction, IEnumerable<double> data)
        {
            // Consecutive calls with the same type keep extending one region. For example, Rest,
            // Rest, Active, Rest yields three regions, two of them Rest.
            if (_regions.Count == 0 || _lastRegion.Type != instruction.Type)
            {
                _lastRegion = new InstructionRegion(instruction.Type, GetMetricCalculator(instruction.Type));
                _regions.Add(_lastRegion);
            }
            _lastRegion.Calculator.AddData(data);
        }
        public InstructionRegion[] GetRegionsByType(MVCInstructionType type) => _regions.Where(r => r.Type == type).ToArray();
        public void Reset()
        {
            _regions.Clear();
            _lastRegion = null;
        }

        private static StreamMetricCalculator<double> GetMetricCalculator(MVCInstructionType type)
        {
            switch (type)
            {
                case MVCInstructionType.Rest:
                    return new AverageStreamMetricCalculator();
                case MVCInstructionType.Active:
                    return new MaximumStreamMetricCalculator();
                default:
                    throw new NotImplementedException($"Unknown {nameof(MVCInstructionType)}: {type}");
            }
        }
    }
}
