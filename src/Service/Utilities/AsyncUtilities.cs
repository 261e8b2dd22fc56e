/*
 * Runs a delegate while holding a SemaphoreSlim slot without blocking the caller's thread, and
 * observes a task's outcome without awaiting it at the call site.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Brimerel.Xcalibur.Service.Utilities
{
    public static class AsyncUtilities
    {
        /// <summary>
        /// The delegate runs synchronously once the slot is acquired. The finally block releases
        /// the slot even when the delegate throws, so the exception reaches the awaiting caller and
        /// the slot is not lost.
        /// </summary>
        public static async Task<T> CriticalSection<T>(SemaphoreSlim semaphore, Func<T> function)
        {
            await semaphore.WaitAsync();

            try
            {
                return function.Invoke();
            }
            finally
            {
                semaphore.Release();
            }
        }

        public static async Task CriticalSection(SemaphoreSlim semaphore, Action action)
        {
            await semaphore.WaitAsync();

            try
            {
                action.Invoke();
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// Being async void, this returns to the caller at the first incomplete await. A task fault
        /// goes to onErrors, and onCompletion runs only after success.
        /// </summary>
        public static async void FireAndForget(this Task task, Action<Exception> onErrors, bool continueOnCapturedContext = false, Action onCompletion = null)
        {
            try
            {
                await task.ConfigureAwait(continueOnCapturedContext);

                onCompletion?.Invoke();
            }
            catch (Exception exception)
            {
                onErrors(exception);
            }
        }
    }
}
