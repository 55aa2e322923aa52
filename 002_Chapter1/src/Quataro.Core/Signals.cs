/*
 * Wraps Godot node events as F# curried handlers so that each connection can be undone through a
 * disposable. A SignalHandler.Main pairs a trigger function with a ConsumeSub sink, and the
 * factory methods decide where that sink stores its subscriptions: in a given CompositeDisposable,
 * in a child of it, or in an unattached one. Each On* method connects one event to the trigger,
 * then hands the matching disconnect action to ConsumeSub. Disposing the composite that received
 * these actions detaches every event wired through that handler.
 */
using System;
using System.Reactive.Disposables;
using Godot;
using Microsoft.FSharp.Core;

/// <summary>
/// Connects Godot signals to curried handlers and keeps the subscriptions in a CompositeDisposable.
/// </summary>
public static class Signals
{
    /// Make another CompositeDisposable, add it to the current one and return it.
    /// Disposing the returned one removes it from the current one again.
    public static CompositeDisposable CreateChildDisposable(CompositeDisposable parent)
    {
        var child = new CompositeDisposable();
        parent.Add(child);
        // The child holds the action that removes it, so this runs when the child itself is
        // disposed. A parent that outlives many short-lived children therefore does not keep
        // collecting disposed ones.
        child.Add(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { parent.Remove(child); })));
        return child;
    }

    public static SignalHandler.Main<TNode, TMessage> HandleSignal<TNode, TMessage>(CompositeDisposable disposables, FSharpFunc<TNode, FSharpFunc<TMessage, Unit>> trigger)
    {
        // Subscriptions go straight into the caller's composite, so the connections stay live
        // until that composite is disposed. Firing the signal does not end them.
        return new SignalHandler.Main<TNode, TMessage>(trigger, FuncConvert.FromAction<System.IDisposable>(item => disposables.Add(item)));
    }

    public static SignalHandler.Main<TNode, TMessage> HandleSignalOnce<TNode, TMessage>(CompositeDisposable disposables, FSharpFunc<TNode, FSharpFunc<TMessage, Unit>> trigger)
    {
        // A child is used so that one firing can release this handler's subscriptions without
        // disposing anything else in the caller's composite.
        var child = CreateChildDisposable(disposables);
        return new SignalHandler.Main<TNode, TMessage>(
            FuncConvert.FromAction<TNode, TMessage>((node, message) =>
            {
                // The trigger runs before the child is disposed, so it sees the event while still
                // connected. For example, if this handler was passed to both OnMouseEntered and
                // OnMouseExited, the first of those events to fire disconnects both.
                FSharpFunc<TNode, TMessage>.InvokeFast(trigger, node, message);
                child.Dispose();
            }),
            FuncConvert.FromAction<System.IDisposable>(item => child.Add(item)));
    }

    public static void OnReady(Node node, SignalHandler.Main<Node, Unit> value)
    {
        // The delegate is stored in a local so that the unsubscribe below removes this exact
        // instance. Unit is passed as null because that is how F# represents the unit value.
        Action handler = () => FSharpFunc<Node, Unit>.InvokeFast(value.Trigger, node, null);
        node.Ready += handler;
        // The event is connected before ConsumeSub receives the disconnect action. Disposing the
        // receiving composite therefore undoes this subscription.
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { node.Ready -= handler; })));
    }

    public static void OnDraw(CanvasItem item, SignalHandler.Main<CanvasItem, Unit> value)
    {
        Action handler = () => FSharpFunc<CanvasItem, Unit>.InvokeFast(value.Trigger, item, null);
        item.Draw += handler;
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { item.Draw -= handler; })));
    }

    public static void OnGuiInput(Control control, SignalHandler.Main<Control, InputEvent> value)
    {
        // This delegate forwards the InputEvent as the message, unlike the parameterless events,
        // which pass unit.
        Control.GuiInputEventHandler handler = ev => FSharpFunc<Control, InputEvent>.InvokeFast(value.Trigger, control, ev);
        control.GuiInput += handler;
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { control.GuiInput -= handler; })));
    }

    public static void OnItemRectChanged(Control control, SignalHandler.Main<Control, Unit> value)
    {
        Action handler = () => FSharpFunc<Control, Unit>.InvokeFast(value.Trigger, control, null);
        control.ItemRectChanged += handler;
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { control.ItemRectChanged -= handler; })));
    }

    public static void OnMouseEntered(Control control, SignalHandler.Main<Control, Unit> value)
    {
        Action handler = () => FSharpFunc<Control, Unit>.InvokeFast(value.Trigger, control, null);
        control.MouseEntered += handler;
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { control.MouseEntered -= handler; })));
    }

    public static void OnMouseExited(Control control, SignalHandler.Main<Control, Unit> value)
    {
        Action handler = () => FSharpFunc<Control, Unit>.InvokeFast(value.Trigger, control, null);
        control.MouseExited += handler;
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { control.MouseExited -= handler; })));
    }

    public static void OnPressed(BaseButton button, SignalHandler.Main<BaseButton, Unit> value)
    {
        Action handler = () => FSharpFunc<BaseButton, Unit>.InvokeFast(value.Trigger, button, null);
        button.Pressed += handler;
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { button.Pressed -= handler; })));
    }

    public static void OnToggled(BaseButton button, SignalHandler.Main<BaseButton, Unit> value)
    {
        // The toggled state argument is discarded, and the trigger receives unit. Handlers must
        // read the button's state themselves if they need it.
        BaseButton.ToggledEventHandler handler = _ => FSharpFunc<BaseButton, Unit>.InvokeFast(value.Trigger, button, null);
        button.Toggled += handler;
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { button.Toggled -= handler; })));
    }

    public static void OnButtonDown(BaseButton button, SignalHandler.Main<BaseButton, Unit> value)
    {
        Action handler = () => FSharpFunc<BaseButton, Unit>.InvokeFast(value.Trigger, button, null);
        button.ButtonDown += handler;
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { button.ButtonDown -= handler; })));
    }

    public static void OnButtonUp(BaseButton button, SignalHandler.Main<BaseButton, Unit> value)
    {
        Action handler = () => FSharpFunc<BaseButton, Unit>.InvokeFast(value.Trigger, button, null);
        button.ButtonUp += handler;
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { button.ButtonUp -= handler; })));
    }

    public static void OnConfirmed(ConfirmationDialog dialog, SignalHandler.Main<ConfirmationDialog, Unit> value)
    {
        Action handler = () => FSharpFunc<ConfirmationDialog, Unit>.InvokeFast(value.Trigger, dialog, null);
        dialog.Confirmed += handler;
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { dialog.Confirmed -= handler; })));
    }

    public static void OnCanceled(ConfirmationDialog dialog, SignalHandler.Main<ConfirmationDialog, Unit> value)
    {
        Action handler = () => FSharpFunc<ConfirmationDialog, Unit>.InvokeFast(value.Trigger, dialog, null);
        dialog.Canceled += handler;
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { dialog.Canceled -= handler; })));
    }

    public static void OnItemSelected(ItemList list, SignalHandler.Main<ItemList, long> value)
    {
        // The selected index arrives as a long and is forwarded unchanged as the message.
        ItemList.ItemSelectedEventHandler handler = index => FSharpFunc<ItemList, long>.InvokeFast(value.Trigger, list, index);
        list.ItemSelected += handler;
        value.ConsumeSub.Invoke(AutoUtils.IDisposable.create(FuncConvert.FromAction(() => { list.ItemSelected -= handler; })));
    }

    public static class IDisposable
    {
        public static SignalHandler.Main<TNode, TMessage> handleSignalOneTime<TNode, TMessage>(FSharpFunc<TNode, FSharpFunc<TMessage, Unit>> trigger)
        {
            // This composite has no parent, so nothing outside can dispose it. Its subscriptions
            // are released only when the signal fires once; if it never fires, they stay
            // connected.
            var child = new CompositeDisposable();
            return new SignalHandler.Main<TNode, TMessage>(
                FuncConvert.FromAction<TNode, TMessage>((node, message) =>
                {
                    FSharpFunc<TNode, TMessage>.InvokeFast(trigger, node, message);
                    // After this call, items that ConsumeSub adds to the child are disposed as
                    // soon as they are added, under CompositeDisposable's rules for a disposed
                    // instance.
                    child.Dispose();
                }),
                FuncConvert.FromAction<System.IDisposable>(item => child.Add(item)));
        }
    }

    public static class SignalHandler
    {
        /// <summary>
        /// This is an immutable pair. Trigger is the curried callback that receives the source node
        /// and a message, and ConsumeSub decides where each connection's disposable is kept.
        /// </summary>
        public sealed class Main<node, message>
        {
            public FSharpFunc<node, FSharpFunc<message, Unit>> Trigger { get; }

            /// <summary>
            /// The On* methods call this once per connection with an IDisposable that undoes it.
            /// Where that disposable ends up depends on which factory built this handler.
            /// </summary>
            public FSharpFunc<System.IDisposable, Unit> ConsumeSub { get; }

            public Main(FSharpFunc<node, FSharpFunc<message, Unit>> trigger, FSharpFunc<System.IDisposable, Unit> consumeSub)
            {
                Trigger = trigger;
                ConsumeSub = consumeSub;
            }

            public override string ToString()
            {
                // F#'s "%+A" structured formatting is used, which prints the record's fields
                // rather than only the type name.
                return ExtraTopLevelOperators.PrintFormatToString(
                    new PrintfFormat<FSharpFunc<Main<node, message>, string>, Unit, string, string, Main<node, message>>("%+A"))
                    .Invoke(this);
            }
        }
    }
}
