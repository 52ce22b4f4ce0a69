// Stand-in for the UniRx reactive library: the message broker, Subscribe with an action,
// CompositeDisposable, and a Toggle's value as an observable. Built on System.IObservable, so a
// file that imports both System and UniRx sees a single Subscribe.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    public class MessageBroker
    {
        public static MessageBroker Default { get; private set; } = new MessageBroker();

        readonly Dictionary<Type, List<object>> observers = new Dictionary<Type, List<object>>();

        static MessageBroker()
        {
            // A host reset swaps in a new broker and drops every subscription, while UniRx keeps
            // one default broker for the whole process.
            Host.resetting += () => Default = new MessageBroker();
        }

        public void Publish<T>(T message)
        {
            if (!observers.TryGetValue(typeof(T), out List<object> list)) return;
            foreach (IObserver<T> observer in list.ToArray()) observer.OnNext(message);
        }

        public IObservable<T> Receive<T>() => new Observable<T>(observer =>
        {
            if (!observers.TryGetValue(typeof(T), out List<object> list)) observers[typeof(T)] = list = new List<object>();
            list.Add(observer);
            return new Disposable(() => list.Remove(observer));
        });
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(new ActionObserver<T>(onNext));
    }

    public static class UnityUIComponentExtensions
    {
        /// <summary>Gives the toggle's current value on subscribe, then each change.</summary>
        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle) => new Observable<bool>(observer =>
        {
            observer.OnNext(toggle.isOn);
            UnityAction<bool> listener = observer.OnNext;
            toggle.onValueChanged.AddListener(listener);
            return new Disposable(() => toggle.onValueChanged.RemoveListener(listener));
        });
    }

    public class CompositeDisposable : IDisposable
    {
        readonly List<IDisposable> disposables = new List<IDisposable>();

        /// <summary>
        /// An item added after Dispose is only stored until the next Dispose, while UniRx's
        /// CompositeDisposable disposes it at once.
        /// </summary>
        public void Add(IDisposable item) => disposables.Add(item);

        public void Dispose()
        {
            foreach (IDisposable item in disposables) item.Dispose();
            disposables.Clear();
        }
    }

    class Observable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;

        public Observable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }

        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
    }

    class ActionObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;

        public ActionObserver(Action<T> onNext) { this.onNext = onNext; }

        public void OnNext(T value) => onNext(value);
        public void OnError(Exception error) => throw error;
        public void OnCompleted() { }
    }

    class Disposable : IDisposable
    {
        Action dispose;

        public Disposable(Action dispose) { this.dispose = dispose; }

        public void Dispose()
        {
            dispose?.Invoke();
            dispose = null;
        }
    }
}
