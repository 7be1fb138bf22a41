/*
 * Opens calibration windows and reads stored calibrations for sensors. Both depend on a database
 * setup that the constructor starts in the background. Each public call first waits for that setup
 * to finish. It then either builds a view model from the bridge and one or many wrapped sensor
 * models, or queries the reading service by sensor id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TrignoControlUtility_API.Bridge.TrignoRf.Calibration;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf;
using TrignoControlUtility_API.ViewModel.TrignoRf;

namespace TrignoControlUtility_API.Service.TrignoRf {
	internal class CalibrationService
	{
		private readonly ICalibrationBridge _calibrationBridge;
		private readonly Task _databaseInitializationTask;

		#region Constructor(s)
		public CalibrationService(ICalibrationBridge calibrationBridge) {
			#region Initialize Database Task
			var dbPath = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), 
				Path.Combine("Evrelix, Inc", "Trigno Discover", "Calibrations.db"));
			// The setup is started here but not awaited, so construction returns at once. Callers
			// wait for it later through EnsureDatabaseInitialization.
			_databaseInitializationTask = Task.Run(() => BrariRel.Context.DatabaseInfo.InitializeDatabaseAsync(dbPath));
			#endregion

			_calibrationBridge = calibrationBridge;
		}
		#endregion

		#region Methods
		public Task<CalibrationWindow> OpenCalibrationAsync(TrignoRfSensorModel sensorModel)
			=> OpenCalibrationAsync(new BrariRel.ViewModel.CalibrationModuleViewModel(_calibrationBridge, new CalibrationSensorModel(sensorModel)));

		public Task<CalibrationWindow> OpenCalibrationAsync(ICollection<TrignoRfSensorViewModel> trignoRfSensors)
			=> OpenCalibrationAsync(new BrariRel.ViewModel.CalibrationModuleViewModel(_calibrationBridge, GetSensors(trignoRfSensors)));

		private async Task<CalibrationWindow> OpenCalibrationAsync(BrariRel.ViewModel.CalibrationModuleViewModel viewModel)
		{
			await EnsureDatabaseInitialization();
			return new(viewModel);
		}

		public async Task<ICollection<BrariRel.Model.CalibrationModel>> GetCalibrationsAsync(int sensorId)
		{
			await EnsureDatabaseInitialization();
			return await new BrariRel.Service.DatabaseReadingService().GetCalibrationsAsync(sensorId);
		}

		/// <summary>
		/// Spins on a thread-pool thread until the setup task finishes. IsCompleted is also true
		/// for faulted and canceled tasks, so this returns without raising any setup exception.
		/// </summary>
		private async Task EnsureDatabaseInitialization()
			=> await Task.Run(() => { while (!_databaseInitializationTask.IsCompleted){}; });

		/// <summary>
		/// Select is deferred, so each wrapper is built when the sequence is enumerated, not when
		/// this method runs.
		/// </summary>
		private IEnumerable<BrariRel.Model.DataTransferObjects.ISensorModel> GetSensors(ICollection<TrignoRfSensorViewModel> sensors)
				=> sensors.Select(s => new CalibrationSensorModel(s.Model));
		#endregion
	}
}
