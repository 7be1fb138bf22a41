/*
 * Pairs an instruction text with a length value.
 */
using BrariRel.Service;

namespace BrariRel.Model
{
    internal class InstructionPeriodSettingsModel
    {
        public string Text { get; set; }
        public int Length { get; set; }
    }
}
