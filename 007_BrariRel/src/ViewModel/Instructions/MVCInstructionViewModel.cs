/*
 * Pairs an instruction text and MVCInstructionType with the start–end range held by ValueRange.
 * ToString puts the instruction text in front of the range's own text.
 */
using BrariRel.Utility.Enums;
using BrariRel.Utility.Instructions;

namespace BrariRel.ViewModel.Instructions
{
    internal class MVCInstructionViewModel : ValueRange, IInstruction
    {
        public MVCInstructionViewModel(string instruction, double start, double end, MVCInstructionType type) : base(start, end)
        {
            Instruction = instruction;
            Type = type;
        }

        public string Instruction { get; }
        public MVCInstructionType Type { get; }

        public override string ToString()
        {
            return Instruction + " " + base.ToString();
        }
    }
}
