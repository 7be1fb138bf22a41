/*
 * Hosts a main button and a popup: clicking the button toggles the popup, and opening or closing
 * it flips and shifts a drop-down arrow through a translate and a rotate transform. Three
 * dependency properties tune the control. The main button style is copied onto _button, the
 * drop-down button style is written into the control's resource dictionary, and the alignment
 * chooses where the popup sits under the button. Once loaded, the window's move and resize events
 * nudge the popup so it follows the button.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IxdaVik.Extensions;

namespace IxdaVik.UserControls
{
    /// <summary>
    /// Control that provides a button whose main button is styled using the property <see cref="MainButtonStyleProperty"/><br/>
    /// when the button is pressed a popup is shown beneath it
    /// </summary>
    public partial class DropDownButton
    {
        #region Dependency Properties

        /// <summary>
        /// The default Style is created once at registration and shared by every DropDownButton;
        /// the callback runs only when the value changes, so _button keeps its XAML style until
        /// MainButtonStyle is set.
        /// </summary>
        public static readonly DependencyProperty MainButtonStyleProperty = DependencyProperty.Register(
            nameof(MainButtonStyle),
            typeof(Style),
            typeof(DropDownButton),
            new PropertyMetadata(
                new Style(typeof(Button)),
                MainButtonStylePropertyChanged)
            );

        static void MainButtonStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DropDownButton)._button.Style = e.NewValue as Style;
        }


        /// <summary>
        /// A resource key or Style object that defines the style of the main button.<br/>
        /// Defaults to a <see cref="Button"/> with a <see cref="PopupAlignment.Left"/> <see cref="DropDownAlignment"/>
        /// </summary>
        public Style MainButtonStyle
        {
            get => GetValue(MainButtonStyleProperty) as Style;
            set => SetValue(MainButtonStyleProperty, value);
        }

        public static readonly DependencyProperty DropDownButtonStyleProperty = DependencyProperty.Register(
            nameof(DropDownButtonStyle),
            typeof(Style),
            typeof(DropDownButton),
            new PropertyMetadata(
                new Style(typeof(Button)),
                DropDownButtonStyleChanged)
        );

        static void DropDownButtonStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DropDownButton).Resources["DropDownButtonStyle"] = e.NewValue;
        }


        public Style DropDownButtonStyle
        {
            get => GetValue(DropDownButtonStyleProperty) as Style;
            set => SetValue(DropDownButtonStyleProperty, value);
        }
        
        static void DropDownAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DropDownButton).UpdateDropDownAlignment();
        }

        void UpdateDropDownAlignment()
        {
            // Left uses the built-in Bottom placement, which puts the popup's left edge under the
            // button's left edge; the earlier custom callback is dropped.
            if (DropDownAlignment == PopupAlignment.Left)
            {
                _buttonPopup.Placement = PlacementMode.Bottom;
                _buttonPopup.CustomPopupPlacementCallback = null;
            }
            else if (DropDownAlignment == PopupAlignment.Right)
            {
                _buttonPopup.Placement = PlacementMode.Custom;
                _buttonPopup.CustomPopupPlacementCallback = (popupSize, targetSize, offset) => new[]
                {
                    new CustomPopupPlacement
                    {
                        // This lines up the popup's right edge with the button's: a 120-wide
                        // button with a 200-wide popup gives x = -80, at the button's height.
                        Point = new Point(targetSize.Width - popupSize.Width, targetSize.Height),
                    }
                };
            }
            else if (DropDownAlignment == PopupAlignment.Center)
            {
                _buttonPopup.Placement = PlacementMode.Custom;
                _buttonPopup.CustomPopupPlacementCallback = (popupSize, targetSize, offset) => new[]
                {
                    new CustomPopupPlacement
                    {
                        // This centers the popup: the same widths give x = (120 - 200) / 2 = -40.
                        Point = new Point((targetSize.Width - popupSize.Width) / 2, targetSize.Height),
                    }
                };
            }
            else
            {
                throw new System.NotImplementedException($"Unknown {nameof(PopupAlignment)} type {DropDownAlignment}");
            }
        }
        /// <summary>
        /// The alignment callback fires only on change, so while the default Left is in effect the
        /// popup keeps whatever placement the XAML sets.
        /// </summary>
        public static readonly DependencyProperty DropDownAlignmentProperty = DependencyProperty.Register(
            nameof(DropDownAlignment),
            typeof(PopupAlignment),
            typeof(DropDownButton),
            new PropertyMetadata(
                PopupAlignment.Left,
                DropDownAlignmentChanged)
        );

        /// <summary>
        /// Determines how the dropdown popup is aligned to the main button.<br/>
        /// Defaults to <see cref="PopupAlignment.Left"/>
        /// </summary>
        public PopupAlignment DropDownAlignment
        {
            // If the stored value is not a PopupAlignment, the as-cast yields null and
            // GetValueOrDefault returns the enum's zero value.
            get => (GetValue(DropDownAlignmentProperty) as PopupAlignment?).GetValueOrDefault();
            set => SetValue(DropDownAlignmentProperty, value);
        }
        
        #endregion

        public DropDownButton()
        {
            InitializeComponent();
            _buttonPopup.Opened += OnPopupIsOpenChanged;
            _buttonPopup.Closed += OnPopupIsOpenChanged;
        }

        private void OnUserControlLoaded(object sender, RoutedEventArgs e)
        {
            var window = _button.FindLogicalParent<Window>();
            // When a window is found, its events are subscribed through WeakEventManager, which
            // holds the handler weakly so the window does not keep this control alive; without a
            // window the popup is not repositioned on move or resize.
            if (window is not null)
            {
                // updates popped position whenever window moves or resizes
                WeakEventManager<Window, System.EventArgs>.AddHandler(window, nameof(window.LocationChanged), OnUpdatePopupPosition);
                WeakEventManager<Window, System.EventArgs>.AddHandler(window, nameof(window.SizeChanged), OnUpdatePopupPosition);
            }
            else
            {
                Trace.WriteLine($"Could not find logical parent of type {typeof(Window)} for {GetType()}");
            }
        }

        private void OnUpdatePopupPosition(object sender, System.EventArgs e)
        {
            double currentOffset = _buttonPopup.HorizontalOffset;
            _buttonPopup.HorizontalOffset = currentOffset + 0.001; // need to move a little for the popup to update
            // Restoring the saved offset right after the 0.001 nudge leaves the offset unchanged
            // while still forcing the popup to recompute its screen position against the button.
            _buttonPopup.HorizontalOffset = currentOffset;
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            _buttonPopup.IsOpen = !_buttonPopup.IsOpen;
        }

        const double ARROW_X_OFFSET_POPUP_OPEN = -11;
        const double ARROW_X_OFFSET_POPUP_CLOSED = 5;
        const double ARROW_Y_OFFSET_POPUP_OPEN = -5;
        const double ARROW_Y_OFFSET_POPUP_CLOSED = -2;
        const double ARROW_ANGLE_POPUP_OPEN = 180;
        const double ARROW_ANGLE_POPUP_CLOSED = 0;
        private void OnPopupIsOpenChanged(object sender, System.EventArgs e)
        {
            // Opened and Closed fire after IsOpen has changed, so these reads see the new state:
            // open shifts the arrow by (-11, -5) and turns it 180 degrees, and closed uses (5, -2)
            // and 0 degrees.
            _dropDownArrowTranslateTransform.X = _buttonPopup.IsOpen ? ARROW_X_OFFSET_POPUP_OPEN : ARROW_X_OFFSET_POPUP_CLOSED;
            _dropDownArrowTranslateTransform.Y = _buttonPopup.IsOpen ? ARROW_Y_OFFSET_POPUP_OPEN : ARROW_Y_OFFSET_POPUP_CLOSED;
            _dropDownArrowRotateTransform.Angle = _buttonPopup.IsOpen ? ARROW_ANGLE_POPUP_OPEN : ARROW_ANGLE_POPUP_CLOSED;
        }
    }
}
