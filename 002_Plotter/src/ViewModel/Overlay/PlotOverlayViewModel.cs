/*
 * Plot overlay with a bindable Background brush, plus helpers that switch it to transparent or to
 * a converted brush.
 */
using IxdaVik.MVVM.Overlay;
using System.Windows.Media;

namespace Plotter.ViewModel.Overlay
{
	public class PlotOverlayViewModel : OverlayViewModel
	{
		private Brush _background;
		public Brush Background
		{
			get => _background;
			set
			{
				SetProperty(ref _background, value);
			}
		}

		public void SetNoBackground()
		{
			// Brushes.Transparent is a shared, frozen WPF brush.
			Background = Brushes.Transparent;
		}

		public void SetBigNumberBackground()
		{
			Background = (SolidColorBrush)new BrushConverter().ConvertFrom("");
		}
	}
}
