// Stand-in for Xamarin.Forms' Android platform: Forms.Init, the export attributes, Xamarin.Forms.Platform.Android (activity, renderers, effects) and the platform's part in showing pages.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;
using AContext = Android.Content.Context;
using AView = Android.Views.View;
using AButton = Android.Widget.Button;
using AListView = Android.Widget.ListView;

[assembly: ExportRenderer(typeof(Label), typeof(LabelRenderer))]
[assembly: ExportRenderer(typeof(Entry), typeof(EntryRenderer))]
[assembly: ExportRenderer(typeof(Editor), typeof(EditorRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.Image), typeof(ImageRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.Button), typeof(ButtonRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.ListView), typeof(ListViewRenderer))]
[assembly: ExportCell(typeof(Cell), typeof(CellRenderer))]
[assembly: ExportCell(typeof(ViewCell), typeof(ViewCellRenderer))]

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportCellAttribute : HandlerAttribute
    {
        public ExportCellAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static AContext Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// The calling thread becomes the main thread; Device gets the platform's services; the handlers
        /// exported by the app's assemblies (loaded here, as a device loads them at start) are registered.
        /// </summary>
        public static void Init(AContext activity, Bundle bundle)
        {
            Context = activity;
            MainLoop.Attach();
            // ReactiveUI's registration on the phone: its main-thread scheduler is the main loop.
            ReactiveUI.RxApp.MainThreadScheduler = new System.Reactive.Concurrency.SynchronizationContextScheduler(SynchronizationContext.Current);
            Load(activity.GetType().Assembly, new HashSet<string>());
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute) });
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            IsInitialized = true;
        }

        static void Load(Assembly assembly, HashSet<string> seen)
        {
            foreach (var name in assembly.GetReferencedAssemblies().Where(n => seen.Add(n.Name)))
            {
                var referenced = Assembly.Load(name);
                if (referenced.GetReferencedAssemblies().Any(n => n.Name == "Xamarin.Forms.Core"))
                    Load(referenced, seen);
            }
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();
            static readonly HashSet<Timer> timers = new HashSet<Timer>();

            public bool IsInvokeRequired => !MainLoop.IsMainThread;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);

            public Ticker CreateTicker() => new AndroidTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Body => 16,
                NamedSize.Caption => 12,
                NamedSize.Header => 96,
                NamedSize.Title => 24,
                NamedSize.Subtitle => 16,
                _ => 14
            };

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStore();

            /// <summary>No browser on this device: the address goes to the log.</summary>
            public void OpenUriAction(Uri uri) => global::Android.Util.Log.Info("Forms", "Open " + uri);

            public void QuitApplication() { }

            /// <summary>The callback runs on the main loop; it repeats while it returns true.</summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => MainLoop.Post(() =>
                {
                    if (callback())
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else
                        lock (timers) { timers.Remove(timer); timer.Dispose(); }
                }), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                lock (timers) timers.Add(timer);
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }

            /// <summary>A fixed size for native views: the stand-in does not measure text.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 40)));
        }

        /// <summary>The app's private storage (Forms keeps downloaded images there): a folder under the user's local data.</summary>
        sealed class IsolatedStore : IIsolatedStorageFile
        {
            static readonly string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IsolatedStorage");

            static string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        /// <summary>Animations are off on this device, as in its developer options: each one ends at the next turn of the main loop.</summary>
        sealed class AndroidTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer() => MainLoop.Post(SendFinish);

            protected override void DisableTimer() { }
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(720, 1280);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 2;
        }

        sealed class ResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            new AColor((byte)(byte.MaxValue * self.R), (byte)(byte.MaxValue * self.G), (byte)(byte.MaxValue * self.B), (byte)(byte.MaxValue * self.A));
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public class FormsViewGroup : ViewGroup
    {
        public FormsViewGroup(AContext context) : base(context) { }
    }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
    {
        protected VisualElementRenderer() : base(Forms.Context) { }

        protected VisualElementRenderer(AContext context) : base(context) { }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
            if (element != null)
                ((IElementController)element).EffectControlProvider = this;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        /// <summary>The native view follows the element's size, in pixels.</summary>
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.WidthProperty.PropertyName || e.PropertyName == VisualElement.HeightProperty.PropertyName)
            {
                var density = Resources.DisplayMetrics.Density;
                Layout(0, 0, (int)(Element.Width * density), (int)(Element.Height * density));
            }
            OnElementPropertyChanged(sender, e);
        }

        internal virtual AView EffectControl => this;

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                platformEffect.SetContainer(this);
                platformEffect.SetControl(EffectControl);
            }
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer() { }

        protected ViewRenderer(AContext context) : base(context) { }

        public TNativeView Control { get; private set; }

        internal override AView EffectControl => Control;

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        protected virtual TNativeView CreateNativeControl() => default;

        /// <summary>The native view is made for the first element; a text view shows the element's text, and an edit text gives back what is typed.</summary>
        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null || Control != null)
                return;
            var control = CreateNativeControl();
            if (control == null)
                return;
            SetNativeControl(control);
            if (control is EditText edit)
                edit.TextChanged += (s, a) =>
                {
                    if (TextProperty is BindableProperty p && (string)Element.GetValue(p) != edit.Text)
                        ((IElementController)Element).SetValueFromRenderer(p, edit.Text);
                };
            UpdateText();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == TextProperty?.PropertyName)
                UpdateText();
        }

        BindableProperty TextProperty => Element is Label ? Label.TextProperty : Element is InputView ? InputView.TextProperty : Element is Button ? Button.TextProperty : null;

        void UpdateText()
        {
            if (Control is TextView text && TextProperty is BindableProperty p && text.Text != ((string)Element.GetValue(p) ?? ""))
                text.Text = (string)Element.GetValue(p);
        }
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer() { }

        protected override TextView CreateNativeControl() => new TextView(Context);
    }

    public class FormsEditTextBase : EditText
    {
        public FormsEditTextBase(AContext context) : base(context) { }
    }

    public class FormsEditText : FormsEditTextBase
    {
        public FormsEditText(AContext context) : base(context) { }
    }

    public abstract class EditorRendererBase<TControl> : ViewRenderer<Editor, TControl> where TControl : AView { }

    public class EditorRenderer : EditorRendererBase<FormsEditText>
    {
        public EditorRenderer() { }

        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);
    }

    public abstract class EntryRendererBase<TControl> : ViewRenderer<Entry, TControl> where TControl : AView { }

    public class EntryRenderer : EntryRendererBase<FormsEditText>
    {
        public EntryRenderer() { }

        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);
    }

    public class ImageRenderer : ViewRenderer<Image, ImageView>
    {
        public ImageRenderer() { }

        protected override ImageView CreateNativeControl() => new ImageView(Context);
    }

    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        public ButtonRenderer() { }

        protected override AButton CreateNativeControl() => new AButton(Context);
    }

    public class ListViewRenderer : ViewRenderer<ListView, AListView>
    {
        public ListViewRenderer() { }

        protected override AListView CreateNativeControl() => new AListView(Context);
    }

    public class CellRenderer : IRegisterable
    {
        public CellRenderer() { }

        public AView GetCell(Cell item, AView convertView, ViewGroup parent, AContext context)
        {
            item.PropertyChanged += (s, e) => OnCellPropertyChanged(s, e);
            return GetCellCore(item, convertView, parent, context);
        }

        protected virtual AView GetCellCore(Cell item, AView convertView, ViewGroup parent, AContext context) => new LinearLayout(context);

        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public class ViewCellRenderer : CellRenderer
    {
        /// <summary>A row holding the native view of the cell's content.</summary>
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, AContext context)
        {
            var row = new LinearLayout(context);
            var view = ((ViewCell)item).View;
            if (view == null)
                return row;
            Platform.Render(view);
            if (Platform.GetRenderer(view) is IVisualElementRenderer renderer)
                row.AddView(renderer.View);
            return row;
        }
    }

    public abstract class PlatformEffect : PlatformEffect<ViewGroup, AView>
    {
        protected PlatformEffect() { }
    }

    public class FormsAppCompatActivity : Activity
    {
        Application application;
        bool started, sleeping;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
            Platform.Attach(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (started)
                return;
            started = true;
            application?.SendStart();
        }

        /// <summary>The pages show once the activity is in front.</summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (sleeping)
            {
                sleeping = false;
                application?.SendResume();
            }
            Platform.Show();
        }

        protected override void OnPause()
        {
            base.OnPause();
            sleeping = true;
            application?.SendSleep();
        }

        public override void OnBackPressed()
        {
            if (!Platform.SendBackButtonPressed())
                base.OnBackPressed();
        }
    }

    /// <summary>
    /// The platform's part in showing pages: it keeps the pages on the screen (main page, or the top modal page, and the
    /// current page of each container), sends them Appearing and Disappearing as they come and go, and gives each element
    /// the renderer exported for it.
    /// </summary>
    public static class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        static readonly ConditionalWeakTable<Cell, AView> cells = new ConditionalWeakTable<Cell, AView>();
        static readonly ConditionalWeakTable<Element, object> watched = new ConditionalWeakTable<Element, object>();
        static readonly List<Page> shown = new List<Page>();
        static readonly List<Page> modals = new List<Page>();
        static Application app;
        static bool visible, busy, again;

        public static IVisualElementRenderer GetRenderer(VisualElement element) =>
            element != null && renderers.TryGetValue(element, out var renderer) ? renderer : null;

        /// <summary>The native row made for a list cell.</summary>
        public static AView GetCellView(Cell cell) => cells.TryGetValue(cell, out var view) ? view : null;

        internal static IReadOnlyList<Page> Shown => shown;

        /// <summary>The alert dialogs open, the last one in front; a button press answers and closes the front one.</summary>
        internal static readonly List<AlertArguments> Alerts = new List<AlertArguments>();

        internal static void Answer(bool accept)
        {
            var alert = Alerts[Alerts.Count - 1];
            Alerts.Remove(alert);
            alert.SetResult(accept);
        }

        internal static void Attach(Application application)
        {
            app = application;
            application.NavigationProxy.Inner = new ModalNavigation();
            MessagingCenter.Subscribe<Page, AlertArguments>(application, Page.AlertSignalName, (page, alert) => Alerts.Add(alert));
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage))
                    return;
                modals.Clear();
                Refresh();
            };
        }

        internal static void Show()
        {
            visible = true;
            Refresh();
        }

        internal static bool SendBackButtonPressed()
        {
            if (modals.Count == 0)
                return app?.MainPage?.SendBackButtonPressed() ?? false;
            if (!modals[modals.Count - 1].SendBackButtonPressed())
                app.NavigationProxy.PopModalAsync();
            return true;
        }

        static void Refresh()
        {
            if (!visible || app == null)
                return;
            if (busy)
            {
                again = true;
                return;
            }
            busy = true;
            try
            {
                do
                {
                    again = false;
                    Update();
                }
                while (again);
            }
            finally
            {
                busy = false;
            }
        }

        /// <summary>Pages gone get Disappearing (innermost first); new ones get their renderers, then Appearing (outermost first).</summary>
        static void Update()
        {
            var now = new List<Page>();
            Collect(modals.LastOrDefault() ?? app.MainPage, now);
            foreach (var page in Enumerable.Reverse(shown).Where(p => !now.Contains(p)).ToList())
            {
                shown.Remove(page);
                ((IPageController)page).SendDisappearing();
            }
            foreach (var page in now)
                Render(page);
            foreach (var page in now)
            {
                if (again)
                    return;
                if (shown.Contains(page))
                    continue;
                shown.Add(page);
                ((IPageController)page).SendAppearing();
            }
        }

        static void Collect(Page page, List<Page> pages)
        {
            if (page == null)
                return;
            pages.Add(page);
            if (page is FlyoutPage flyout)
            {
                Collect(flyout.Flyout, pages);
                Collect(flyout.Detail, pages);
            }
            else if (page is IPageContainer<Page> container)
                Collect(container.CurrentPage, pages);
        }

        /// <summary>Gives the element and its content (not the pages it holds) their renderers, now and as content is added.</summary>
        internal static void Render(Element element)
        {
            if (element is VisualElement visual && GetRenderer(visual) == null
                && Registrar.Registered.GetHandlerTypeForObject(visual) is Type type && typeof(IVisualElementRenderer).IsAssignableFrom(type))
            {
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(type);
                renderers.Add(visual, renderer);
                renderer.SetElement(visual);
            }
            if (element is VisualElement shownElement)
                shownElement.IsPlatformEnabled = true;
            if (watched.TryGetValue(element, out _))
                return;
            watched.Add(element, null);
            if (element is Page page)
                page.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName is "CurrentPage" or "Detail" or "Flyout" or "Master")
                        Refresh();
                };
            element.ChildAdded += (s, e) =>
            {
                if (!(e.Element is Page))
                    Render(e.Element);
            };
            foreach (var child in ((IElementController)element).LogicalChildren.Where(c => !(c is Page)).ToList())
                Render(child);
            if (element is ITemplatedItemsView<Cell> list)
            {
                RenderCells(list);
                ((INotifyCollectionChanged)list.TemplatedItems).CollectionChanged += (s, e) => RenderCells(list);
            }
        }

        static void RenderCells(ITemplatedItemsView<Cell> list)
        {
            var parent = (GetRenderer((VisualElement)list) as ListViewRenderer)?.Control;
            foreach (var cell in list.TemplatedItems.ToList())
            {
                if (cells.TryGetValue(cell, out _) || !(Registrar.Registered.GetHandlerTypeForObject(cell) is Type type) || !typeof(CellRenderer).IsAssignableFrom(type))
                    continue;
                var view = ((CellRenderer)Activator.CreateInstance(type)).GetCell(cell, null, parent, Forms.Context);
                cells.Add(cell, view);
                parent?.AddView(view);
            }
        }

        /// <summary>Modal pages at the application's level; page-to-page navigation needs a NavigationPage, as on Android.</summary>
        sealed class ModalNavigation : INavigation
        {
            public IReadOnlyList<Page> ModalStack => modals;

            public IReadOnlyList<Page> NavigationStack => Array.Empty<Page>();

            public Task PushModalAsync(Page page) => PushModalAsync(page, true);

            public Task PushModalAsync(Page page, bool animated)
            {
                modals.Add(page);
                Refresh();
                return Task.CompletedTask;
            }

            public Task<Page> PopModalAsync() => PopModalAsync(true);

            public Task<Page> PopModalAsync(bool animated)
            {
                var page = modals[modals.Count - 1];
                modals.RemoveAt(modals.Count - 1);
                Refresh();
                return Task.FromResult(page);
            }

            public void InsertPageBefore(Page page, Page before) => throw NotGlobal();

            public void RemovePage(Page page) => throw NotGlobal();

            public Task<Page> PopAsync() => throw NotGlobal();

            public Task<Page> PopAsync(bool animated) => throw NotGlobal();

            public Task PopToRootAsync() => throw NotGlobal();

            public Task PopToRootAsync(bool animated) => throw NotGlobal();

            public Task PushAsync(Page page) => throw NotGlobal();

            public Task PushAsync(Page page, bool animated) => throw NotGlobal();

            static InvalidOperationException NotGlobal() => new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }
    }
}
