/*
 * Checks that CriticalSection returns the delegate's result and leaves the semaphore count back at
 * one, whether the delegate returns or throws. It also checks that FireAndForget runs onCompletion
 * after a task succeeds. A faulted task's exception, or one thrown by onCompletion, must go to the
 * error callback. TaskCompletionSources turn these callbacks into results the tests can await.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Brimerel.Xcalibur.Service.Utilities;
using Xunit;

namespace Brimerel.Xcalibur.Tests
{
    public class AsyncUtilitiesTests
    {
        [Fact]
        public async Task CriticalSectionReturnsTheResult()
        {
            var semaphore = new SemaphoreSlim(1);

            Assert.Equal(42, await AsyncUtilities.CriticalSection(semaphore, () => 42));
            // A count of one again shows that the single slot taken for the call was released.
            Assert.Equal(1, semaphore.CurrentCount);
        }

        [Fact]
        public async Task CriticalSectionReleasesAfterAThrow()
        {
            var semaphore = new SemaphoreSlim(1);

            await Assert.ThrowsAsync<InvalidOperationException>(() =>
                AsyncUtilities.CriticalSection<int>(semaphore, () => throw new InvalidOperationException()));
            // No type argument can be inferred from a throwing lambda, so this call resolves to a
            // non-generic overload and the release is checked for both forms.
            await Assert.ThrowsAsync<InvalidOperationException>(() =>
                AsyncUtilities.CriticalSection(semaphore, () => throw new InvalidOperationException()));
            Assert.Equal(1, semaphore.CurrentCount);
        }

        [Fact]
        public async Task FireAndForgetRunsOnCompletion()
        {
            var completed = new TaskCompletionSource<bool>();

            // The error callback fails the awaited task, so an unexpected fault shows up as a test
            // failure rather than as a wait that never ends.
            Task.Delay(10).FireAndForget(e => completed.SetException(e), onCompletion: () => completed.SetResult(true));

            Assert.True(await completed.Task);
        }

        [Fact]
        public async Task FireAndForgetSendsFaultsToOnErrors()
        {
            var fault = new InvalidOperationException();
            var errors = new TaskCompletionSource<Exception>();
            Task.FromException(fault).FireAndForget(e => errors.SetResult(e));
            Assert.Same(fault, await errors.Task);

            var thrown = new TaskCompletionSource<Exception>();
            // The task itself succeeds here, so the only exception to reach onErrors is the one
            // thrown by onCompletion.
            Task.CompletedTask.FireAndForget(e => thrown.SetResult(e), onCompletion: () => throw fault);
            Assert.Same(fault, await thrown.Task);
        }
    }
}
