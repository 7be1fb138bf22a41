/*
 * Code-behind that toggles the comments box between a compact size and an enlarged overlay each
 * time ExpandComments fires.
 */
using System.Windows.Controls;
using System.Windows;

namespace Plot_and_Store.View.UserControls.TrialMetaData;

public partial class EditTrialView : UserControl
{
    private bool isCommentsExpanded;

    public EditTrialView()
    {
        InitializeComponent();
    }
    
    private void ExpandComments(object sender, RoutedEventArgs e)
    {
        if (isCommentsExpanded)
        {
            commentsTextBox.Height = 150;
            commentsTextBox.Width = 350;
            commentsContainer.Margin = new Thickness(0,10,0,0);
        }
        else
        {
            commentsTextBox.Height = 700;
            commentsTextBox.Width = 800;
            // Negative margins let the 800x700 box extend past its container by 300 on the left
            // and right and 400 on the top and bottom, covering neighbouring content.
            commentsContainer.Margin = new Thickness(-300, -400, -300, -400);
        }

        isCommentsExpanded = !isCommentsExpanded;
    }
}
