/*
 * Wraps plotter event markers, marker pairs and marker groups as nodes of one tree for binding,
 * and each of the three constructors fixes the NodeType that later picks the behavior. Pair and
 * group nodes derive their timestamp, color, hidden and locked state from their Children. They
 * watch that collection, subscribing to each added child's PropertyChanged and to its marker or
 * pair model, and re-raise the matching aggregate property. A group node also mirrors its
 * children's ids into the group model's MarkerIds list. Marker nodes instead listen to their own
 * marker, so a change to Editable surfaces as IsLocked.
 */
using IxdaVik.BaseClasses;
using Evrelix.Plotter.Model;
using Plotter.Interface;
using Plotter.Model;
using Plotter.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using System;
using System.Windows.Media;
using System.Windows;
using System.ComponentModel;

namespace Plotter.ViewModel.Markers
{
    public class EventMarkerTreeNode : PropertyChangedBase
    {
        private double? _markerValue;
        private string _channelUnit;
        /// <summary>
        /// Defaults to true, and only the marker constructor changes it, so pair and group nodes
        /// stay deletable.
        /// </summary>
        private bool _canDelete = true;

        /// <summary>
        /// Builds a marker leaf: a marker under a pair node cannot be deleted on its own, while one
        /// with no parent or under a group can. Its Children get no change handler, so items added
        /// there feed no aggregates, and the marker subscription keeps IsLocked current when
        /// Editable changes elsewhere.
        /// </summary>
        public EventMarkerTreeNode(PlotterEventMarker plotterEventMarker, double? markerValue, string channelUnit, EventMarkerTreeNode parentNode = null)
        {
            NodeType = NodeType.Marker;
            PlotterMarker = plotterEventMarker;
            ParentNode = parentNode;
            MarkerValue = markerValue;
            ChannelUnit = channelUnit;
            CanDelete = parentNode == null || parentNode.NodeType != NodeType.Pair;
            Children = new ObservableCollection<EventMarkerTreeNode>();
            PlotterMarker.PropertyChanged += PlotterMarkerPropertyChanged;
        }

        /// <summary>
        /// Assigning IsExpanded here writes the model's own value back through the setter. The
        /// CollectionChanged handler is hooked before any child exists, so every child added later
        /// gets subscribed.
        /// </summary>
        public EventMarkerTreeNode(IPlotterEventMarkerPair plotterEventMarkerPair)
        {
            NodeType = NodeType.Pair;
            PlotterMarkerPair = plotterEventMarkerPair;
            IsExpanded = plotterEventMarkerPair.IsExpanded;
            Children = new ObservableCollection<EventMarkerTreeNode>();
            Children.CollectionChanged += ChildrenCollectionChanged;
        }

        public EventMarkerTreeNode(IPlotterEventMarkerGroup plotterEventMarkerGroup)
        {
            NodeType = NodeType.Group;
            PlotterMarkerGroup = plotterEventMarkerGroup;
            IsExpanded = plotterEventMarkerGroup.IsExpanded;
            Children = new ObservableCollection<EventMarkerTreeNode>();
            Children.CollectionChanged += ChildrenCollectionChanged;
        }

        public NodeType NodeType { get; set; }
        public EventMarkerTreeNode ParentNode { get; set; }
        public ObservableCollection<EventMarkerTreeNode> Children { get; }
        public bool HasChildren => Children.Any();
        public bool HasParent => ParentNode != null;

