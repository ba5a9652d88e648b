// Stands in for the phone's Xamarin.Forms platform (the Android renderer and its services): one main-thread loop,
// timers, the animation ticker, named sizes, system resources, IPlatformImplement, and the renderer's page work
// (Appearing/Disappearing when MainPage is set, on push/pop, modal push/pop, tab change).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZENTETOR.APP.Interfaces;

namespace ZENTETOR.Host
{
    public class Platform : IPlatformServices, ISystemResourcesProvider, IPlatformImplement
    {
        /// <summary>What IPlatformImplement.CloseApp (and Application.Quit) does; tests replace it.</summary>
        public static Action OnCloseApp = () => Environment.Exit(0);

        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly ConditionalWeakTable<Page, object> hooked = new ConditionalWeakTable<Page, object>();
        static readonly HttpClient http = new HttpClient();
        static Thread ui;
        static Application started;
        static Page shownMain;

        public static void Init()
        {
            if (ui != null) return;
            var platform = new Platform();
            Device.PlatformServices = platform;
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
            DependencyService.RegisterSingleton<IPlatformImplement>(platform);
            ui = new Thread(Loop) { IsBackground = true, Name = "main" };
            ui.Start();
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LoopContext());
            foreach (var action in queue.GetConsumingEnumerable()) Run(action);
        }

        /// <summary>Runs the queued work now (a dialog waiting on the main loop keeps it going).</summary>
        public static void RunPending()
        {
            if (Thread.CurrentThread != ui) return;
            while (queue.TryTake(out var action)) Run(action);
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.WriteLine("[error] " + e); }
        }

        /// <summary>Runs f on the main loop and waits for its result (inline when already there).</summary>
        public static T Invoke<T>(Func<T> f)
        {
            if (Thread.CurrentThread == ui) return f();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try { result = f(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public static void Invoke(Action a) => Invoke<object>(() => { a(); return null; });

        public static void Post(Action a) => queue.Add(a);

        class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        class HostDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// The screen here is fixed at 1080 by 1920 pixels, 360 by 640 scaled, with factor 3,
            /// whatever the machine; Xamarin.Forms on Android reads these from the device's display
            /// metrics.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        // The image cache's storage: a folder under the temp folder.
        class Store : IIsolatedStorageFile
        {
            static readonly string root = Path.Combine(Path.GetTempPath(), "zentetor-host-store");
            static string Full(string path) => Path.Combine(root, path);
            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        class HostTicker : Ticker
        {
            Timer timer;
            protected override void EnableTimer() => timer = new Timer(_ => Post(() => SendSignals(-1)), null, 0, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }

        /// <summary>Starts the app as the phone does: hooks the renderer's page work, OnStart, shows MainPage.</summary>
        public static void Start(Application app) => Invoke(() =>
        {
            if (started != null) Hook(started, false);
            Application.Current = started = app;
            shownMain = null;
            while (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAsync(false);
            Hook(app, true);
            app.SendStart();
            ShowMain(app);
        });

        static void Hook(Application app, bool on)
        {
            app.PropertyChanged -= OnAppChanged;
            app.ModalPushed -= OnModalPushed;
            app.ModalPopping -= OnModalPopping;
            app.ModalPopped -= OnModalPopped;
            if (!on) return;
            app.PropertyChanged += OnAppChanged;
            app.ModalPushed += OnModalPushed;
            app.ModalPopping += OnModalPopping;
            app.ModalPopped += OnModalPopped;
        }

        static void OnAppChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage)) ShowMain((Application)sender);
        }

        static void ShowMain(Application app)
        {
            if (shownMain == app.MainPage) return;
            shownMain?.SendDisappearing();
            shownMain = app.MainPage;
            if (shownMain == null) return;
            // a new MainPage replaces the modal stack, as the Android platform's SetPage does
            while (app.NavigationProxy.ModalStack.Count > 0) app.NavigationProxy.PopModalAsync(false);
            HookTree(shownMain);
            shownMain.SendAppearing();
        }

        static void OnModalPushed(object sender, ModalPushedEventArgs e)
        {
            var stack = ((Application)sender).NavigationProxy.ModalStack;
            (stack.Count > 1 ? stack[stack.Count - 2] : ((Application)sender).MainPage).SendDisappearing();
            HookTree(e.Modal);
            e.Modal.SendAppearing();
        }

        static void OnModalPopping(object sender, ModalPoppingEventArgs e) => e.Modal.SendDisappearing();

        static void OnModalPopped(object sender, ModalPoppedEventArgs e)
        {
            var stack = ((Application)sender).NavigationProxy.ModalStack;
            (stack.Count > 0 ? stack[stack.Count - 1] : ((Application)sender).MainPage)?.SendAppearing();
        }

        static void HookTree(Page page)
        {
            if (page is NavigationPage nav && !hooked.TryGetValue(nav, out _))
            {
                hooked.Add(nav, null);
                // as a phone's renderer does, only the navigation page on the screen sends Appearing/Disappearing
                nav.Pushed += (s, e) =>
                {
                    var pages = nav.Pages.ToList();
                    HookTree(e.Page);
                    if (!Shown(nav)) return;
                    if (pages.IndexOf(e.Page) > 0) pages[pages.IndexOf(e.Page) - 1].SendDisappearing();
                    e.Page.SendAppearing();
                };
                nav.Popped += (s, e) => { if (Shown(nav)) { e.Page.SendDisappearing(); nav.CurrentPage.SendAppearing(); } };
                nav.PoppedToRoot += (s, e) =>
                {
                    if (!Shown(nav)) return;
                    foreach (var p in ((PoppedToRootEventArgs)e).PoppedPages) p.SendDisappearing();
                    nav.CurrentPage.SendAppearing();
                };
            }
            if (page is MultiPage<Page> multi && !hooked.TryGetValue(multi, out _))
            {
                hooked.Add(multi, null);
                var current = multi.CurrentPage;
                multi.CurrentPageChanged += (s, e) =>
                {
                    if (current == multi.CurrentPage) return;
                    current?.SendDisappearing();
                    current = multi.CurrentPage;
                    if (current != null) { HookTree(current); current.SendAppearing(); }
                };
            }
            foreach (var child in (page as MultiPage<Page>)?.Children ?? Enumerable.Empty<Page>()) HookTree(child);
            if (page is NavigationPage n) foreach (var p in n.Pages) HookTree(p);
        }

        // a page is shown when every tabbed page above it has it (or the tab holding it) selected
        static bool Shown(Page page) => !(page.Parent is MultiPage<Page> multi) || (multi.CurrentPage == page && Shown(multi));

        // IPlatformImplement
        public void CloseApp() => OnCloseApp();

        // ISystemResourcesProvider
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        // IPlatformServices
        public bool IsInvokeRequired => Thread.CurrentThread != ui;
        /// <summary>
        /// The theme here is always Light, while Android's platform reports the device's night-mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => Post(action);
        public Ticker CreateTicker() => new HostTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) =>
            string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        /// <summary>
        /// Every name gives Color.Default here; Android's platform maps its named system colors to
        /// real colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new Store();
        /// <summary>
        /// The URI is only written to the console here, while Android's platform opens it by
        /// starting an activity for it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("[open] " + uri);
        public void QuitApplication() => OnCloseApp();
        /// <summary>
        /// Every view measures zero by zero here, while Android's platform measures the native view
        /// against the constraints, so layouts that depend on measured native sizes come out
        /// differently.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            var stopped = false;
            timer = new Timer(_ => Post(() =>
            {
                if (stopped || callback()) return;
                stopped = true;
                timer.Dispose();
            }), null, interval, interval);
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }
    }
}
