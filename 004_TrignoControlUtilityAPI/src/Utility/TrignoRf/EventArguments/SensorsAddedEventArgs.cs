/*
 * Event data for a batch change. It keeps the added sensor view models as the given collection and
 * reduces the removed sensor models to their ids.
 */
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.ViewModel.TrignoRf;
using System;
using System.Collections.Generic;

namespace TrignoControlUtility_API.Utility.TrignoRf.EventArguments
{
    internal class SensorsAddedEventArgs : EventArgs
    {
        #region Constructors

        public SensorsAddedEventArgs(ICollection<TrignoRfSensorViewModel> addedSensorViewModels, ICollection<TrignoRfSensorModel> removedSensorModels)
        {
            // Ids are copied out at construction, so later changes to removedSensorModels do not
            // show in RemovedSensorIds. A null collection throws here.
            var removedSensorIds = new List<int>();
            foreach(var sensorModel in removedSensorModels)
            {
                removedSensorIds.Add(sensorModel.SensorId);
            }

            AddedSensorViewModels = addedSensorViewModels;
            RemovedSensorIds = removedSensorIds;
        }

        #endregion

        #region Properties

        public ICollection<TrignoRfSensorViewModel> AddedSensorViewModels { get; }

        public ICollection<int> RemovedSensorIds { get; }

        #endregion
    }
}
