/*
 * Adds helpers for awaiting tasks: two route exceptions to caller-supplied handlers, and two pad a
 * task's duration to a minimum before completing.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace IxdaVik.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Returns to the caller at the first await. With a null handler, a fault is swallowed; a
        /// fault thrown by the handler faults the returned task.
        /// </summary>
        public static async Task ExecuteSafeAsync(this Task task, Action<Exception>? onError)
        {
            try
            {
                await task;
            }
            catch (Exception e)
            {
                onError?.Invoke(e);
            }
        }

        /// <summary>
        /// As async void, this cannot be awaited. A throw from taskCompletionHandler is caught and
        /// passed to exceptionHandler. An exception thrown by exceptionHandler escapes to the
        /// synchronization context.
        /// </summary>
        public static async void ExecuteSafeAsync<T>(this Task<T> task, Action<T> taskCompletionHandler, Action<Exception>? exceptionHandler)
        {
            try
            {
                taskCompletionHandler(await task);
            }
            catch (Exception e)
            {
                exceptionHandler?.Invoke(e);
            }
        }

        public static async Task SetMinExecutionTime(this Task self, double minMilliseconds)
        {
            var timer = Stopwatch.StartNew();

            await self;

            timer.Stop();
            // If self faults, the exception propagates at the await and no padding happens. For
            // example, with a minimum of 500 and 120 ms elapsed, the method delays a further 380
            // ms. Elapsed time is counted in whole milliseconds.
            if (timer.ElapsedMilliseconds < minMilliseconds)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(minMilliseconds - timer.ElapsedMilliseconds));
            }
        }

        public static async Task<T> SetMinExecutionTime<T>(this Task<T> self, double minMilliseconds)
        {
            var timer = Stopwatch.StartNew();

            var result = await self;

            timer.Stop();
            // This applies the same padding as the non-generic overload. The result is returned
            // only after any delay.
            if (timer.ElapsedMilliseconds < minMilliseconds)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(minMilliseconds - timer.ElapsedMilliseconds));
            }

            return result;
        }
    }
}
