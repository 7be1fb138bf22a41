/*
 * Holds a list of doubles, created empty by the constructor.
 */
using System.Collections.Generic;

namespace Plotter.ViewModel
{
	public class TestTransformData
	{
		public List<double> Data;

		public TestTransformData()
		{
			Data = new List<double>();
		}
	}
}
