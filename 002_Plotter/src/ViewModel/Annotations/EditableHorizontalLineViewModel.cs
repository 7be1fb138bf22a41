/*
 * Pairs a draggable horizontal line with an editable axis marker on the same Y axis and keeps
 * their Y1 values equal. Dragging either one copies its Y1 to the other on every drag step, and
 * the end of either drag raises YValueChangedEvent. When the marker's text box reports lost focus,
 * the typed value is copied to the line, and the event is raised only if the two differed.
 * GetAnnotations hands both objects out so a chart can show them.
 */
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Events;
using System;
using System.Windows;
using System.Windows.Media;

namespace Plotter.ViewModel.Annotations
{
    public class EditableHorizontalLineViewModel : IxdaVik.BaseClasses.PropertyChangedBase
    {
        private HorizontalLineAnnotationViewModel _lineAnnotation;
        private EditableAxisIndicatorViewModel _axisAnnotation;

        // Event that signals if the Y Values has changed
        public EventHandler<EventArgs> YValueChangedEvent;

        public EditableHorizontalLineViewModel(string yAxisId, double y1, Color color) : base()
        {
            _lineAnnotation = new HorizontalLineAnnotationViewModel { YAxisId = yAxisId, Y1 = y1, Stroke = color, IsEditable = true, ShowLabel = false, StrokeThickness = 2, Foreground = Brushes.Black };
            _axisAnnotation = new EditableAxisIndicatorViewModel { YAxisId = yAxisId, Y1 = y1, Background = new SolidColorBrush(color) };

            _lineAnnotation.DragDelta += OnDragDelta;
            _lineAnnotation.DragEnded += OnDragEnded;
            _axisAnnotation.DragDelta += OnDragDelta;
            _axisAnnotation.DragEnded += OnDragEnded;

            _axisAnnotation.TextBoxLostFocusEvent += OnTextBoxLostFocus;
        }

        public bool IsHidden
        {
            // Reports hidden only when both annotations are hidden; the setter always applies the
            // value to both.
            get { return this._axisAnnotation.IsHidden && this._lineAnnotation.IsHidden; }
            set 
            { 
                this._axisAnnotation.IsHidden = value; 
                this._lineAnnotation.IsHidden = value;
            }
        }

        public IComparable Y1
        {
            // Reads the marker's value; the setter writes both, so they stay equal when changed
            // through this property.
            get { return this._axisAnnotation.Y1; }
            set
            {
                this._axisAnnotation.Y1 = value;
                this._lineAnnotation.Y1 = value;
            }
        }

        private void OnDragDelta(object sender, AnnotationDragDeltaEventArgs e)
        {
            // Whichever annotation moved pushes its current Y1 to the other, so the two track
            // together during the drag rather than only at its end.
            if(sender is HorizontalLineAnnotationViewModel)
            {
                _axisAnnotation.Y1 = ((sender as HorizontalLineAnnotationViewModel).Y1);
            }

            if (sender is EditableAxisIndicatorViewModel)
            {
                _lineAnnotation.Y1 = ((sender as EditableAxisIndicatorViewModel).Y1);
            }
        }

        private void OnDragEnded(object sender, EventArgs e)
        {
            YValueChangedEvent?.Invoke(this, e);
        }

        private void OnTextBoxLostFocus(object sender, EventArgs e)
        {
            if(_lineAnnotation.Y1.CompareTo(_axisAnnotation.Y1) != 0)
            {
                _lineAnnotation.Y1 = _axisAnnotation.Y1;
                YValueChangedEvent?.Invoke(this, e);
            }
        }

        public (HorizontalLineAnnotationViewModel, EditableAxisIndicatorViewModel) GetAnnotations()
        {
            return (this._lineAnnotation, this._axisAnnotation);
        }
    }
}
