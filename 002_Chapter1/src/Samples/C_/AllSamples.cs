using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using FSharp.Control.Reactive;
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
            get { return allSamples; }
        }

        public static void initWhenReady(Node main)
        {
            Utils.GD.whenReady(main, FuncConvert.FromAction(() =>
                main.AddChild(new Ready(main, new CompositeDisposable()), false, Node.InternalMode.Disabled)));
        }

        private static void Additional(Node node, CompositeDisposable disposables, Func<Node, CompositeDisposable, Node> callback)
        {
            Utils.GD.whenReady(node, FuncConvert.FromAction(() =>
                node.AddChild(callback(node, disposables), false, Node.InternalMode.Disabled)));
        }

        private static void a_FileContent(Node node, CompositeDisposable disposables)
        {
            Additional(node, disposables, (n, d) => A_FileContent(n, d));
        }

        private static void a_FileExists(Node node, CompositeDisposable disposables)
        {
            Additional(node, disposables, (n, d) => A_FileExists(n, d));
        }

        private static void a_ResourceLoadFromUID(Node node, CompositeDisposable disposables)
        {
            Additional(node, disposables, (n, d) => A_ResourceLoadFromUID(n, d));
        }

        private static void a_ResourceLoadFromFilePath(Node node, CompositeDisposable disposables)
        {
            Additional(node, disposables, (n, d) => A_ResourceLoadFromFilePath(n, d));
        }

        private static void a_ResourceSave(Node node, CompositeDisposable disposables)
        {
            Additional(node, disposables, (n, d) => A_ResourceSave(n, d));
        }

        private static void a_ResourceSaveToFilePath(Node node, CompositeDisposable disposables)
        {
            Additional(node, disposables, (n, d) => A_ResourceSaveToFilePath(n, d));
        }

        private static void a_ResourceLoadedFromFilePath(Node node, CompositeDisposable disposables)
        {
            Additional(node, disposables, (n, d) => A_ResourceLoadedFromFilePath(n, d));
        }

        private static void a_ResourceSetPath(Node node, CompositeDisposable disposables)
        {
            Additional(node, disposables, (n, d) => A_ResourceSetPath(n, d));
        }

        private static void a_ResourceGetPathGetRID(Node node, CompositeDisposable disposables)
        {
            Additional(node, disposables, (n, d) => A_ResourceGetPathGetRID(n, d));
        }

        private static void a_ResourceCustom(Node node, CompositeDisposable disposables)
        {
            Additional(node, disposables, (n, d) => A_ResourceCustom(n, d));
        }

        internal static SampleItem Numbered(int index, SampleItem item)
        {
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
            var restart = new Subject<Unit>();
            disposables.Add(restart);

            var sampleRoot = new Node();
            Utils.FreeOnDispose(sampleRoot, disposables);

            var vbox = new VBoxContainer();
            vbox.CustomMinimumSize = Vector2.Right * 300f;

            var title = new Label();
            title.Text = $"Управление примером:\n{item.Name}";
            title.HorizontalAlignment = HorizontalAlignment.Center;

            var restartButton = new Button();
            restartButton.Text = "Перезапустить (F5)";
            restartButton.FocusMode = Control.FocusModeEnum.None;
            Signals.OnPressed(restartButton, Signals.Handler<BaseButton, Unit>(disposables,
                FuncConvert.FromAction<BaseButton, Unit>((_, __) => restart.OnNext(null))));

            var keyInput = Utils.GD.Implements._unhandledKeyInput(
                FuncConvert.FromAction<Implement_UnhandledKeyInput, InputEvent>((self, ev) => OnRestartKeyInput(self, ev, restart)));

            var filledBox = Utils.NodeExt.WithChildren<VBoxContainer, Node>(vbox,
                ListModule.OfArray(new Node[] { title, restartButton, keyInput }));
            var margin = new Utils1.Margin(10).Wrap(filledBox);

            var panel = new PanelContainer();
            Utils.SetExpand(panel, Vector2.Right);
            BehaviorSubject<bool> hidden = hideHud.Value;
            Utils2.BindVisible(panel, Utils2.Track<bool>(disposables,
                ObservableModule.map(FuncConvert.FromFunc<bool, bool>(Not), hidden)));
            var centered = Utils.ControlExts.GrowToCenter(panel);
            centered.AddChild(margin, false, Node.InternalMode.Disabled);

            Node root = Utils.NodeExt.WithChildren<Node, PanelContainer>(sampleRoot,
                ListModule.OfArray(new[] { centered }));

            int id = itemList.AddItem(item.Name, item.Icon, true);

            IObservable<bool> isSelected = ObservableModule.skipWhile(
                FuncConvert.FromFunc<bool, bool>(Not),
                ObservableModule.map(FuncConvert.FromFunc<int, bool>(p => p == id), Utils6.AsObservable(selected))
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

            CompositeDisposable local = Signals.NestedDisposables(disposables);
            Node current = new Node();
            root.AddChild(current, false, Node.InternalMode.Disabled);
            FSharpFunc<Node, CompositeDisposable>.InvokeFast(item.Spawn, current, local);

            disposables.Add(ObservableModule.subscribe(FuncConvert.FromAction<Unit>(_ =>
            {
                Utils.Dispose(local);
                local = Signals.NestedDisposables(disposables);
                Node fresh = new Node();
                root.AddChild(fresh, false, Node.InternalMode.Disabled);
                current = fresh;
                FSharpFunc<Node, CompositeDisposable>.InvokeFast(item.Spawn, current, local);
            }), Utils6.AsObservable(restart)));

            return new SampleEntry(id, item.Name, FuncConvert.FromAction<Unit>(ev => restart.OnNext(ev)), root);
        }

        internal static void Select(Subject<int> selected, long id)
        {
            selected.OnNext((int)id);
        }

        internal static Tuple<SampleEntry, Key> WithHotkey(int index, SampleEntry entry)
        {
            return new Tuple<SampleEntry, Key>(entry, Key.Key0 + index);
        }

        internal static bool MatchesKey(InputEventKey ev, Tuple<SampleEntry, Key> pair)
        {
            Key key = pair.Item2;
            return ev.Keycode == key;
        }
    }
}
