// Stand-in for the Subscribe(Action) extension the game calls on Input System observables: wraps the action as an observer.
using System;

namespace UnityEngine.InputSystem
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<TValue>(this IObservable<TValue> source, Action<TValue> action)
        {
            return source.Subscribe(new ActionObserver<TValue>(action));
        }

        private class ActionObserver<TValue> : IObserver<TValue>
        {
            private readonly Action<TValue> action;

            public ActionObserver(Action<TValue> action)
            {
                this.action = action;
            }

            public void OnNext(TValue value)
            {
                action(value);
            }

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}
