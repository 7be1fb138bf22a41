/*
 * Base for popup view models that place markers into a new or an existing marker group. It builds
 * a searchable view over the group nodes in the marker manager's tree and records the chosen
 * group. It also sets IsTopLevel from that choice, closes open popups, and then hands off to the
 * subclass hooks.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using DevExpress.Xpf.Bars;
using Plotter.ViewModel.Controls;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace Plotter.ViewModel.Markers
{
    public abstract class GroupSelectionBaseViewModel : PropertyChangedBase
    {
        #region Class Members
        protected ICollectionView _groupsView;
        private readonly DelegateCommand _newGroupCommand;
        private readonly DelegateCommand _existingGroupCommand;

        private EventMarkerTreeNode _selectedGroup;
        protected bool _isTopLevel;

        protected readonly PlotMarkerManager _plotMarkerManager;
        #endregion
        #region Constructors
        public GroupSelectionBaseViewModel(PlotMarkerManager plotMarkerManager)
        {
            SearchBarViewModel = new SearchBarViewModel();
            SearchBarViewModel.SearchChanged += OnSearchChanged;
            _plotMarkerManager = plotMarkerManager;
            // The view wraps a list copied at construction, so groups later added to or removed
            // from the manager do not show here.
            _groupsView = CollectionViewSource.GetDefaultView(_plotMarkerManager.EventMarkerTreeNodes.Where(node => node.NodeType == NodeType.Group).ToList());
            _newGroupCommand = new DelegateCommand(OnNewGroupCommand);
            _existingGroupCommand = new DelegateCommand(OnExistingGroupCommand);
        }
        #endregion
        #region Properties
        public string TopLevelButtonText { get; protected set; }
        public ICommand NewGroupCommand => _newGroupCommand;
        public ICommand ExistingGroupCommand => _existingGroupCommand;
        public ICollectionView GroupsView => _groupsView;
        public bool IsTopLevel
        {
            get => _isTopLevel;
            set => SetProperty(ref _isTopLevel, value);
        }
        public EventMarkerTreeNode SelectedGroup
        {
            get => _selectedGroup;
            set => SetProperty(ref _selectedGroup, value);
        }
        public SearchBarViewModel SearchBarViewModel { get; private set; }
        #endregion
        #region Abstract Methods
        protected abstract void OnNewGroup();
        protected abstract void OnExistingGroup(); 
        #endregion
        #region Helper Methods
        /// <summary>
        /// Reassigning Filter makes the view re-evaluate every group. Matching is a
        /// case-insensitive substring test, so empty search text shows all groups, and "pre"
        /// matches a group named "Pressure".
        /// </summary>
        private void OnSearchChanged(object sender, System.EventArgs args)
        {
            GroupsView.Filter = group =>
            {
                if((group as EventMarkerTreeNode).Name.ToLower().Contains(SearchBarViewModel.SearchText.ToLower()))
                {
                    return true;
                }
                return false;
            };
        }
        /// <summary>
        /// IsTopLevel is cleared before the subclass hook runs, so OnNewGroup sees it as false.
        /// </summary>
        private void OnNewGroupCommand(object obj)
        {
            IsTopLevel = false;
            PopupMenuManager.CloseAllPopups();
            OnNewGroup();
        }
        /// <summary>
        /// A parameter that is not a tree node gives a null SelectedGroup and sets IsTopLevel to
        /// true. Both are set before OnExistingGroup so the subclass can read them.
        /// </summary>
        private void OnExistingGroupCommand(object obj)
        {
            PopupMenuManager.CloseAllPopups();

            EventMarkerTreeNode group = obj as EventMarkerTreeNode;
            SelectedGroup = group;
            IsTopLevel = SelectedGroup == null;
            OnExistingGroup(); 
        }
        #endregion
    }
}
