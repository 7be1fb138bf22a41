/*
 * Keeps a SciChart horizontal line annotation in sync with bindable properties, and sets up a
 * vertical line annotation with a fixed style. HorizontalLineViewModel builds its annotation in
 * GetAnnotation. After that, setting YValue or IsHidden pushes the value into the annotation, and
 * dragging the line writes its new Y1 back into YValue.
 */
using IxdaVik.BaseClasses;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Events;
using System.Windows.Media;

namespace Evrelix.Plotter.ViewModel.Annotations
{
    public class HorizontalLineViewModel : PropertyChangedBase
    {
        public HorizontalLineViewModel()
        {

        }

        #region Backing Fields

        private double _yValue;
        private bool _isHidden;
        /// <summary>
        /// Null until GetAnnotation runs, so earlier YValue and IsHidden changes are only stored
        /// and are applied when the annotation is built.
        /// </summary>
        private HorizontalLineAnnotationViewModel _horizontalLineAnnotation;

        #endregion

        #region Public Properties

        public double YValue
        {
            get { return _yValue; }
            set 
            {
                SetProperty(ref _yValue, value); 
                if (_horizontalLineAnnotation != null) { _horizontalLineAnnotation.Y1 = _yValue; }
            }
        }

        public bool IsHidden
        {
            get { return _isHidden; }
            set 
            { 
                SetProperty(ref _isHidden, value);
                if (_horizontalLineAnnotation != null) { _horizontalLineAnnotation.IsHidden = value; }
            }
        }

        #endregion

        #region Annotation Event Handlers

        /// <summary>
        /// Copies the dragged position into YValue so that bindings see it; the setter then writes
        /// the same value back to Y1.
        /// </summary>
        private void HorizontalLineDrag(object sender, AnnotationDragDeltaEventArgs e)
        {
            YValue = (double)_horizontalLineAnnotation.Y1;
        }

        #endregion

        #region Get Annotation

        /// <summary>
        /// Each call builds a new annotation and replaces the tracked one. yValue becomes the
        /// starting position, and the current IsHidden is copied onto the annotation.
        /// </summary>
        public HorizontalLineAnnotationViewModel GetAnnotation(string yAxisId, double yValue = 0)
        {
            YValue = yValue;
            _horizontalLineAnnotation = new HorizontalLineAnnotationViewModel
            {
                Y1 = YValue,
                X1 = 0,
                IsEditable = true,
                ShowLabel = true,
                IsHidden = IsHidden,
                LabelTextFormatting = "0.000",
                StyleKey = "HorizontalLineStyle",
                Foreground = Brushes.Black,
                Stroke = Color.FromArgb(255, 255, 165, 000),
                StrokeThickness = 1,
                YAxisId = yAxisId
            };
            _horizontalLineAnnotation.DragDelta += HorizontalLineDrag;
            return _horizontalLineAnnotation;
        }

        #endregion
    }

    /// <summary>
    /// Configured only in the constructor: X1 places the line on the X axis and LabelValue sets its
    /// label text.
    /// </summary>
    public class VerticalLineViewModel : VerticalLineAnnotationViewModel
    {
        public VerticalLineViewModel(string yAxisId, string label, double xValue = 0)
        {
            X1 = xValue;
            Y1 = 0;
            IsEditable = true;
            ShowLabel = true;
            LabelValue = label;
            Foreground = Brushes.Black;
            Stroke = Color.FromArgb(255, 255, 165, 000);
            StrokeThickness = 1;
            YAxisId = yAxisId;
        }
    }
}
