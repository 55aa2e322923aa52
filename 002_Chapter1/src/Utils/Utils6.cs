/*
 * Provides helpers that turn observables into shared, read-only streams, plus plain generic holder
 * classes for characters, signals and samples. The subject overload taking a CompositeDisposable
 * subscribes to a source at once and republishes its values through a Subject, so all later
 * subscribers share one upstream subscription. asObservable hides the concrete type behind a
 * forwarding wrapper.
 */
using ObservableModule = FSharp.Control.Reactive.ObservableModule;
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

  /// <summary>
  /// Callers receive only an IObservable, so they cannot cast the result back to a Subject and push
  /// values into it.
  /// </summary>
  public static IObservable<T> asObservable<T>(
      IObservable<T> a) =>
    new ForwardingObservable<T>(a);

  public static IObservable<T> subject<T>(
      this Subject<T> a) =>
    asObservable(a);

  /// <summary>
  /// The upstream subscription starts immediately, so values emitted before a downstream subscriber
  /// attaches are not replayed to it. Only OnNext is forwarded, and the source's completion or
  /// error never reaches output.
  /// </summary>
  public
    static IObservable<T>
      subject<T>(
        this CompositeDisposable @this,
        IObservable<T> observable)
  {
    var output = new Subject<T>();
    // Registering both the Subject and the upstream subscription means disposing the group stops
    // the source feed and disposes the Subject.
    @this.Add(output);
    @this
      .Add(
        ObservableModule.subscribe(
          FuncConvert.FromAction<T>(
            ev => ((IObserver<T>)output).OnNext(ev)),
          observable));

    return asObservable(output);
  }

  /// <summary>
  /// Implements nothing but Subscribe, passing each observer straight to the wrapped source.
  /// </summary>
  private sealed class ForwardingObservable<T>(
      IObservable<T> source) : IObservable<T>
  {
    IDisposable IObservable<T>.Subscribe(IObserver<T> observer) =>
      source.Subscribe(observer);
  }
}

/// <summary>
/// Holds the five streams of one patrolling character; Sample6 fills every slot with an observable.
/// </summary>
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

/// <summary>
/// Bundles a character's disposable group, its signals, its fixed description and its scene node.
/// </summary>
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

public class Folk<
    TLines, TName, TNickname, TStyles>
  (TLines lines,
   TName name,
   TNickname nickname,
   TStyles styles)
{
  public TLines Lines { get; } = lines;
  public TName Name { get; } = name;
  public TNickname Nickname { get; } = nickname;
  public TStyles Styles { get; } = styles;
}

public class FolkLines<TAttack, TIdle, TWalk>
  (TAttack attack, TIdle idle, TWalk walk)
{
  public TAttack Attack { get; } = attack;
  public TIdle Idle { get; } = idle;
  public TWalk Walk { get; } = walk;
}

public class FolkStyles<TNormal, TOutlined>
  (TNormal normal, TOutlined outlined)
{
  public TNormal Normal { get; } = normal;
  public TOutlined Outlined { get; } = outlined;
}

public class Character<TName, TNickname, TStyles>
  (TName name, TNickname nickname, TStyles styles)
{
  public TName Name { get; } = name;
  public TNickname Nickname { get; } = nickname;
  public TStyles Styles { get; } = styles;
}

public class FolkPair<TGoodspeed, TMason>
  (TGoodspeed goodspeed, TMason mason)
{
  public TGoodspeed Goodspeed { get; } = goodspeed;
  public TMason Mason { get; } = mason;
}

public class MiniFolkSet<TRock>(TRock rock)
{
  public TRock Rock { get; } = rock;
}

public class Sample<TIcon, TName, TSpawn>
  (TIcon icon, TName name, TSpawn spawn)
{
  public TIcon Icon { get; } = icon;
  public TName Name { get; } = name;
  public TSpawn Spawn { get; } = spawn;
}

public class SampleControl<TId, TName, TRestart, TRoot>
  (TId id, TName name, TRestart restart, TRoot root)
{
  public TId Id { get; } = id;
  public TName Name { get; } = name;
  public TRestart Restart { get; } = restart;
  public TRoot Root { get; } = root;
}

public class Hotkey<TKey, TValue>(TKey key, TValue value)
{
  public TKey Key { get; } = key;
  public TValue Value { get; } = value;
}
