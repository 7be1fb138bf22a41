/*
 * Exposes a settable WPF Grid used as the container for a plot.
 */
using BrariRel.Model.DataTransferObjects;
using System.Windows.Controls;

namespace BrariRel.ViewModel.Streaming.Behaviors
{
    interface IPlottedStream
    {
        public Grid PlotContainer { get; set; }
    }
}
