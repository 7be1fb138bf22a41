/*
 * Hosts the calibration module's content for one or more sensors. On construction, a background
 * task records the sensors in the calibration database and then shows main content made by a
 * single-sensor or multi-sensor factory. LoadingTask exposes that work for binding. Each new
 * content that can close the module is subscribed, so closing it records the chosen calibration
 * and raises OnClosed.
 */
using Evrelix.CalibrationModule.Utility.EventArguments;
using Evrelix.CalibrationModule.Utility;
using Evrelix.CalibrationModule.ViewModel;
using BrariRel.Context;
using BrariRel.Model;
using BrariRel.Model.DataTransferObjects;
using BrariRel.Service;
using BrariRel.ViewModel.CalibrationSelection;
using IxdaVik;
using IxdaVik.MVVM;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace BrariRel.ViewModel
{
    public class CalibrationModuleViewModel : ContainerViewModel
    {
        public event EventHandler OnClosed;

        public CalibrationModuleViewModel(ISolmeLixService apiService, IEnumerable<ISensorModel> sensors)
            :this(new MultiSensorCalibrationSelectionFactory(new ContextFactory(), apiService, sensors), sensors)
        {}

        /// <summary>
        /// Wraps the single sensor in a list so the shared constructor stores it the same way as on
        /// the multi-sensor path.
        /// </summary>
        public CalibrationModuleViewModel(ISolmeLixService apiService, ISensorModel sensor)
            : this(new SingleSensorCalibrationSelectionFactory(new ContextFactory(), apiService, sensor), new List<ISensorModel> { sensor })
        {}

        private CalibrationModuleViewModel(IMainContentFactory mainContentFactory, IEnumerable<ISensorModel> sensors)
            : base(mainContentFactory)
        {
            // Runs on a thread-pool thread. The context is disposed when the lambda ends, after
            // the content has been set.
            LoadingTask = new NotifyTaskCompletion(Task.Run(async () =>
            {
                using CalibrationContext context = new ContextFactory().GetContext<CalibrationContext>();

                foreach (ISensorModel sensor in sensors)
                {
                    // SingleOrDefaultAsync throws if two stored rows share the SensorId. A known
                    // sensor only has its Type refreshed; an unknown one is added.
                    SensorModel existingSensor = await context.Sensors.SingleOrDefaultAsync(s => s.SensorId == sensor.SensorId);
                    if (existingSensor == null)
                    {
                        context.Sensors.Add(new SensorModel(sensor));
                    }
                    else
                    {
                        existingSensor.Type = sensor.Type;
                    }
                }
                // One save covers every insert and update, and it finishes before the main content
                // is created.
                await context.SaveChangesAsync();

                await TrySetContentAsync(_mainContentFactory.CreateMainContentViewModel());
            }));
        }

        public NotifyTaskCompletion LoadingTask { get; }

        public async Task<bool> CanCloseViewAsync()
        {
            if (Content == null)
            {
                return true;
            }
            // Content that is not a dialog can always close; dialog content decides
            // asynchronously.
            return Content is not IDialogContent dialogContent || await dialogContent.CanCloseWindowAsync();
        }

        public CalibrationModel SelectedCalibration { get; private set; }

        protected override void OnContentChanged()
        {
            if (Content is ICanCloseModule canCloseModule)
            {
                canCloseModule.CloseModule += OnCloseModule;
            }

            // Cleared on every content change, so it holds a value only after OnCloseModule has
            // run for the current content.
            SelectedCalibration = null;
        }

        private void OnCloseModule(object obj, CloseModuleEventArgs e)
        {
            // Set before OnClosed is raised so handlers can read the selection from
            // SelectedCalibration.
            SelectedCalibration = e.SelectedCalibration;
            OnClosed?.Invoke(this, EventArgs.Empty);
        }

        protected override void HandleCloseContentException(Exception ex)
        {
            // Exceptions from closing content are only written to trace output here.
            Trace.WriteLine(ex);
        }
    }
}
