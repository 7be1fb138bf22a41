/*
 * Code-behind for a report cell view; everything beyond loading its XAML comes from markup and
 * DataContext.
 */
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Analytics.Reports;

/// <summary>
/// Interaction logic for ReportContentView.xaml
/// </summary>
public partial class ReportContentView : UserControl
{
    public ReportContentView()
    {
        InitializeComponent();
    }
}
