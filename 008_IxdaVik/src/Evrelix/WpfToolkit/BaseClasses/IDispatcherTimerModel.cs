using System;

namespace Evrelix.WpfToolkit.BaseClasses
{
    /// <summary>
    /// This interface should be used to create a custom Dispatcher Tick model to
    /// update the screen with.  A dispatcher timer model expects an OnTimerTick()
    /// to be defined in the model it is called in.
    /// </summary>
    public interface IDispatcherTimerModel
    {
        /// <summary>
        /// The variable used to denote the screen refresh rate.
        /// </summary>
        TimeSpan UpdateInterval { get; set; }

        /// <summary>
        /// The method that gets called when a tick occurs from the dispatcher timer.
        /// </summary>
        void OnTimerTick();
    }
}
