namespace Plotter.Enums;

/// <summary>
/// The device type of a plotter component (IPlotterComponent.Type); the big number view picks its icon by it.
/// </summary>
public enum PlotterComponentType
{
    EMG,
    AIN,
    Sport,
    SIT,
    POLAR_H10,
    KINEMETRIC,
    SENSISTRIDE,
    FreeMotion,
    J2,
    CorScience,
    COSMED,
    Biostamp
}
