/*
 * Pairs a template type with its version number, both set once at construction and read-only
 * afterward.
 */
using System;

namespace Plot_and_Store.ViewModel.Analytics.TemplateGenerators
{
    public class TemplateIdentifier
    {
        public TemplateType Type { get; }
        public int TemplateVersion { get; }

        public TemplateIdentifier(TemplateType type, int version)
        {
            Type = type;
            TemplateVersion = version;
        }
    }
}
