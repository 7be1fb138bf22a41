/*
 * Tracks whether a live or simulated stream may start, driven by events from the single bridge
 * attached through AddBridge. The bridge's idle state feeds a private flag, and each change to it
 * re-announces both Can properties. A selection change re-announces only CanRunLiveStream.
 */
using System;
using EldaDex.TCU;
using IxdaVik.BaseClasses;
using TrignoControlUtility_API.Utility.EventArguments;

namespace Plot_and_Store.ViewModel;

public class ApplicationStateViewModel : PropertyChangedBase
{
    private TCUBridge? _tcu;
    private bool       _tcuIsIdle;

    /// <summary>
    /// This stays false until a bridge is attached, and then needs at least one selection and an
    /// idle bridge.
    /// </summary>
    public bool CanRunLiveStream => _tcu is { AreAnySelected: true } && IsTCUIdle;
    public bool CanRunSimStream  => IsTCUIdle;

    private bool IsTCUIdle
    {
        get => _tcuIsIdle;
        set
        {
            // The dependent properties are raised only when SetProperty reports a change.
            if (SetProperty(ref _tcuIsIdle, value))
            {
                RaisePropertyChanged(nameof(CanRunLiveStream));
                RaisePropertyChanged(nameof(CanRunSimStream));
            }
        }
    }


    public void AddBridge(TCUBridge tcu)
    {
        // A second call throws, so the handlers below are never subscribed twice.
        if (_tcu is not null)
            throw new Exception("Bridge cannot be added multiple times.");

        _tcu                             =  tcu;
        _tcu.AreAnySelectedChanged       += OnTCUAreAnySelectedChanged;
        _tcu.ApplicationStateChanged += OnTCUApplicationStateChanged;
    }

    private void OnTCUApplicationStateChanged(object sender, ApplicationStateChangedEventArgs e)
    {
        IsTCUIdle = e.IsIdle;
    }

    private void OnTCUAreAnySelectedChanged(object sender, EventArgs e)
    {
        RaisePropertyChanged(nameof(CanRunLiveStream));
    }
}
