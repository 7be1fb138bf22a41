/*
 * Top-level view model that holds the control utility view models and tracks which one has focus,
 * starting with the first. FocusedControlUtility changes go through the base SetProperty.
 */
using IxdaVik.BaseClasses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TrignoControlUtility_API.ViewModel
{
    internal class TrignoControlUtilityViewModel : PropertyChangedBase
    {
        private IControlUtilityViewModel _focusedControlUtility;

        public TrignoControlUtilityViewModel(IEnumerable<IControlUtilityViewModel> controlUtilities)
        {
            ControlUtilities = controlUtilities;

            // Null when the sequence is empty. The sequence is enumerated here and again by
            // AreTabsVisible, so a lazy sequence is evaluated each time.
            FocusedControlUtility = ControlUtilities.FirstOrDefault();
        }

        /// <summary>
        /// A single utility already gives true, so only an empty sequence gives false. The value is
        /// computed on every read and no change notification is raised for it.
        /// </summary>
        public bool AreTabsVisible => ControlUtilities.Count() >= 1;

        public IControlUtilityViewModel FocusedControlUtility
        {
            get => _focusedControlUtility;
            set => SetProperty(ref _focusedControlUtility, value);
        }

        public IEnumerable<IControlUtilityViewModel> ControlUtilities { get; }

    }
}
