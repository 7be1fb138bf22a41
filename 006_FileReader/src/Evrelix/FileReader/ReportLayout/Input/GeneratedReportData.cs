/*
 * Bundles the template input, page layout and metric calculator behind one generated report. Only
 * TemplateInput has a setter, so it can be replaced later while the layout and calculator stay as
 * constructed.
 */
using Evrelix.FileReader.ReportLayout.Metrics;
using Evrelix.FileReader.ReportLayout.Models;
using System;

namespace Evrelix.FileReader.ReportLayout.Input;

public class GeneratedReportData
{
    public int Version { get; } = 1;

    public GeneratedReportData(TemplateInput templateInput, PageLayout pageLayout, MetricCalculator metricCalculator)
    {
        TemplateInput = templateInput;
        PageLayout = pageLayout;
        MetricCalculator = metricCalculator;
    }

    public TemplateInput TemplateInput { get; set; }

    public PageLayout PageLayout { get; }
    public MetricCalculator MetricCalculator { get; }
}
