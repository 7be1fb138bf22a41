// The compiled 002 files import these namespaces for types they do not use here; declaring them
// lets the files compile apart from the WPF part.
namespace Plotter.ViewModel.RenderableSeries { }
namespace SciChart.Charting.Model.ChartSeries { }
namespace SciChart.Charting.Visuals.Annotations { }
namespace SciChart.Charting.Visuals.Axes { }
namespace SciChart.Charting.Visuals.Events { }
