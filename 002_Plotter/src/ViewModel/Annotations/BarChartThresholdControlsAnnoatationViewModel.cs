/*
 * Holds a three-way threshold choice (none, single, double) for the bar chart's overlay as three
 * mutually exclusive bool properties meant for binding. Setting any of them to true outside an
 * update goes through SetSelection. SetSelection rewrites all three backing fields, raises
 * PropertyChanged for each, then raises exactly one of ClearThreshold, ToggleThreshold1 or
 * ToggleThreshold2 for the chosen mode. Setting a property to false is ignored, so a choice is
 * only left by picking another.
 */
using System;
using SciChart.Charting.Visuals.Annotations;

namespace Plotter.ViewModel.Annotations
{
    /// <summary>
    /// ViewModel for the threshold selection annotation that appears in the bar chart.
    /// </summary>
    public class BarChartThresholdControlsAnnoatationViewModel : CollapsiblePlotAnnotationViewModel
    {
        #region Fields

        // Threshold modes: None, Single, Double
        private enum Threshold
        {
            /// <summary>
            /// Each value maps to one event in SetSelection's switch: None to ClearThreshold,
            /// Single to ToggleThreshold1, Double to ToggleThreshold2.
            /// </summary>
            None,
            Single,
            Double
        }

        private bool _threshold1IsLower;
        private bool _isSingleSelected;
        private bool _isDoubleSelected;
        /// <summary>
        /// Guard read by the three selection setters; it is true only during SetSelection's field
        /// writes, unless set from outside through IsUpdatingSelection.
        /// </summary>
        private bool _isUpdatingSelection = false;

        #endregion

        public event EventHandler? ClearThreshold;
        public event EventHandler? ToggleThreshold1;
        public event EventHandler? ToggleThreshold2;

        #region Constructors

        public BarChartThresholdControlsAnnoatationViewModel()
        {
            // "None" is selected by default
            _isNoneSelected = true;

            YAxisId = "barChartYAxis";
            CoordinateMode = AnnotationCoordinateMode.Relative;
            HorizontalAnchorPoint = HorizontalAnchorPoint.Right;
            VerticalAnchorPoint = VerticalAnchorPoint.Top;
            // In relative coordinates an X1 of 1 is the plot area's right edge, and the right
            // anchor keeps the overlay's right side on that edge.
            X1 = 1;
            Y1 = 1;

            // Runs while the object is still being built, so handlers attached afterwards never
            // receive this first ClearThreshold.
            SetSelection(Threshold.None);
        }

        private bool _isNoneSelected;

        #endregion

        #region Properties

        public bool Threshold1IsLower
        {
            get
            {
                return _threshold1IsLower;
            }
            set
            {
                _threshold1IsLower = value;
                // Notifies on every set, even when the value is unchanged.
                OnPropertyChanged(nameof(Threshold1IsLower));
            }
        }

        // Mutual exclusivity is handled inline
        public bool IsNoneSelected
        {
            get => _isNoneSelected;
            set
            {
                if (_isUpdatingSelection)
                {
                    // Just set the backing field, skip side effects
                    _isNoneSelected = value;
                    OnPropertyChanged(nameof(IsNoneSelected));
                }
                else if (value)
                {
                    // Choosing the mode that is already active still runs SetSelection, so its
                    // event fires again; setting IsSingleSelected to true twice raises
                    // ToggleThreshold1 twice.
                    SetSelection(Threshold.None);
                }
            }
        }

        public bool IsSingleSelected
        {
            get => _isSingleSelected;
            set
            {
                if (_isUpdatingSelection)
                {
                    _isSingleSelected = value;
                    OnPropertyChanged(nameof(IsSingleSelected));
                }
                else if (value)
                {
                    SetSelection(Threshold.Single);
                }
            }
        }

        public bool IsDoubleSelected
        {
            get => _isDoubleSelected;
            set
            {
                if (_isUpdatingSelection)
                {
                    _isDoubleSelected = value;
                    OnPropertyChanged(nameof(IsDoubleSelected));
                }
                else if (value)
                {
                    SetSelection(Threshold.Double);
                }
            }
        }

        // Use this to prevent recursive calls
        public bool IsUpdatingSelection
        {
            get => _isUpdatingSelection;
            // While this is true, the three selection setters only store the value and notify,
            // bypassing SetSelection and its events.
            set => _isUpdatingSelection = value;
        }

        #endregion

        #region Private Methods

        // When one mode is selected, force the others to false,
        // then fire the corresponding chart-command event
        private void SetSelection(Threshold mode)
        {
            // Update private fields directly to avoid setter loops.
            _isUpdatingSelection = true;
            // Example: mode Single gives None false, Single true and Double false, so exactly one
            // flag ends up true.
            _isNoneSelected = (mode == Threshold.None);
            _isSingleSelected = (mode == Threshold.Single);
            _isDoubleSelected = (mode == Threshold.Double);
            // Cleared before any notification goes out, so the guard covers only these three field
            // writes.
            _isUpdatingSelection = false;

            // Raise property changed events once for all affected properties.
            RaiseSelectionChanged();

            // Now execute the chart command logic...
            switch (mode)
            {
                case Threshold.None:
                    // With no subscriber, the null-conditional call does nothing.
                    ClearThreshold?.Invoke(this, EventArgs.Empty);
                    break;
                case Threshold.Single:
                    ToggleThreshold1?.Invoke(this, EventArgs.Empty);
                    break;
                case Threshold.Double:
                    ToggleThreshold2?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }

        // Helper to notify the PropertyChanged subscribers
        private void RaiseSelectionChanged()
        {
            // All three are raised even when only two changed, so bound controls reread the whole
            // set.
            OnPropertyChanged(nameof(IsNoneSelected));
            OnPropertyChanged(nameof(IsSingleSelected));
            OnPropertyChanged(nameof(IsDoubleSelected));
        }

        #endregion
    }
}