        #region Markers
        public bool CanDelete 
        {
            get => _canDelete;
            set => SetProperty(ref _canDelete, value);
        }
        public PlotterEventMarker PlotterMarker { get; set; }
        public IPlotterEventMarkerPair PlotterMarkerPair { get; set; }
        public IPlotterEventMarkerGroup PlotterMarkerGroup { get; set; }
        /// <summary>
        /// Raises a change on every assignment, even an unchanged value, unlike CanDelete, which
        /// goes through SetProperty.
        /// </summary>
        public double? MarkerValue
        {
            get => _markerValue;
            set 
            { 
                _markerValue = value;
                RaisePropertyChanged();
            }
        }
        public string ChannelUnit
        {
            get => _channelUnit;
            set
            {
                _channelUnit = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Stored on the pair or group model, not in the node. Marker nodes always read as expanded
        /// and ignore writes, though the setter still raises a change.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return NodeType switch
                {
                    NodeType.Pair => PlotterMarkerPair.IsExpanded,
                    NodeType.Group => PlotterMarkerGroup.IsExpanded,
                    _ => true,
                };
            }

            set
            {
                switch (NodeType)
                {
                    case NodeType.Pair:
                        PlotterMarkerPair.IsExpanded = value;
                        break;
                    case NodeType.Group:
                        PlotterMarkerGroup.IsExpanded = value;
                        break;
                    default:
                        break;
                }
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// A marker is locked when its model is not Editable. A pair or group is locked only when
        /// every child is, so an empty one reads as locked because All is true over no items.
        /// Setting it cascades down to every descendant marker.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return NodeType switch
                {
                    NodeType.Marker => !PlotterMarker.Editable,
                    NodeType.Pair or NodeType.Group => Children.All(child => child.IsLocked),
                    _ => false,
                };
            }

            set 
            { 
                switch (NodeType)
                {
                    case NodeType.Marker:
                        PlotterMarker.Editable = !value;
                        break;
                    case NodeType.Pair or NodeType.Group:
                        foreach(var child in Children)
                        {
                            child.IsLocked = value;
                        }
                        break;
                    default:
                        break;
                }
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Returns the id of the wrapped model, which is what a group's MarkerIds list stores;
        /// Guid.Empty only for any other NodeType value.
        /// </summary>
        public Guid NodeId
        {
            get
            {
                return NodeType switch
                {
                    NodeType.Marker => PlotterMarker.EventId,
                    NodeType.Pair => PlotterMarkerPair.EventMarkerPairGuid,
                    NodeType.Group => PlotterMarkerGroup.GroupGuid,
                    _ => Guid.Empty,
                };
            }
        }
        public string Name
        {
            get
            {
                return NodeType switch
                {
                    NodeType.Marker => PlotterMarker.Label,
                    NodeType.Pair => PlotterMarkerPair.Name,
                    NodeType.Group => PlotterMarkerGroup.Name,
                    _ => string.Empty,
                };
            }
        }
        /// <summary>
        /// A pair takes its first child's timestamp, and a group takes the smallest across
        /// children. Min skips nulls and yields null for an empty group, so children at 3.0, null
        /// and 1.5 make the group report 1.5.
        /// </summary>
        public double? TimeStamp
        {
            get
            {
                return NodeType switch
                {
                    NodeType.Marker => PlotterMarker.TimeStamp,
                    NodeType.Pair => Children.FirstOrDefault()?.TimeStamp,
                    NodeType.Group => Children.Min(child => child.TimeStamp),
                    _ => null,
                };
            }
        }
        /// <summary>
        /// Colors are strings. An empty pair falls back to transparent. An empty group falls back
        /// to the EventMarkerYellow brush, or to the literal default when that resource is missing
        /// or not a SolidColorBrush, and the lookup runs on every read.
        /// </summary>
        public string Color
        {
            get
            {
                var theme = Application.Current.TryFindResource("EventMarkerYellow");
                var defaultColor = (theme as SolidColorBrush)?.ToString() ?? "#FFFFE189";
                return NodeType switch
                {
                    NodeType.Marker => PlotterMarker.Color,
                    NodeType.Pair => Children.FirstOrDefault()?.Color ?? Colors.Transparent.ToString(),
                    NodeType.Group => Children.FirstOrDefault()?.Color ?? defaultColor,
                    _ => Colors.Transparent.ToString()
                };
            }
            // Only marker nodes accept a color, and only a differing value is written and
            // announced; parents learn of it through their subscription to the marker model.
            set
            {
                if (NodeType == NodeType.Marker && PlotterMarker.Color != value)
                {
                    PlotterMarker.Color = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// A pair or group is hidden only when it has children and all of them are hidden, so an
        /// empty one reads as visible.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return NodeType switch
                {
                    NodeType.Marker => PlotterMarker.IsHidden,
                    NodeType.Pair or NodeType.Group => Children.Any() && Children.All(child => child.IsHidden),
                    _ => false,
                };
            }
        }
        #endregion
        /// <summary>
        /// Receives events from both child nodes and child models but re-raises only the four
        /// aggregate names. A marker's Editable change arrives here as the child node's IsLocked
        /// event.
        /// </summary>
        private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "TimeStamp":
                    RaisePropertyChanged(nameof(TimeStamp));
                    break;
                case "Color":
                    RaisePropertyChanged(nameof(Color));
                    break;
                case "IsHidden":
                    RaisePropertyChanged(nameof(IsHidden));
                    break;
                case "IsLocked":
                    RaisePropertyChanged(nameof(IsLocked));
                    break;
            }
        }
        /// <summary>
        /// Subscriptions are added for new items and removed for old ones, so a replace updates
        /// both sides, and removed children stop raising changes on this node.
        /// </summary>
        private void ChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (EventMarkerTreeNode child in e.NewItems)
                {
                    if (NodeType == NodeType.Group)
                    {
                        // The Contains check stops an id from being listed twice when the group
                        // model already holds it.
                        if (!PlotterMarkerGroup.MarkerIds.Contains(child.NodeId))
                        {
                            PlotterMarkerGroup.MarkerIds.Add(child.NodeId);
                        }
                    }
                    // Group-type children are reached only through the node-level subscription
                    // below, since only marker and pair models are hooked here.
                    switch (child.NodeType)
                    {
                        case NodeType.Marker:
                            child.PlotterMarker.PropertyChanged += OnChildPropertyChanged;
                            break;
                        case NodeType.Pair:
                            child.PlotterMarkerPair.PropertyChanged += OnChildPropertyChanged;
                            break;
                    }
                    child.PropertyChanged += OnChildPropertyChanged;
                }
            }
            if (e.OldItems != null)
            {
                foreach (EventMarkerTreeNode child in e.OldItems)
                {
                    if(NodeType == NodeType.Group)
                    {
                        PlotterMarkerGroup.MarkerIds.Remove(child.NodeId);
                    }
                    switch (child.NodeType)
                    {
                        case NodeType.Marker:
                            child.PlotterMarker.PropertyChanged -= OnChildPropertyChanged;
                            break;
                        case NodeType.Pair:
                            child.PlotterMarkerPair.PropertyChanged -= OnChildPropertyChanged;
                            break;
                    }
                    child.PropertyChanged -= OnChildPropertyChanged;
                }
            }
            // Any membership change can shift every aggregate, so all four are raised whatever
            // changed.
            RaisePropertyChanged(nameof(TimeStamp));
            RaisePropertyChanged(nameof(Color));
            RaisePropertyChanged(nameof(IsHidden));
            RaisePropertyChanged(nameof(IsLocked));
        }
        /// <summary>
        /// Maps the model's Editable change to this node's IsLocked; other model changes are
        /// handled by the parent's subscription instead.
        /// </summary>
        private void PlotterMarkerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "Editable":
                    RaisePropertyChanged(nameof(IsLocked));
                    break;
            }
        }
    }
}
