/*
 * Loads every calibration of one sensor from the database, including channels and their data
 * points, using a fresh context for each call.
 */
using BrariRel.Context;
using BrariRel.Model;
using BrariRel.Utility.Enums;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BrariRel.Service
{
    public class DatabaseReadingService
    {
        private readonly ContextFactory _contextFactory = new();

        public async Task<ICollection<CalibrationModel>?> GetCalibrationsAsync(int sensorId)
        {
            using (var context = _contextFactory.GetContext<CalibrationContext>())
            {
                // The includes load the whole tree before the context is disposed; if no sensor
                // matches, the result is null, and more than one match throws.
                var sensorWithCalibrations = await context.Sensors
                    .Include(s => s.Calibrations)
                        .ThenInclude(c => c.Channels)
                            .ThenInclude(c => c.DataPoints)
                    .SingleOrDefaultAsync(s => s.SensorId == sensorId);

                return sensorWithCalibrations?.Calibrations;
            }
        }
    }
}
