using EldaDex.FileManagement.WritingContexts;
using System.Threading.Tasks;

namespace EldaDex.API.StaticContext.Plotted
{
	/// <summary>
	/// Configuration for plotted static contexts
	/// </summary>
	public class PlottedStaticContextConfiguration : IStaticContextConfiguration
	{
		private readonly StaticReviewTrialStorage _trialStorage;

		/// <remarks>
		/// Since file writers can only be configured at trial setup time, this cannot be a
		/// function of trial's storage type. This PlottedStaticContext class in principle 
		/// could be instantiated multiple times and handled any type of storage, however its
		/// contract says that it must handle this type of storage, passed into this constructor.
		/// </remarks>
		public PlottedStaticContextConfiguration(StaticReviewTrialStorage storage)
		{
			_trialStorage = storage;
		}

		/// <summary>
		/// Every context built here shares one storage instance. Disposing any of them disposes
		/// that storage's trial for all the others.
		/// </summary>
		Task<IStaticContext> IStaticContextConfiguration.GetContext(EldaDex.Utility.ModuleCollection moduleCollection)
		{
            var context = new PlottedStaticContext(moduleCollection, _trialStorage);

			return Task.FromResult((IStaticContext)context);
		}
	}
}
