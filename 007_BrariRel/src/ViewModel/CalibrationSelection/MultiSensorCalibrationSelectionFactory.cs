/*
 * Implements IMainContentFactory for several sensors: it keeps the context factory, API service
 * and sensor sequence from its constructor and, on each CreateMainContentViewModel call, builds a
 * fresh MultiSensorCalibrationSelectionViewModel from them.
 */
using BrariRel.Context;
using BrariRel.Model.DataTransferObjects;
using BrariRel.Service;
using IxdaVik.MVVM;
using System.Collections.Generic;

namespace BrariRel.ViewModel.CalibrationSelection
{
    internal class MultiSensorCalibrationSelectionFactory : IMainContentFactory
    {
        private readonly ContextFactory _contextFactory;
        private readonly ISolmeLixService _apiService;
        private readonly IEnumerable<ISensorModel> _sensors;

        public MultiSensorCalibrationSelectionFactory(ContextFactory contextFactory, ISolmeLixService apiService, IEnumerable<ISensorModel> sensors)
        {
            _contextFactory = contextFactory;
            _apiService = apiService;
            _sensors = sensors;
        }

        public IContent CreateMainContentViewModel()
        {
            // The view model takes the sensors before the API service, which is the reverse of
            // this constructor's order.
            return new MultiSensorCalibrationSelectionViewModel(_contextFactory, _sensors, _apiService);
        }
    }
}
