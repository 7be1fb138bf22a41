/*
 * Keeps a per-device list of sensor models in step with the bridge's sensor collection, and passes
 * scan, scan-type and BLE channel-map calls straight to the bridge. When the bridge reports a
 * change, one dispatcher delegate removes departed sensors, refreshes the rest, adds new ones,
 * then reports scanning complete to the application state. Every added model shares one disconnect
 * command and one configure command, both enabled only while the state is IDLE. A subscription to
 * State changes re-raises their CanExecuteChanged. Devices are registered through AddDevice at
 * their own index before sensors for that index can be placed.
 */
using IxdaVik.Commands;

using Microsoft.Extensions.Logging;

using System.ComponentModel;
using System.Windows;

using TrignoControlUtility_API.Bridge.TrignoLink;
using TrignoControlUtility_API.Bridge.TrignoLink.EventArguments;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Model.TrignoLink;
using TrignoControlUtility_API.Utility;
using TrignoControlUtility_API.Utility.Dispatcher;
using TrignoControlUtility_API.Utility.Enums;
using TrignoControlUtility_API.Utility.Exceptions;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;
using TrignoControlUtility_API.ViewModel.TrignoLink;

namespace TrignoControlUtility_API.Service.TrignoLink;

internal class TrignoLinkService : ITrignoLinkService
{
	private readonly ILogger _logger;
	private readonly IApplicationStateModel _applicationState;
	private readonly IDispatcher _dispatcher;
	private readonly ILinkSensorModelFactory _sensorFactory;
	private readonly ILinkBridge _bridge;
	private readonly DelegateCommand<ILinkSensorBridge> _disconnectSensorCommand;
	private readonly DelegateCommand<IConfigurableSensor> _configureCommand;

	public List<TrignoLinkDeviceViewModel> Devices { get; } = new();

	public TrignoLinkService(ILogger logger, IApplicationStateModel applicationState, IDispatcher dispatcher, ILinkSensorModelFactory sensorFactory, ILinkBridge bridge)
	{
		_logger = logger;

		_applicationState = applicationState;
		// The weak event manager filters on the State property, so other property changes on the
		// application state do not reach OnAppStateChanged.
		PropertyChangedEventManager.AddHandler(_applicationState, OnAppStateChanged, nameof(IApplicationStateModel.State));

		_dispatcher = dispatcher;
		_sensorFactory = sensorFactory;
		_bridge = bridge;
		_bridge.SensorCollectionChanged += OnSensorCollectionChanged;

		_disconnectSensorCommand = new (OnDisconnectSensor, CanDisconnectSensor);
		_configureCommand = new (OnConfigureSensor, CanConfigureSensor);
	}

	public async Task<bool> ScanAsync()
	{
		return await _bridge.ScanAsync();
	}

	public IEnumerable<ANTType> GetAntScanDeviceTypes(int deviceIndex)
	{
		return _bridge.GetAntScanDeviceTypes(deviceIndex);
	}

	public IEnumerable<BLEType> GetBleScanDeviceTypes(int deviceIndex)
	{
		return _bridge.GetBleScanDeviceTypes(deviceIndex);
	}

	public bool SetScanDeviceTypes(int deviceIndex, IEnumerable<BLEType> types)
	{
		// The && short-circuits: if switching the device to BLE mode fails, the types are never
		// sent and the result is false.
		return _bridge.SetScanMode(deviceIndex, ScanMode.BLE) && _bridge.SetScanDeviceTypes(deviceIndex, types);
	}

	public bool SetScanDeviceTypes(int deviceIndex, IEnumerable<ANTType> types)
	{
		return _bridge.SetScanMode(deviceIndex, ScanMode.ANT) && _bridge.SetScanDeviceTypes(deviceIndex, types);
	}

	public void AddDevice(TrignoLinkDeviceViewModel device)
	{
		// Insert requires 0 <= DeviceIndex <= Count and shifts later entries, so list positions
		// match DeviceIndex only when devices are added in index order; for example, adding index
		// 1 to an empty list throws.
		Devices.Insert(device.DeviceIndex, device);
	}

	public bool[] GetBLEChannelMap(int deviceIndex)
	{
		return _bridge.GetBLEChannelMap(deviceIndex);
	}

	public void SetBLEChannelMap(int deviceIndex, bool[] bitMask)
	{
		_bridge.SetBLEChannelMap(deviceIndex, bitMask);
	}

	private void AddSensors(IEnumerable<ILinkSensorBridge> addedSensors)
	{
		// Each sensor is added in its own try, so one failure is logged and the remaining sensors
		// are still processed.
		foreach (ILinkSensorBridge sensor in addedSensors.EmptyIfDefault())
		{
			try
			{
				AddSensor(sensor);
				_logger.LogDebug("Added {0} with sensor id {1} to device with index {2}", sensor.GetType().Name, sensor.SensorId, sensor.DeviceIndex);
			}
			catch (Exception e) when (e is ArgumentOutOfRangeException or InvalidTypeException)
			{
				_logger.LogWarning(e, "Could not add sensor with sensor id {0} to device with index {1}", sensor.SensorId, sensor.DeviceIndex);
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Could not add sensor with sensor id {0} to device with index {1}", sensor.SensorId, sensor.DeviceIndex);
			}
		}
	}

