/*
 * Hands out increasing numbers starting one above initialCount; with the default 0 the first
 * GetCounter call returns 1, then 2.
 */
namespace EldaDex.Events.EventMarkers
{
    public class GeneralEventMarkerCounter
    {
        public GeneralEventMarkerCounter(int initialCount = 0)
        {
            _counter = initialCount;
        }

        public int GetCounter()
        {
            return ++_counter;
        }

        private int _counter;
    }
}
