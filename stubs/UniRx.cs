// Stand-in for UniRx (namespaces UniRx and UniRx.Triggers), handing on to System.Reactive: the
// operators the game calls, with all time on the engine's scaled frame time (a virtual-time
// scheduler that the stand-in engine advances each frame, on the one thread).
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public enum FrameCountType { Update, FixedUpdate }

	public struct Pair<T>
	{
		public T Previous { get; }
		public T Current { get; }
		public Pair(T previous, T current) { Previous = previous; Current = current; }
	}

	/// <summary>Only named as a field's type by the game; nothing is added to it.</summary>
	public class CompositeDisposable { }

	public class ReactiveProperty<T> : IDisposable
	{
		readonly IDisposable source;
		public T Value { get; set; }
		internal ReactiveProperty(IObservable<T> source, T initialValue)
		{
			Value = initialValue;
			this.source = source.Subscribe(v => Value = v);
		}
		public void Dispose() { source.Dispose(); }
	}

	public static class Observable
	{
		static HistoricalScheduler scheduler = new HistoricalScheduler();
		static long frame;
		static readonly Subject<long> updates = new Subject<long>();
		internal static readonly Subject<long> fixedUpdates = new Subject<long>();

		internal static void Frame(float deltaTime)
		{
			updates.OnNext(frame++);
			scheduler.AdvanceBy(TimeSpan.FromSeconds(deltaTime));
		}

		internal static void Reset() { scheduler = new HistoricalScheduler(); frame = 0; }

		public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) { return Rx.Timer(dueTime, period, scheduler); }
		public static IObservable<long> Interval(TimeSpan period) { return Rx.Interval(period, scheduler); }
		public static IObservable<long> EveryUpdate() { return updates; }
		public static IObservable<Unit> ReturnUnit() { return Rx.Return(Unit.Default, ImmediateScheduler.Instance); }

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Where(source, predicate); }
		public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) { return Rx.Select(source, selector); }
		public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) { return Rx.DistinctUntilChanged(source); }
		public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return Rx.Take(source, count); }
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) { return Rx.Delay(source, dueTime, scheduler); }

		public static IObservable<Pair<T>> Pairwise<T>(this IObservable<T> source)
		{
			return Rx.Select(Rx.Where(Rx.Buffer(source, 2, 1), b => b.Count == 2), b => new Pair<T>(b[0], b[1]));
		}

		public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source, T initialValue)
		{
			return new ReactiveProperty<T>(source, initialValue);
		}

		/// <summary>Disposed when that component's object is destroyed.</summary>
		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			if (!component) disposable.Dispose();
			else component.gameObject.disposables.Add(disposable);
			return disposable;
		}

		/// <summary>The selected value at once and at each frame of that kind where it has changed.</summary>
		public static IObservable<R> ObserveEveryValueChanged<T, R>(this T source, Func<T, R> propertySelector, FrameCountType frameCountType) where T : class
		{
			IObservable<long> frames = frameCountType == FrameCountType.FixedUpdate ? fixedUpdates : updates;
			return Rx.DistinctUntilChanged(Rx.Select(Rx.StartWith(frames, 0L), _ => propertySelector(source)));
		}
	}
}

namespace UniRx.Triggers
{
	/// <summary>Added to an object to hand its trigger messages on as streams.</summary>
	public class ObservableTriggerTrigger : MonoBehaviour
	{
		internal readonly Subject<Collider> enter = new Subject<Collider>(), exit = new Subject<Collider>();
		void OnTriggerEnter(Collider other) { enter.OnNext(other); }
		void OnTriggerExit(Collider other) { exit.OnNext(other); }
	}

	public static class ObservableTriggerExtensions
	{
		static ObservableTriggerTrigger Of(Component component)
		{
			return component.GetComponent<ObservableTriggerTrigger>() ?? component.gameObject.AddComponent<ObservableTriggerTrigger>();
		}
		public static IObservable<Collider> OnTriggerEnterAsObservable(this Component component) { return Of(component).enter; }
		public static IObservable<Collider> OnTriggerExitAsObservable(this Component component) { return Of(component).exit; }
	}
}
