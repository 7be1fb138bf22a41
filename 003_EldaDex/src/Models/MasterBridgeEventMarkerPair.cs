using EldaDex.Models.Interfaces;
using IxdaVik.BaseClasses;
using FileReader.Interface;

namespace EldaDex.Models;

/// <summary>
/// Model wrapper for an event marker pair for the master bridge.
/// </summary>
public class MasterBridgeEventMarkerPair : PropertyChangedBase, IMasterBridgeEventMarkerPair
{
    #region Constructors

    /// <summary>
    /// Instantiate an instance of a <see cref="MasterBridgeEventMarkerPair"/>.
    /// </summary>
    /// <param name="fileEventMarkerPair">The source event marker pair.</param>
    public MasterBridgeEventMarkerPair(IFileEventMarkerPair fileEventMarkerPair)
        : this(
              fileEventMarkerPair.StartMarkerGuid,
              fileEventMarkerPair.EndMarkerGuid,
              fileEventMarkerPair.EventMarkerPairGuid,
              fileEventMarkerPair.Name,
              fileEventMarkerPair.Description,
              fileEventMarkerPair.IsExpanded)
    {
    }

    /// <summary>
    /// Instantiate an instance of a <see cref="MasterBridgeEventMarkerPair"/>.
    /// </summary>
    /// <param name="startMarkerGuid">The start marker guid</param>
    /// <param name="endMarkerGuid">The end marker guid</param>
    /// <param name="eventMarkerPairGuid">The guid of the event marker pair.</param>
    /// <param name="name">The name of the pair.</param>
    /// <param name="description">The description of the pair.</param>
    /// <param name="isExpanded">Whether this pair is expanded in the mode panel.</param>
    public MasterBridgeEventMarkerPair(Guid? startMarkerGuid,
        Guid? endMarkerGuid,
        Guid? eventMarkerPairGuid = null,
        string? name = null,
        string? description = null,
        bool isExpanded = true)
    {
        // The constructor assigns through the setters, so property-changed notifications fire here
        // too; no handler can be attached yet, so this has no visible effect.
        StartMarkerGuid = startMarkerGuid;
        EndMarkerGuid = endMarkerGuid;
        // A missing pair guid is replaced by a fresh one, so every instance has an identity even
        // when built from bare marker guids; the guid cannot change afterwards.
        EventMarkerPairGuid = eventMarkerPairGuid ?? Guid.NewGuid();
        Name = name;
        Description = description;
        IsExpanded = isExpanded;
    }

    #endregion //Constructors

    #region Properties

    /// <summary>
    /// The guid of the event marker pair.
    /// </summary>
    public Guid EventMarkerPairGuid { get; }

    /// <summary>
    /// The name of the pair.
    /// </summary>
    public string? Name { get => _name; set => SetProperty(ref _name, value); }
    private string? _name;

    /// <summary>
    /// The description of the pair.
    /// </summary>
    public string? Description { get => _description; set => SetProperty(ref _description, value); }
    private string? _description;

    /// <summary>
    /// Whether the pair is expanded in the mode panel.
    /// </summary>
    public bool IsExpanded { get => _isExpanded; set => SetProperty(ref _isExpanded, value); }
    /// <summary>
    /// Defaults to expanded, matching the constructor's default for isExpanded.
    /// </summary>
    private bool _isExpanded = true;

    /// <summary>
    /// The guid of the start marker.
    /// </summary>
    public Guid? StartMarkerGuid { get => _startMarkerGuid; set => SetProperty(ref _startMarkerGuid, value); }
    /// <summary>
    /// Start and end marker guids may be null, meaning the pair is not yet bound to that marker.
    /// </summary>
    private Guid? _startMarkerGuid;

    /// <summary>
    /// The guid of the end marker.
    /// </summary>
    public Guid? EndMarkerGuid { get => _endMarkerGuid; set => SetProperty(ref _endMarkerGuid, value); }
    private Guid? _endMarkerGuid;

    #endregion //Properties
}
