/*
 * Wraps an Rx Subject so that producers push values through RaiseEvent and consumers subscribe to
 * Events. AsObservable hides the subject, so subscribers cannot push values themselves.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Brimerel.Xcalibur.Service.Utilities
{
    public class SubjectWrapper<T> : ISubjectWrapper<T>
    {
        private readonly Subject<T> _subject = new Subject<T>();
        
        public IObservable<T> Events => _subject.AsObservable();

        public void RaiseEvent(T args) => _subject.OnNext(args);
    }

    public interface ISubjectWrapper<T>
    {
        IObservable<T> Events { get; }

        void RaiseEvent(T args);
    }
}
