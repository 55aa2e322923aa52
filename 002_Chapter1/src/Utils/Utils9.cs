/*
 * Wraps an observable so its latest value sits in a BehaviorSubject. That gives a synchronous read
 * of the current value and one shared upstream subscription. Cache builds a wrapper from a seed
 * and a source. CacheMap derives one wrapper from another by applying a mapping to the current
 * value and to every later value. Both register the result with a CompositeDisposable, so
 * disposing that composite ends the subscription. PushNext is the callback that feeds each source
 * value into the subject.
 */
#nullable disable
namespace Chapter1
{
    [global::Microsoft.FSharp.Core.AutoOpen]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class Utils9
    {
        /// <summary>
        /// The seed is the mapping applied to input's current value, e.g. input holding 2 with
        /// mapping x*3 starts at 6. Subscribing to input replays its current value, so the mapping
        /// also runs once more at construction and pushes that same 6 again.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] {1, 1, 1})]
        public static Utils9.Observable.CachePrevious<TOutput> CacheMap<TInput, TOutput>(global::System.Reactive.Disposables.CompositeDisposable @this, global::Microsoft.FSharp.Core.FSharpFunc<TInput, TOutput> mapping, Utils9.Observable.CachePrevious<TInput> input)
        {
            Utils9.Observable.CachePrevious<TOutput> cached = new Utils9.Observable.CachePrevious<TOutput>(mapping.Invoke(input.output.Value), global::FSharp.Control.Reactive.ObservableModule.map<TInput, TOutput>(mapping, input));
            @this.Add(cached);
            return cached;
        }

        /// <summary>
        /// The caller supplies the seed because the source may not emit for a while. The source is
        /// subscribed at once, not when the first subscriber arrives.
        /// </summary>
        public static Utils9.Observable.CachePrevious<T> Cache<T>(global::System.Reactive.Disposables.CompositeDisposable disposables, T initial, global::System.IObservable<T> source)
        {
            Utils9.Observable.CachePrevious<T> cached = new Utils9.Observable.CachePrevious<T>(initial, source);
            disposables.Add(cached);
            return cached;
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
        public static partial class Observable
        {
            [global::System.Serializable]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
            public partial class CachePrevious<T> : global::System.IObservable<T>, global::System.IDisposable
            {
                /// <summary>
                /// Holds the latest value; each new subscriber receives it immediately, then every
                /// later value.
                /// </summary>
                internal global::System.Reactive.Subjects.BehaviorSubject<T> output;
                internal global::System.IDisposable sub;

                /// <summary>
                /// Subscribing in the constructor makes the source run even with no subscribers,
                /// and all subscribers share this single upstream subscription.
                /// </summary>
                public CachePrevious(T initial, global::System.IObservable<T> source)
                {
                    this.output = new global::System.Reactive.Subjects.BehaviorSubject<T>(initial);
                    this.sub = global::FSharp.Control.Reactive.ObservableModule.subscribe<T>(new Utils9.Observable.PushNext<T>(this.output), source);
                }

                public T Previous => this.output.Value;

                /// <summary>
                /// Cache and CacheMap put the object in a CompositeDisposable, and disposing that
                /// composite calls this to end both the subject and the source subscription.
                /// </summary>
                void global::System.IDisposable.Dispose()
                {
                    this.output.Dispose();
                    this.sub.Dispose();
                }

                /// <summary>
                /// Subscribers attach to the subject rather than the source, so no subscriber
                /// starts another upstream subscription.
                /// </summary>
                global::System.IDisposable global::System.IObservable<T>.Subscribe(global::System.IObserver<T> observer)
                {
                    return this.output.Subscribe(observer);
                }
            }

            [global::System.Serializable]
            internal sealed class PushNext<T> : global::Microsoft.FSharp.Core.FSharpFunc<T, global::Microsoft.FSharp.Core.Unit>
            {
                [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
                public global::System.Reactive.Subjects.BehaviorSubject<T> objectArg;

                /// <summary>
                /// Each source value becomes the subject's current value, which later Previous
                /// reads return.
                /// </summary>
                public override global::Microsoft.FSharp.Core.Unit Invoke(T ev)
                {
                    this.objectArg.OnNext(ev);
                    return null;
                }

                [global::System.Diagnostics.DebuggerNonUserCode]
                internal PushNext(global::System.Reactive.Subjects.BehaviorSubject<T> objectArg)
                {
                    this.objectArg = objectArg;
                }
            }
        }
    }
}
