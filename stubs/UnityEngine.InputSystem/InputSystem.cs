// Stand-in for UnityEngine.InputSystem.InputSystem (Input System): onAnyButtonPress tells subscribers of each button or key press on any device.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        private static readonly ButtonPressObservable buttonPresses = new ButtonPressObservable();

        /// <summary>
        /// Only gamepad action presses reach this in this stub, because keyboard and mouse presses
        /// never notify it; Unity reports presses on any device.
        /// </summary>
        public static IObservable<InputControl> onAnyButtonPress => buttonPresses;

        internal static void NotifyButtonPress(InputControl control)
        {
            foreach (IObserver<InputControl> observer in buttonPresses.observers.ToArray())
            {
                observer.OnNext(control);
            }
        }

        private class ButtonPressObservable : IObservable<InputControl>
        {
            internal readonly List<IObserver<InputControl>> observers = new List<IObserver<InputControl>>();

            public IDisposable Subscribe(IObserver<InputControl> observer)
            {
                observers.Add(observer);
                return new Subscription(this, observer);
            }
        }

        private class Subscription : IDisposable
        {
            private readonly ButtonPressObservable source;
            private readonly IObserver<InputControl> observer;

            public Subscription(ButtonPressObservable source, IObserver<InputControl> observer)
            {
                this.source = source;
                this.observer = observer;
            }

            public void Dispose()
            {
                source.observers.Remove(observer);
            }
        }
    }
}
