/*
 * Defines what a report template generator exposes, plus a shared palette helper that picks one of
 * two eight-color sets from the application's theme resource.
 */
using Plot_and_Store.ViewModel.Analytics.Reports;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace Plot_and_Store.ViewModel.Analytics.TemplateGenerators
{
    public interface ITemplateGenerator : System.ComponentModel.INotifyPropertyChanged
    {
        bool CanRefresh { get; }
        int MaxRepCount { get; }
        double TrialLength { get; }
        Task<IReportLayout> GenerateReportAsync();
        IEnumerable<InputChannelModel> GetInputChannels();
        /// <summary>
        /// Both arrays are built on every call, so each caller gets its own copy and can change it
        /// without affecting others. Index i of one set matches index i of the other by the hue
        /// named in the comments.
        /// </summary>
        public static Color[] GetColors()
        {
            Color[] BASE_COLORS = new Color[]
            {
                Color.FromRgb(255, 204, 0), // yellow
                Color.FromRgb(85, 173, 246), // blue
                Color.FromRgb(255, 180, 128), // orange
                Color.FromRgb(16, 214, 164), // green
                Color.FromRgb(157, 148, 255), // purple
                Color.FromRgb(9, 209, 209), // teal
                Color.FromRgb(255, 105, 97), // red
                Color.FromRgb(199, 128, 232), // pink
            };

            Color[] SECOND_COLORS = new Color[]
            {
                Color.FromRgb(161, 107, 11), // yellow
                Color.FromRgb(9, 78, 136), // blue
                Color.FromRgb(198, 81, 31), // orange 
                Color.FromRgb(34, 119, 91), // green
                Color.FromRgb(73, 67, 140), // purple
                Color.FromRgb(30, 114, 117), // teal
                Color.FromRgb(131, 32, 26), // red
                Color.FromRgb(134, 53, 128), // pink
            };

            // Only the exact string "LightMode" selects the second set; any other string value
            // falls back to the first. A non-string resource makes the cast throw.
            return (string)Application.Current.Resources["Theme"] == "LightMode" ? SECOND_COLORS : BASE_COLORS;
        }
    }
}
