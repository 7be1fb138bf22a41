/*
 * Implements IMainContentFactory for one sensor, returning a new
 * SingleSensorCalibrationSelectionViewModel built from the stored context factory, sensor and API
 * service on each CreateMainContentViewModel call.
 */
using BrariRel.Context;
using BrariRel.Model.DataTransferObjects;
using BrariRel.Service;
using IxdaVik.MVVM;

namespace BrariRel.ViewModel.CalibrationSelection
{
    internal class SingleSensorCalibrationSelectionFactory : IMainContentFactory
    {
        private readonly ContextFactory _contextFactory;
        private readonly ISolmeLixService _apiService;
        private readonly ISensorModel _sensor;

        public SingleSensorCalibrationSelectionFactory(ContextFactory contextFactory, ISolmeLixService apiService, ISensorModel sensor)
        {
            _contextFactory = contextFactory;
            _apiService = apiService;
            _sensor = sensor;
        }

        public IContent CreateMainContentViewModel()
        {
            // Each call yields a separate view model; none is cached here.
            return new SingleSensorCalibrationSelectionViewModel(_contextFactory, _sensor, _apiService);
        }
    }
}
