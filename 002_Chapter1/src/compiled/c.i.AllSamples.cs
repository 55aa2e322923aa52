/*
 * Builds, during type initialization, the ordered list of the ten chapter samples. Each sample
 * pairs a solid-color icon, a title string and a spawn function that takes a parent node and a
 * CompositeDisposable. The two icons are made first, then the samples are collected in display
 * order, and the finished list is passed through Numbering with each sample's index.
 */
#nullable disable
namespace Chapter1.Startup
{
    internal static class AllSamples
    {
        /// <summary>
        /// Ten samples in insertion order, after Numbering has been applied with indices 0 through
        /// 9.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::Microsoft.FSharp.Collections.FSharpList<global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>> all;

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static int initCounter;

        /// <summary>
        /// Runs once before first use of the class, so the icons and the list are built a single
        /// time and shared.
        /// </summary>
        static AllSamples()
        {
            Chapter1.AllSamples.Numbering numbering = global::Chapter1.AllSamples.Numbering.Instance;
            // Collects samples in the order they are added; Close turns them into an immutable
            // list.
            global::Microsoft.FSharp.Core.CompilerServices.ListCollector<global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>> collector = new global::Microsoft.FSharp.Core.CompilerServices.ListCollector<global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>>();
            global::Godot.ImageTexture greenIcon;
            global::Godot.Color color;
            global::Godot.Color greenBase = Godot.Colors.White;
            // Lerp at weight 0.8 takes each channel as white plus 80% of the way to dark green, so
            // the color is mostly dark green lightened by a fifth of white.
            color = greenBase.Lerp(Godot.Colors.DarkGreen, 0.8f);
            // A 24 by 24 float RGBA image without mipmaps, filled entirely with the single color.
            global::Godot.Image image = Godot.Image.CreateEmpty(24, 24, false, global::Godot.Image.Format.Rgbaf);
            image.Fill(color);
            greenIcon = Godot.ImageTexture.CreateFromImage(image);
            global::Godot.ImageTexture redIcon;
            global::Godot.Color redBase = Godot.Colors.White;
            // color and image are reassigned here for the red icon; the green texture was already
            // made from the earlier image.
            color = redBase.Lerp(Godot.Colors.DarkRed, 0.8f);
            image = Godot.Image.CreateEmpty(24, 24, false, global::Godot.Image.Format.Rgbaf);
            image.Fill(color);
            redIcon = Godot.ImageTexture.CreateFromImage(image);
            // Every entry uses the same spawn-function shape: given a node and a
            // CompositeDisposable, a sample builds its content under that node and registers its
            // subscriptions there.
            collector.Add(new global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>(greenIcon, "Спрайтшиты", global::Chapter1.AllSamples.SpawnSample0.Instance));
            collector.Add(new global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>(greenIcon, "Управляем через subscribe", global::Chapter1.AllSamples.SpawnSample1.Instance));
            collector.Add(new global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>(greenIcon, "Управляем через 'Bind", global::Chapter1.AllSamples.SpawnSample2.Instance));
            collector.Add(new global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>(greenIcon, "Проецируем вовне", global::Chapter1.AllSamples.SpawnSample3.Instance));
            // Entries pick either the green or the red icon; the list keeps the order in which the
            // entries are added.
            collector.Add(new global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>(redIcon, "Проецируем по требованию", global::Chapter1.AllSamples.SpawnSample4.Instance));
            collector.Add(new global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>(redIcon, "Изучаем проекцию детально", global::Chapter1.AllSamples.SpawnSample5.Instance));
            collector.Add(new global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>(greenIcon, "Кешируем прогресс", global::Chapter1.AllSamples.SpawnSample6.Instance));
            collector.Add(new global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>(greenIcon, "Кешируем всю модель", global::Chapter1.AllSamples.SpawnSample7.Instance));
            collector.Add(new global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>(redIcon, "Оптимизируем наивно", global::Chapter1.AllSamples.SpawnSample8.Instance));
            // The last entry spawns the sample whose units are built from cached signals.
            collector.Add(new global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>(greenIcon, "Оптимизируем правильно", global::Chapter1.AllSamples.SpawnSample9.Instance));
            // MapIndexed passes each sample with its zero-based position to Numbering, e.g. the
            // first sample with 0 and the tenth with 9, and keeps the list order.
            all = global::Microsoft.FSharp.Collections.ListModule.MapIndexed<global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>, global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>>((global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>, global::Chapter1.Sample<global::Godot.ImageTexture, string, global::Microsoft.FSharp.Core.FSharpFunc<global::Godot.Node, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Reactive.Disposables.CompositeDisposable, global::Microsoft.FSharp.Core.Unit>>>>>) numbering, collector.Close());
        }
    }
}
