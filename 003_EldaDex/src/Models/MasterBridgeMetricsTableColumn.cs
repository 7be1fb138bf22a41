using EldaDex.Models.Interfaces;
using Evrelix.FileReader.MetricsTable.Enums;
using EldaDex.FileManagement.EnumConverters;
using EldaDex.Properties;
using IxdaVik.BaseClasses;
using FileReader.Interface;
using Plotter.Enums;

namespace EldaDex.Models;

/// <summary>
/// Source column of a metrics table.
/// </summary>
public class MasterBridgeMetricsTableColumn : PropertyChangedBase, IMasterBridgeMetricsTableColumn
{
    #region Fields

    //Converter between file column types and plotter column types.
    private static readonly ColumnTypeConverter columnTypeConverter = new ColumnTypeConverter();

    #endregion //Fields

    #region Constructors

    /// <summary>
    /// Instantiate an instance of a <see cref="MasterBridgeMetricsTableColumn"/>.
    /// </summary>
    /// <param name="metricsTableColumn">The existing file-based column.</param>
    public MasterBridgeMetricsTableColumn(IFileMetricsTableColumn metricsTableColumn)
        : this(metricsTableColumn.ColumnId,
              metricsTableColumn.IsHidable,
              metricsTableColumn.IsSelected,
              columnTypeConverter.ToEnum(metricsTableColumn.Type),
              metricsTableColumn.Index)
    {
    }

    /// <summary>
    /// Instantiate an instance of a <see cref="MasterBridgeMetricsTableColumn"/>.
    /// </summary>
    /// <param name="columnId">The guid of the column.</param>
    /// <param name="isHidable">Whether the column is allowed to be hidden.</param>
    /// <param name="isSelected">Whether the column is visible in the table UI.</param>
    /// <param name="type">The type of the column.</param>
    /// <param name="index">The default sort index of the column.</param>
    public MasterBridgeMetricsTableColumn(Guid columnId, bool isHidable, bool isSelected, ColumnType type, int index)
    {
        ColumnId = columnId;
        // Hidability is read-only after construction; only IsSelected and Index can change.
        _isHidable = isHidable;
        _isSelected = isSelected;
        _columnType = type;
        (_name, _label) = GetDisplayNames(_columnType);
        _index = index;
    }

    private static (string Name, string Label) GetDisplayNames(ColumnType type)
    {
        // Any column type not listed here gets empty name and label strings rather than an
        // exception. Units, Pk and Integral reuse the same resource for both name and label.
        return type switch
        {
            ColumnType.Pair => (Resources.PairName, Resources.Pair),
            ColumnType.E1 => (Resources.Marker1Name, Resources.E1),
            ColumnType.E2 => (Resources.Marker2Name, Resources.E2),
            ColumnType.T1 => (Resources.E1Time, Resources.T1),
            ColumnType.T2 => (Resources.E2Time, Resources.T2),
            ColumnType.V1 => (Resources.E1Value, Resources.V1),
            ColumnType.V2 => (Resources.E2Value, Resources.V2),
            ColumnType.Sensor => (Resources.SensorName, Resources.Sensor),
            ColumnType.Channel => (Resources.ChannelName, Resources.Channel),
            ColumnType.Units => (Resources.Units, Resources.Units),
            ColumnType.DeltaT => (Resources.TimeDifference, Resources.ΔT),
            ColumnType.RMS => (Resources.RootMeanSquare, Resources.RMS),
            ColumnType.PKPK => (Resources.PeakToPeak, Resources.PKPK),
            ColumnType.PeakValue => (Resources.PeakValue, Resources.PeakValue),
            ColumnType.TPK => (Resources.TimeToPeak, Resources.TPK),
            ColumnType.Integral => (Resources.Integral, Resources.Integral),
            _ => ("", ""),
        };
    }

    #endregion //Constructors

    #region Properties

    /// <summary>
    /// The guid for the metrics table column.
    /// </summary>
    public Guid ColumnId { get; }
    /// <summary>
    /// The type of the column.
    /// </summary>
    public ColumnType ColumnType => _columnType;

    /// <summary>
    /// Whether the column is allowed to be hidden.
    /// </summary>
    public bool IsHidable { get => _isHidable; }
    private readonly bool _isHidable;

    /// <summary>
    /// Whether the column is visible in the table UI.
    /// </summary>
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            // Raises a change notification on every set, even when the value is unchanged, unlike
            // the pair model's SetProperty.
            _isSelected = value;
            RaisePropertyChanged();
        }
    }
    private bool _isSelected;

    /// <summary>
    /// The display name of the column.
    /// </summary>
    public string Name { get => _name; }
    private readonly string _name;

    /// <summary>
    /// The tooltip of the column.
    /// </summary>
    public string Tooltip { get => Name; }

    /// <summary>
    /// The label of the column.
    /// </summary>
    public string Label { get => _label; }
    private readonly string _label;

    /// <summary>
    /// The plotter-side column type is stored; the file-side Type is converted from it on every
    /// read.
    /// </summary>
    private readonly ColumnType _columnType;

    /// <summary>
    /// The type of the column.
    /// </summary>
    public FileColumnType Type { get => columnTypeConverter.ToOther(_columnType); }

    /// <summary>
    /// Index is the default sort position and can be reassigned; each change raises a notification.
    /// </summary>
    private int _index;
    /// <summary>
    /// The default sort index of the column.
    /// </summary>
    public int Index { get => _index; set { _index = value; RaisePropertyChanged(); } }

    #endregion //Properties
}
