/*
 * Tag editing control with a list of applied tags, a label and a search box that has a popup.
 * Three dependency properties push their values into named XAML parts from change callbacks: the
 * tag list into an ItemsControl, the text into a TextBlock and the style into a resource entry.
 * The popup's open state is held on a TagManagerViewModel data context and recomputed whenever
 * focus or mouse capture changes in the search box. After loading, the control listens weakly to
 * its window's moves and resizes and nudges the popup so it follows the window.
 */
using IxdaVik.Extensions;
using Plot_and_Store.ViewModel.Tags;
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Plot_and_Store.View.UserControls.Tags;
/// <summary>
/// Interaction logic for TagManagerView.xaml
/// </summary>
public partial class TagManagerView : UserControl
{
    //--------------------------Dependency Properties--------------------------

    /// <summary>
    /// Dependency property for the list of Applied Tags.
    /// </summary>
    public static readonly DependencyProperty AppliedTagSourceDependencyProperty = DependencyProperty.Register("AppliedTagSource",
        typeof(IEnumerable),
        typeof(TagManagerView),
        new PropertyMetadata(Enumerable.Empty<object>(), OnAppliedTagSourceChanged));

    /// <summary>
    /// Runs only on a change, so the default empty sequence never reaches the items control; it
    /// keeps its XAML value until the first assignment.
    /// </summary>
    private static void OnAppliedTagSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var view = d as TagManagerView;
        view._appliedTagsItemsControl.ItemsSource = view.AppliedTagSource;
    }

    /// <summary>
    /// Local property for Applied Tag source.
    /// </summary>
    public IEnumerable AppliedTagSource
    {
        get => GetValue(AppliedTagSourceDependencyProperty) as IEnumerable;
        set => SetValue(AppliedTagSourceDependencyProperty, value);
    }


    /// <summary>
    /// Dependency property for the text inside the Label TextBlock.
    /// </summary>
    public static readonly DependencyProperty LabelTextDependencyProperty = DependencyProperty.Register("LabelText",
        typeof(string),
        typeof(TagManagerView),
        new PropertyMetadata(DEFAULT_LABEL_TEXT, OnLabelTextChanged));
    private static void OnLabelTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var view = d as TagManagerView;
        view.UpdateLabelTextBlockText();
    }

    /// <summary>
    /// Local property for <see cref="LabelTextDependencyProperty"/>.
    /// </summary>
    public string LabelText
    {
        get => GetValue(LabelTextDependencyProperty) as string;
        set => SetValue(LabelTextDependencyProperty, value);
    }

    /// <summary>
    /// Dependency Property for the style of the label TextBlock.
    /// </summary>
    public static readonly DependencyProperty LabelStyleDependencyProperty = DependencyProperty.Register("LabelStyle",
        typeof(Style),
        typeof(TagManagerView),
        new PropertyMetadata(new Style(typeof(TextBlock)), OnLabelStyleChanged));
    private static void OnLabelStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var view = d as TagManagerView;
        // Stored under a fixed resource key, so the style reaches the label through that key
        // rather than by direct assignment.
        view.Resources["LabelTextBlockStyle"] = view.LabelStyle;
    }

    /// <summary>
    /// Local property for <see cref="LabelStyleDependencyProperty"/>.
    /// </summary>
    public Style LabelStyle
    {
        get => GetValue(LabelStyleDependencyProperty) as Style;
        set => SetValue(LabelStyleDependencyProperty, value);
    }
    //--------------------------------Properties---------------------------------
    private static string DEFAULT_LABEL_TEXT => Properties.Resources.Tags;

    //--------------------------------Methods--------------------------------

    public TagManagerView()
    {
        // Subscribing here is fine because Loaded fires later, after InitializeComponent has
        // created the named parts.
        Loaded += OnUserControlLoaded;
        InitializeComponent();
        // Needed because OnLabelTextChanged fires only on a change, so the default text from the
        // resources would otherwise never reach the TextBlock.
        UpdateLabelTextBlockText();
    }

    private void UpdateLabelTextBlockText()
    {
        _labelTextBlock.Text = LabelText;
    }

    private void OnUserControlLoaded(object sender, RoutedEventArgs e)
    {
        // Looked up on load because the control has no window ancestor until it is placed in one.
        var window = _searchBox.FindLogicalParent<Window>();
        if (window is not null)
        {
            // Weak handlers keep the window from holding this control alive, so no unsubscribe
            // step is needed.
            WeakEventManager<Window, EventArgs>.AddHandler(window, nameof(window.LocationChanged), OnUpdatePopupPosition);

            WeakEventManager<Window, EventArgs>.AddHandler(window, nameof(window.SizeChanged), OnUpdatePopupPosition);
        }
        else
        {
            Trace.WriteLine($"Could not find logical parent of type {typeof(Window)} for {GetType()}");
        }
    }

    /// <summary>
    /// A popup does not move with its window; shifting HorizontalOffset by 0.001 and back forces
    /// its placement to be recomputed and leaves the offset unchanged.
    /// </summary>
    private void OnUpdatePopupPosition(object sender, EventArgs e)
    {
        var horizontalOffset = _searchPopup.HorizontalOffset;
        _searchPopup.HorizontalOffset = horizontalOffset + 1e-3;
        _searchPopup.HorizontalOffset = horizontalOffset;
    }

    private void OnSearchBoxKeyboardFocusChanged(object sender, KeyboardFocusChangedEventArgs e)
    {
        UpdatePopupIsOpen();
    }

    private void OnSearchBoxMouseCaptureChanged(object sender, MouseEventArgs e)
    {
        UpdatePopupIsOpen();
    }

    /// <summary>
    /// The popup stays open while focus or capture is anywhere in the box or the popup, so moving
    /// from the box into the popup keeps it open.
    /// </summary>
    private void UpdatePopupIsOpen()
    {
        bool hasFocus = _searchBox.IsKeyboardFocusWithin || _searchPopup.IsKeyboardFocusWithin;
        bool hasMouseCapture = _searchBox.IsMouseCaptureWithin || _searchPopup.IsMouseCaptureWithin;

        // With any other DataContext, the call changes nothing.
        if (this.DataContext is TagManagerViewModel viewModel)
        {
            viewModel.IsPopupOpen = hasFocus || hasMouseCapture;
        }
    }

    private void OnDropDownButtonClick(object sender, RoutedEventArgs e)
    {
        // Focus inside the search box is one of the conditions that UpdatePopupIsOpen uses to open
        // the popup.
        _searchBox.Focus();
    }
}