	private void AddSensor(ILinkSensorBridge addedSensor)
	{
		// The duplicate check covers sensors on every device, not just the target one, so a sensor
		// id may appear only once across the whole service.
		if (Devices.SelectMany(d => d.Where(s => s.SensorId == addedSensor.SensorId)).Count() > 0)
		{
			throw new SensorIdNotUniqueException($"Found multiple sensors with the sensor id {addedSensor.SensorId}");
		}

		ILinkSensorModel model = _sensorFactory.CreateModel(addedSensor);
		// The new model starts with the selection state the bridge reports for the sensor.
		model.IsSelected = addedSensor.IsSelected;
		model.DisconnectCommand = _disconnectSensorCommand;
		if (model is IConfigurableSensor configurable)
		{
			configurable.ConfigureCommand = _configureCommand;
		}

		// A DeviceIndex with no registered device throws ArgumentOutOfRangeException here, after
		// the model is built, so the model is dropped and AddSensors logs a warning.
		Devices[addedSensor.DeviceIndex].Add(model);
	}

	private void RemoveSensors(IEnumerable<ILinkSensorBridge> removedSensors)
	{
		foreach (ILinkSensorBridge sensor in removedSensors.EmptyIfDefault())
		{
			try
			{
				bool isRemoved = RemoveSensor(sensor);

				if (isRemoved)
				{
					_logger.LogDebug("Removed {0} with sensor id {1} from device with index {2}", sensor.GetType().Name, sensor.SensorId, sensor.DeviceIndex);
				}
				else
				{
					_logger.LogWarning("Could not remove sensor with sensor id {0} from device with index {1}", sensor.SensorId, sensor.DeviceIndex);
				}
			}
			catch (Exception e) when (e is ArgumentOutOfRangeException or InvalidOperationException)
			{
				_logger.LogWarning(e, "Could not remove sensor with sensor id {0} from device with index {1}", sensor.SensorId, sensor.DeviceIndex);
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Could not remove sensor with sensor id {0} from device with index {1}", sensor.SensorId, sensor.DeviceIndex);
			}
		}
	}

	private bool RemoveSensor(ILinkSensorBridge removedSensor)
	{
		TrignoLinkDeviceViewModel device = Devices[removedSensor.DeviceIndex];
		// Unlike AddSensor, this search looks only inside the sensor's own device.
		IEnumerable<ILinkSensorModel> removed = device.Where(s => s.SensorId == removedSensor.SensorId);

		// No match throws InvalidOperationException, which RemoveSensors logs as a warning, and
		// more than one match throws SensorIdNotUniqueException, so exactly one sensor is removed.
		ILinkSensorModel sensorToRemove = removed.Count() switch
		{
			0 => throw new InvalidOperationException($"Could not find sensor with the sensor id {removedSensor.SensorId} in the device with index {removedSensor.DeviceIndex}"),
			1 => removed.First(),
			_ => throw new SensorIdNotUniqueException($"Found multiple sensors with the sensor id {removedSensor.SensorId}")
		};

		return device.Remove(sensorToRemove);
	}

	private bool CanDisconnectSensor(ILinkSensorBridge sensor)
	{
		// The sensor argument is ignored; only the application state decides whether disconnecting
		// is enabled.
		return _applicationState.State == ApplicationState.IDLE;
	}

	private void OnDisconnectSensor(ILinkSensorBridge sensor)
	{
		try
		{
			_bridge.DisconnectSensor(sensor);

			_logger.LogDebug("Disconnected {sensorType} with sensor id {sensorId} from device with index {deviceIndex}", sensor.GetType().Name, sensor.SensorId, sensor.DeviceIndex);
		}
		catch (Exception e)
		{
			_logger.LogError(e, "Could not disconnect {sensorType} with sensor id {sensorId} from device with index {deviceIndex}", sensor.GetType().Name, sensor.SensorId, sensor.DeviceIndex);

			MessageBox.Show("Failed to disconnect sensor. Please try again.", "Disconnect Error", MessageBoxButton.OK);
		}
	}

	private bool CanConfigureSensor(IConfigurableSensor sensor)
	{
		return _applicationState.State == ApplicationState.IDLE;
	}

	private void OnConfigureSensor(IConfigurableSensor sensor)
	{
		try
		{
			// State is set to CONFIGURING only after the configuration opens, so a failure leaves
			// the state unchanged, and the state change disables both shared commands.
			sensor.OpenConfiguration(_applicationState);
			_applicationState.State = ApplicationState.CONFIGURING;

			_logger.LogInformation("Opened configuration for {@sensor}", sensor);
		}
		catch (Exception e)
		{
			_logger.LogError(e, "Could not open configuration for {@sensor}", sensor);

			MessageBox.Show("Could not open configuration. Please try again.", "Configuration Error", MessageBoxButton.OK);
		}
	}

	private void OnSensorCollectionChanged(object? sender, LinkSensorCollectionChangedEventArgs e)
	{
		// The whole removal, refresh and addition runs inside one dispatcher call, so Devices is
		// changed only from that delegate.
		_dispatcher.Invoke(() =>
		{
			// Removals come before additions, so a sensor id that appears in both lists is not
			// rejected by AddSensor's duplicate check.
			RemoveSensors(e.RemovedSensors);
			foreach (ILinkSensorModel existing in Devices.SelectMany(d => d))
			{
				existing.UpdateSensorInfo();
			}

			AddSensors(e.AddedSensors);

			// Scanning is reported complete even when individual sensors failed to add or remove.
			_applicationState.HandleScanningComplete<TrignoLinkService>();
		});
	}

	private void OnAppStateChanged(object? sender, PropertyChangedEventArgs e)
	{
		// The null-conditional guards the window in the constructor where the State handler is
		// already subscribed but the commands are not yet assigned.
		_disconnectSensorCommand?.InvokeCanExecuteChanged();
		_configureCommand?.InvokeCanExecuteChanged();
	}
}
