/*
 * Pairs a sensor with one of its channels for raw trace pages.
 */
using EldaDex.Models;

namespace Plot_and_Store.ViewModel.Analytics.Reports;

public record InputChannelModel(
    MasterBridgeComponent Sensor,
    MasterBridgeChannel Channel
);
