using FSharp.Control.Reactive;
using System;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Microsoft.FSharp.Core;

namespace Chapter1;

[AutoOpen]
[CompilationMapping(SourceConstructFlags.Module)]
public static class Utils6
{
  public static void On<T>(
      this IObserver<T> @this,
      T ev) =>
    @this.OnNext(ev);

  public static IObservable<T> asObservable<T>(
      IObservable<T> a) =>
    new ForwardingObservable<T>(a);

  public static IObservable<T> subject<T>(
      this Subject<T> a) =>
    asObservable(a);

  public
    static IObservable<T>
      subject<T>(
        this CompositeDisposable @this,
        IObservable<T> observable)
  {
    var output = new Subject<T>();
    @this.Add(output);
    @this
      .Add(
        ObservableModule.subscribe(
          FuncConvert.FromAction<T>(
            ev => ((IObserver<T>)output).OnNext(ev)),
          observable));

    return asObservable(output);
  }

  private sealed class ForwardingObservable<T>(
      IObservable<T> source) : IObservable<T>
  {
    IDisposable IObservable<T>.Subscribe(IObserver<T> observer) =>
      source.Subscribe(observer);
  }
}

public class PatrolSignals<
    TDirection, TDistance, TFrame, TPosition, TProgress>
    (TDirection direction,
     TDistance distance,
     TFrame frame,
     TPosition position,
     TProgress progress)
{
  public TDirection Direction { get; } = direction;
  public TDistance Distance { get; } = distance;
  public TFrame Frame { get; } = frame;
  public TPosition Position { get; } = position;
  public TProgress Progress { get; } = progress;
}

public class PatrolFolk<
    TSubscriptions, TEvents, TProps, TNode>
  (TSubscriptions subscriptions,
   TEvents events,
   TProps props,
   TNode node)
{
  public TSubscriptions Subscriptions { get; }
    = subscriptions;

  public TEvents Events { get; }
    = events;

  public TProps Props { get; } = props;
  public TNode Node { get; } = node;
}
