/*
 * List helpers treat the end of an IList as the top of a stack, and the nested IDisposable module
 * builds disposables from F# functions. create wraps an action in a Disposer whose own flag lets
 * the action run at most once. paranoid and unite build on create: one disposes a single inner
 * object, the other disposes each item of a sequence. empty is a shared disposable whose action
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
[CompilationMapping(SourceConstructFlags.Module)]
[AutoOpen]
public static partial class AutoUtils
{
  /// <summary>
  /// Requires a non-empty list, since with Count 0 the index becomes -1.
  /// </summary>
  public static T Last<T>(IList<T> a) => a[a.Count - 1];
  public static bool IsEmpty<T>(IList<T> a) => a.Count == 0;
  public static void RemoveLast<T>(IList<T> a) => a.RemoveAt(a.Count - 1);
  /// <summary>
  /// Reads the last item before removing it, so [1,2,3] returns 3 and leaves [1,2].
  /// </summary>
  public static T Pop<T>(IList<T> a)
  {
    var last = a[a.Count - 1];
    a.RemoveAt(a.Count - 1);
    return last;
  }
  /// <summary>
  /// The F# library adapts the handler to an observer; disposing the returned handle ends the
  /// subscription.
  /// </summary>
  public static System.IDisposable Subscribe<T>(IObservable<T> @this, FSharpFunc<T, Unit> handler) => CommonExtensions.SubscribeToObservable(@this, handler);
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class IDisposable
  {
    private static readonly System.IDisposable emptyDisposable = create(Ignore.Instance);
    public static System.IDisposable create(FSharpFunc<Unit, Unit> action) {
      // A fresh flag per call means separate disposables never share disposed state.
      var isDisposed = new FSharpRef<bool>(false);
      return new Disposer(action, isDisposed);
    }
    [CompilationMapping(SourceConstructFlags.Closure)]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed partial class Disposer : System.IDisposable
    {
      public FSharpFunc<Unit, Unit> action;
      public FSharpRef<bool> isDisposed;
      [DebuggerNonUserCode]
      internal Disposer(FSharpFunc<Unit, Unit> action, FSharpRef<bool> isDisposed)
      {
        this.action = action;
        this.isDisposed = isDisposed;
      }
      void System.IDisposable.Dispose()
      {
        // The flag is set before the action runs, so a repeated Dispose, even one made from inside
        // the action, returns early. If the action throws, the object still counts as disposed.
        if (isDisposed.contents)
        {
          return;
        }
        isDisposed.contents = true;
        var action = this.action;
        action.Invoke(null);
      }
    }
    [Serializable]
    internal sealed class Ignore : FSharpFunc<Unit, Unit>
    {
      internal static readonly IDisposable.Ignore Instance;
      [DebuggerNonUserCode]
      internal Ignore()
      {
      }
      /// <summary>
      /// Hands back its unit input, so the action does nothing.
      /// </summary>
      public override Unit Invoke(Unit x) => x;
      static Ignore() => Instance = new IDisposable.Ignore();
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    public static System.IDisposable empty
    {
      get => emptyDisposable;
    }
    /// <summary>
    /// The inner object's Dispose is reached through the outer flag, so calls to this wrapper reach
    /// it once.
    /// </summary>
    public static System.IDisposable paranoid(System.IDisposable disposable) => IDisposable.create(new DisposeInner(disposable));
    [Serializable]
    internal sealed class DisposeInner : FSharpFunc<Unit, Unit>
    {
      public System.IDisposable disposable;
      [DebuggerNonUserCode]
      internal DisposeInner(System.IDisposable disposable) {
        this.disposable = disposable;
      }
      public override Unit Invoke(Unit unitVar0) {
        System.IDisposable disposable = this.disposable;
        disposable.Dispose();
        // null is the compiled form of F# unit.
        return null;
      }
    }
    /// <summary>
    /// The sequence is stored and enumerated only when disposed, so a lazy sequence yields its
    /// items at that moment.
    /// </summary>
    public static System.IDisposable unite(IEnumerable<System.IDisposable> inners) => IDisposable.create(new DisposeAll(inners));
    [Serializable]
    internal sealed class DisposeAll : FSharpFunc<Unit, Unit>
    {
      public IEnumerable<System.IDisposable> inners;
      [DebuggerNonUserCode]
      internal DisposeAll(IEnumerable<System.IDisposable> inners)
      {
        this.inners = inners;
      }
      public override Unit Invoke(Unit unitVar0) {
        IEnumerable<System.IDisposable> inners = this.inners;
        // Disposes the items in order; an exception from one item stops the rest.
        SeqModule.Iterate<System.IDisposable>(DisposeEach.Instance, inners);
        return null;
      }
    }
    [Serializable]
    internal sealed class DisposeEach : FSharpFunc<System.IDisposable, Unit>
    {
      internal static readonly IDisposable.DisposeEach Instance;
      [DebuggerNonUserCode]
      internal DisposeEach()
      {
      }
      public override Unit Invoke(System.IDisposable p)
      {
        p.Dispose();
        return null;
      }
      static DisposeEach() => Instance = new IDisposable.DisposeEach();
    }
  }
}
