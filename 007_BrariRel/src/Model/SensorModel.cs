/*
 * Represents a sensor with its type and the calibrations recorded for it. The copy constructor
 * takes only the id and type from an ISensorModel, so Calibrations starts empty.
 */
using BrariRel.Model.DataTransferObjects;
using BrariRel.Utility.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BrariRel.Model
{
    public class SensorModel
    {

        //properties
        public int SensorId { get; set; }
        public SensorType Type { get; set; }


        //navigation properties
        #region navigation properties
        public virtual ICollection<CalibrationModel> Calibrations { get; } = new ObservableCollection<CalibrationModel>();
        #endregion

        #region constructors
        public SensorModel() { }
        public SensorModel(ISensorModel sensor)
        {
            SensorId = sensor.SensorId;
            Type = sensor.Type;
        }
        #endregion
    }
}
