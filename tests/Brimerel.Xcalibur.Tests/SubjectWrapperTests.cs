/*
 * Checks that a subscriber to Events receives each value passed to RaiseEvent, in the order
 * raised.
 */
using System;
using System.Collections.Generic;
using Brimerel.Xcalibur.Service.Utilities;
using Xunit;

namespace Brimerel.Xcalibur.Tests
{
    public class SubjectWrapperTests
    {
        [Fact]
        public void SubscriberGetsEachRaisedValueInOrder()
        {
            ISubjectWrapper<string> wrapper = new SubjectWrapper<string>();
            var received = new List<string>();

            using (wrapper.Events.Subscribe(received.Add))
            {
                wrapper.RaiseEvent("first");
                wrapper.RaiseEvent("second");
            }

            // Both values were raised before the subscription was disposed, so both are recorded.
            Assert.Equal(new[] { "first", "second" }, received);
        }
    }
}
