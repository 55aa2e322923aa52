/*
 * Builds a sample browser in Godot: an item list on the left and a slot on the right that shows
 * the selected sample's node tree. Each sample gets a control panel with a restart button and F5
 * key, and its spawn function runs into a fresh child node on creation and again on every restart.
 * A Subject<int> of selected ids decides which sample root is attached to the slot, and both list
 * clicks and number hotkeys feed it. A shared flag toggled by H hides every panel. Subscriptions,
 * subjects and nodes go into one CompositeDisposable that is disposed when the Ready node leaves
 * the tree.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ObservableModule = FSharp.Control.Reactive.ObservableModule;
using Godot;
using Godot.Implements;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Chapter1
{
    using SampleItem = Sample<ImageTexture, string, FSharpFunc<Node, FSharpFunc<CompositeDisposable, Unit>>>;
    using SampleEntry = SampleControl<int, string, FSharpFunc<Unit, Unit>, Node>;

    public static partial class AllSamples
    {
        public static FSharpList<SampleItem> samples
        {
            get { return Startup.AllSamples.all; }
        }

        public static void initWhenReady(Node main)
        {
            // Building the browser waits for Utils.GD.whenReady on main; the Ready child then
            // builds the UI in its own _Ready.
            Utils.GD.whenReady(main, FuncConvert.FromAction(() =>
                main.AddChild(new Ready(main, new CompositeDisposable()), false, Node.InternalMode.Disabled)));
        }

        internal sealed class Ready : Node
        {
            internal Node main;
            internal CompositeDisposable disposables;
            internal ItemList itemList = new ItemList();
            internal Subject<int> selected = new Subject<int>();
            /// <summary>
            /// The flag starts false, and panels are visible while it is false because CreateEntry
            /// binds visibility to its negation.
            /// </summary>
            internal Hotkey<Key, BehaviorSubject<bool>> hideHud = new Hotkey<Key, BehaviorSubject<bool>>(Key.H, new BehaviorSubject<bool>(false));
            /// <summary>
            /// Filled in _Ready; each entry is paired with the key Key0 plus its list index.
            /// </summary>
            internal FSharpList<Tuple<SampleEntry, Key>> hotkeys;

            internal Ready(Node main, CompositeDisposable disposables)
            {
                this.main = main;
                this.disposables = disposables;
            }

            public override void _Ready()
            {
                // Both subjects go into the shared bag so that _ExitTree disposes them with
                // everything else.
                disposables.Add(selected);
                disposables.Add(hideHud.Value);
                var sampleSlot = new Control();
                Utils.SetExpand(sampleSlot, Vector2.One);
                itemList.CustomMinimumSize = Vector2.Right * 300f;
                // CreateEntry runs once per sample in list order on an empty ItemList, so each
                // entry's id equals its index in samples, which is the same index MapIndexed uses
                // for hotkeys.
                FSharpList<SampleEntry> entries = ListModule.Map(FuncConvert.FromFunc<SampleItem, SampleEntry>(item =>
                    CreateEntry(disposables, itemList, hideHud, sampleSlot, selected, item)), samples);
                hotkeys = ListModule.MapIndexed(FuncConvert.FromFunc<int, SampleEntry, Tuple<SampleEntry, Key>>(WithHotkey), entries);
                Signals.OnItemSelected(itemList, Signals.HandleSignal<ItemList, long>(disposables,
                    FuncConvert.FromAction<ItemList, long>((_, index) => Select(selected, index))));
                var browser = Utils.NodeExt.WithChildren<HBoxContainer, Control>(new HBoxContainer(),
                    ListModule.OfArray(new Control[] { itemList, sampleSlot }));
                Utils.DisposeWith(browser, disposables);
                main.AddChild(browser, false, Node.InternalMode.Disabled);
                // ItemList.Select does not emit item_selected, so the first sample is also pushed
                // into selected by hand.
                itemList.Select(0, true);
                Select(selected, 0);
            }

            public override void _UnhandledKeyInput(InputEvent ev)
            {
                // The direct cast relies on _UnhandledKeyInput receiving only key events.
                var key = (InputEventKey)ev;
                // Key releases and auto-repeat echoes are ignored, so holding a key toggles or
                // selects only once.
                if (!key.Pressed || key.Echo)
                {
                    return;
                }
                if (key.Keycode == hideHud.Key)
                {
                    // BehaviorSubject.Value holds the last value pushed, so this flips the current
                    // state.
                    hideHud.Value.OnNext(Not(hideHud.Value.Value));
                }
                FSharpOption<Tuple<SampleEntry, Key>> hotkey = ListModule.TryFind(
                    FuncConvert.FromFunc<Tuple<SampleEntry, Key>, bool>(pair => MatchesKey(key, pair)), hotkeys);
                // An F# None option is null here, so null means that no hotkey matched.
                if (hotkey != null)
                {
                    // This is set by hand for the same reason as in _Ready: Select on the list
                    // does not raise the signal.
                    itemList.Select(hotkey.Value.Item1.Id, true);
                    Select(selected, hotkey.Value.Item1.Id);
                }
            }

            public override void _ExitTree()
            {
                Utils.DisposeSafely(disposables);
            }
        }

        internal static void OnRestartKeyInput(Implement_UnhandledKeyInput self, InputEvent ev, Subject<Unit> restart)
        {
            var key = (InputEventKey)ev;
            // Each press of F5 restarts the sample whose panel holds this handler.
            if (key.Keycode == Key.F5 && key.Pressed && !key.Echo)
            {
                restart.OnNext(null);
            }
        }

        internal static SampleItem Numbered(int index, SampleItem item)
        {
            // For example, index 3 and name "Foo" give "3. Foo"; the icon and spawn function are
            // kept.
            string name = $"{index}. {item.Name}";
            return new SampleItem(item.Icon, name, item.Spawn);
        }

        internal static bool Not(bool value)
        {
            return !value;
        }

        internal static SampleEntry CreateEntry(
            CompositeDisposable disposables,
            ItemList itemList,
            Hotkey<Key, BehaviorSubject<bool>> hideHud,
            Node sampleSlot,
            Subject<int> selected,
            SampleItem item)
        {
            // One restart stream per sample, fed by the button, the F5 node and the function
            // stored in the returned entry.
            var restart = new Subject<Unit>();
            disposables.Add(restart);

            var sampleRoot = new Node();
            Utils.DisposeWith(sampleRoot, disposables);

            var vbox = new VBoxContainer();
            vbox.CustomMinimumSize = Vector2.Right * 300f;

            var title = new Label();
            title.Text = $"Управление примером:\n{item.Name}";
            title.HorizontalAlignment = HorizontalAlignment.Center;

            var restartButton = new Button();
            restartButton.Text = "Перезапустить (F5)";
            restartButton.FocusMode = Control.FocusModeEnum.None;
            Signals.OnPressed(restartButton, Signals.HandleSignal<BaseButton, Unit>(disposables,
                FuncConvert.FromAction<BaseButton, Unit>((_, __) => restart.OnNext(null))));

            // This node sits inside the sample's root, which is in the tree only while the sample
            // is selected, so F5 only restarts the visible sample.
            var keyInput = Utils.GD.Implements._unhandledKeyInput(
                FuncConvert.FromAction<Implement_UnhandledKeyInput, InputEvent>((self, ev) => OnRestartKeyInput(self, ev, restart)));

            var filledBox = Utils.NodeExt.WithChildren<VBoxContainer, Node>(vbox,
                ListModule.OfArray(new Node[] { title, restartButton, keyInput }));
            var margin = new Utils1.Margin(10).Wrap(filledBox);

            var panel = new PanelContainer();
            Utils.SetExpand(panel, Vector2.Right);
            BehaviorSubject<bool> hidden = hideHud.Value;
            Utils2.BindVisible(panel, Utils2.BindTo<bool>(disposables,
                ObservableModule.map(FuncConvert.FromFunc<bool, bool>(Not), hidden)));
            var centered = Utils.ControlExts.GrowToCenter(panel);
            centered.AddChild(margin, false, Node.InternalMode.Disabled);

            Node root = Utils.NodeExt.WithChildren<Node, PanelContainer>(sampleRoot,
                ListModule.OfArray(new[] { centered }));

            int id = itemList.AddItem(item.Name, item.Icon, true);

            // Each selected id becomes a check of whether it equals this entry's id, and repeats
            // are dropped. Leading falses are skipped so that RemoveChild is never called before
            // the root was first added. For ids 2, 0, 1 and entry 1, the stream is false, false,
            // true, and only true comes out.
            IObservable<bool> isSelected = ObservableModule.skipWhile(
                FuncConvert.FromFunc<bool, bool>(Not),
                ObservableModule.map(FuncConvert.FromFunc<int, bool>(p => p == id), Utils6.asObservable(selected))
                    .DistinctUntilChanged());
            disposables.Add(ObservableModule.subscribe(FuncConvert.FromAction<bool>(on =>
            {
                if (on)
                {
                    sampleSlot.AddChild(root, false, Node.InternalMode.Disabled);
                }
                else
                {
                    sampleSlot.RemoveChild(root);
                }
            }), isSelected));

            // The sample is spawned right away, even before it is shown, with its own child bag of
            // the shared disposables.
            CompositeDisposable local = Signals.CreateChildDisposable(disposables);
            Node current = new Node();
            root.AddChild(current, false, Node.InternalMode.Disabled);
            FSharpFunc<Node, CompositeDisposable>.InvokeFast(item.Spawn, current, local);

            // On restart the previous bag is disposed first, which ends whatever that run
            // registered. Then the spawn runs again into a new node and a new child bag.
            disposables.Add(ObservableModule.subscribe(FuncConvert.FromAction<Unit>(_ =>
            {
                Utils.DisposeSafely(local);
                local = Signals.CreateChildDisposable(disposables);
                Node fresh = new Node();
                root.AddChild(fresh, false, Node.InternalMode.Disabled);
                current = fresh;
                FSharpFunc<Node, CompositeDisposable>.InvokeFast(item.Spawn, current, local);
            }), Utils6.asObservable(restart)));

            // The entry exposes the list id, name, a restart trigger and the root that the
            // selection subscription attaches.
            return new SampleEntry(id, item.Name, FuncConvert.FromAction<Unit>(ev => restart.OnNext(ev)), root);
        }

        internal static void Select(Subject<int> selected, long id)
        {
            // ItemList signals deliver a long, which is narrowed to the int ids used by the
            // entries.
            selected.OnNext((int)id);
        }

        internal static Tuple<SampleEntry, Key> WithHotkey(int index, SampleEntry entry)
        {
            // Index 0 maps to Key0 and index 3 to Key3, because the Key values for the digit keys
            // are consecutive.
            return new Tuple<SampleEntry, Key>(entry, Key.Key0 + index);
        }

        internal static bool MatchesKey(InputEventKey ev, Tuple<SampleEntry, Key> pair)
        {
            Key key = pair.Item2;
            return ev.Keycode == key;
        }
    }
}
