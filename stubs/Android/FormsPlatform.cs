// Stand-in for the Forms Android platform (Xamarin.Forms.Platform.Android): Forms.Init and
// FormsAppCompatActivity.LoadApplication, with no renderers. It gives Xamarin.Forms its platform
// services, marks the pages on screen IsPlatformEnabled (and sends Appearing/Disappearing), loads
// a WebView's Source over HTTP before raising Navigated, and hands alerts and action sheets to the
// host playing the device (the phone, tests) through the host API below:
//   MainThread.Settle()  runs the app's main thread (a single-threaded queue) until its pending
//                        work is done: queue empty, no HTTP call in flight, no async void running
//                        except those awaiting an open dialog (else 1 s with nothing queued, 3 s after an HTTP reply).
//                        The thread that settles is the main thread.
//   Dialogs.Open/Top, Dialogs.Answer(button), Dialogs.Cancel()  the open alerts/action sheets.
//   Screen.Pages/Page, Screen.Back(), Screen.OpenedUris, Screen.WebText(webView).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
	public static class Forms
	{
		static bool _done;

		public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
		{
			MainThread.Install();
			Device.PlatformServices = new PlatformServices();
			Device.Info = new ScreenInfo();
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
			if (_done)
				return;
			_done = true;
			MessagingCenter.Subscribe<Page, AlertArguments>(Dialogs.Subscriber, Page.AlertSignalName, (p, a) =>
				Dialogs.Show(new Dialog(a.Title, a.Message, new[] { a.Accept, a.Cancel }, false, b => a.SetResult(b != null && b == a.Accept))));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(Dialogs.Subscriber, Page.ActionSheetSignalName, (p, a) =>
				Dialogs.Show(new Dialog(a.Title, null, new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Concat(new[] { a.Cancel }).ToArray(), true, a.SetResult)));
		}

		class SystemResources : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}

		class ScreenInfo : DeviceInfo
		{
			public override Size PixelScreenSize => new Size(1080, 1920);
			public override Size ScaledScreenSize => new Size(360, 640);
			public override double ScalingFactor => 3;
		}

		class PlatformServices : IPlatformServices
		{
			static readonly HashSet<Timer> Timers = new HashSet<Timer>();

			public bool IsInvokeRequired => Thread.CurrentThread != MainThread.Thread;
			public OSAppTheme RequestedTheme => OSAppTheme.Light;
			public string RuntimePlatform => Device.Android;
			public void BeginInvokeOnMainThread(Action action) => MainThread.Instance.Post(_ => action(), null);
			public Ticker CreateTicker() => new FrameTicker();
			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
			public string GetHash(string input) => GetMD5Hash(input);
			public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
			public Color GetNamedColor(string name) => Color.Default;
			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
			public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
			public void QuitApplication() => Console.WriteLine("[app] quit");
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
			{
				switch (size) {
				case NamedSize.Micro: return 10;
				case NamedSize.Small: case NamedSize.Caption: return 12;
				case NamedSize.Medium: case NamedSize.Body: case NamedSize.Subtitle: return 16;
				case NamedSize.Large: case NamedSize.Header: return 22;
				case NamedSize.Title: return 24;
				default: return 14;
				}
			}

			public void OpenUriAction(Uri uri)
			{
				Screen.OpenedUris.Add(uri);
				Console.WriteLine("[browser] " + uri);
			}

			public void StartTimer(TimeSpan interval, Func<bool> callback)
			{
				Timer timer = null;
				timer = new Timer(_ => MainThread.Instance.Post(__ => {
					if (callback())
						timer.Change(interval, Timeout.InfiniteTimeSpan);
					else
						lock (Timers) Timers.Remove(timer);
				}, null));
				lock (Timers) Timers.Add(timer);
				timer.Change(interval, Timeout.InfiniteTimeSpan);
			}
		}

		class FrameTicker : Ticker
		{
			Timer _timer;
			protected override void EnableTimer() => _timer = new Timer(_ => MainThread.Instance.Post(__ => SendSignals(16), null), null, 16, 16);
			protected override void DisableTimer() => _timer?.Dispose();
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
	{
		protected void LoadApplication(Application application)
		{
			Application.SetCurrentApplication(application);
			Dialogs.Clear();
			Screen.Update();
			application.SendStart();
		}
	}

	/// <summary>The app's main thread: work posted to it runs when the host settles.</summary>
	public sealed class MainThread : SynchronizationContext
	{
		public static readonly MainThread Instance = new MainThread();
		public static Thread Thread { get; private set; }
		/// <summary>What the app threw on its main thread (a crash on a device); also on stderr.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		static readonly BlockingCollection<(SendOrPostCallback, object)> Queue = new BlockingCollection<(SendOrPostCallback, object)>();
		static int _asyncVoids, _http, _loads;
		// When the last HTTP call's headers arrived: its body is still read, untracked, after that.
		static long _lastHttpStop;

		static MainThread()
		{
			DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
		}

		/// <summary>Makes the calling thread the main thread (idempotent).</summary>
		public static void Install()
		{
			Thread = Thread.CurrentThread;
			SetSynchronizationContext(Instance);
		}

		public override void Post(SendOrPostCallback d, object state) => Queue.Add((d, state));

		public override void Send(SendOrPostCallback d, object state)
		{
			if (Thread.CurrentThread == Thread) {
				d(state);
				return;
			}
			using (var done = new ManualResetEventSlim()) {
				Post(_ => { try { d(state); } finally { done.Set(); } }, null);
				done.Wait();
			}
		}

		public override SynchronizationContext CreateCopy() => this;
		public override void OperationStarted() => Interlocked.Increment(ref _asyncVoids);
		public override void OperationCompleted() => Interlocked.Decrement(ref _asyncVoids);

		/// <summary>Runs posted work until the app has nothing pending (or timeoutMs passes).</summary>
		public static void Settle(int timeoutMs = 30000)
		{
			Install();
			var clock = Stopwatch.StartNew();
			var quiet = Stopwatch.StartNew();
			while (clock.ElapsedMilliseconds < timeoutMs) {
				Screen.Update();
				if (Queue.TryTake(out var work)) {
					Run(work);
					quiet.Restart();
					continue;
				}
				var busy = Volatile.Read(ref _http) > 0 || Volatile.Read(ref _loads) > 0;
				var lastHttp = Stopwatch.GetElapsedTime(Volatile.Read(ref _lastHttpStop)).TotalMilliseconds;
				if (!busy && (Volatile.Read(ref _asyncVoids) <= Dialogs.Open.Count || quiet.ElapsedMilliseconds > 1000 && lastHttp > 3000))
					return;
				if (Queue.TryTake(out work, 10)) {
					Run(work);
					quiet.Restart();
				}
			}
		}

		static void Run((SendOrPostCallback d, object state) work)
		{
			try {
				work.d(work.state);
			} catch (Exception e) {
				Errors.Add(e);
				Console.Error.WriteLine("[app crash] " + e);
			}
		}

		internal static void LoadStarted() => Interlocked.Increment(ref _loads);
		internal static void LoadEnded() => Interlocked.Decrement(ref _loads);

		class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
		{
			public void OnNext(DiagnosticListener listener)
			{
				if (listener.Name == "HttpHandlerDiagnosticListener")
					listener.Subscribe(this, (name, a, b) => true);
			}

			public void OnNext(KeyValuePair<string, object> e)
			{
				if (e.Key.EndsWith("HttpRequestOut.Start"))
					Interlocked.Increment(ref _http);
				else if (e.Key.EndsWith("HttpRequestOut.Stop")) {
					Volatile.Write(ref _lastHttpStop, Stopwatch.GetTimestamp());
					Interlocked.Decrement(ref _http);
				}
			}

			public void OnCompleted() { }
			public void OnError(Exception error) { }
		}
	}

	/// <summary>An alert or action sheet on screen. Buttons: accept then cancel; or destruction, items, cancel.</summary>
	public class Dialog
	{
		readonly Action<string> _answer;

		internal Dialog(string title, string message, string[] buttons, bool isActionSheet, Action<string> answer)
		{
			Title = title;
			Message = message;
			Buttons = buttons.Where(b => b != null).ToList();
			IsActionSheet = isActionSheet;
			_answer = answer;
		}

		public string Title { get; }
		public string Message { get; }
		public IReadOnlyList<string> Buttons { get; }
		public bool IsActionSheet { get; }

		internal void Close(string button) => _answer(button);
	}

	public static class Dialogs
	{
		internal static readonly object Subscriber = new object();
		static readonly List<Dialog> Shown = new List<Dialog>();

		/// <summary>Open dialogs, oldest first; the last is on top.</summary>
		public static IReadOnlyList<Dialog> Open => Shown.ToList();
		public static Dialog Top => Shown.LastOrDefault();

		internal static void Show(Dialog dialog) => Shown.Add(dialog);

		internal static void Clear() => Shown.Clear();

		/// <summary>Taps a button of the top dialog: an alert's task gets true for accept, false for cancel;
		/// an action sheet's gets the button text.</summary>
		public static void Answer(string button)
		{
			var dialog = Top ?? throw new InvalidOperationException("no dialog is open");
			if (!dialog.Buttons.Contains(button))
				throw new ArgumentException("the dialog has no button " + button);
			Shown.Remove(dialog);
			dialog.Close(button);
		}

		/// <summary>Dismisses the top dialog (back key): an alert's task gets false, an action sheet's null.</summary>
		public static void Cancel()
		{
			var dialog = Top ?? throw new InvalidOperationException("no dialog is open");
			Shown.Remove(dialog);
			dialog.Close(null);
		}
	}

	public static class Screen
	{
		static List<Page> _shown = new List<Page>();
		static readonly Dictionary<WebView, string> WebTexts = new Dictionary<WebView, string>();

		/// <summary>Links the app opened (Device.OpenUri), in order.</summary>
		public static readonly List<Uri> OpenedUris = new List<Uri>();

		/// <summary>The pages on screen, outermost first (modal or MainPage, then detail, navigation top, tab).</summary>
		public static IReadOnlyList<Page> Pages
		{
			get {
				var pages = new List<Page>();
				var app = Application.Current;
				var page = app?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app?.MainPage;
				while (page != null) {
					pages.Add(page);
					page = page is MasterDetailPage m ? m.Detail
						: page is NavigationPage n ? n.CurrentPage
						: page is TabbedPage t ? t.CurrentPage
						: page is CarouselPage c ? c.CurrentPage : null;
				}
				return pages;
			}
		}

		/// <summary>The innermost page on screen.</summary>
		public static Page Page => Pages.LastOrDefault();

		/// <summary>The hardware back key on a Forms activity: closes the top dialog or the open menu, else
		/// asks the pages. False when nothing took it (Android then finishes the activity).</summary>
		public static bool Back()
		{
			if (Dialogs.Top != null) {
				Dialogs.Cancel();
				return true;
			}
			var menu = Pages.OfType<MasterDetailPage>().FirstOrDefault(m => m.IsPresented);
			if (menu != null) {
				menu.IsPresented = false;
				return true;
			}
			var app = Application.Current;
			var modal = app?.MainPage?.Navigation.ModalStack.LastOrDefault();
			if (modal != null) {
				if (!modal.SendBackButtonPressed())
					app.MainPage.Navigation.PopModalAsync();
				return true;
			}
			return app?.MainPage?.SendBackButtonPressed() == true;
		}

		/// <summary>What a WebView loaded from its Source (the HTTP body, or the error), null before that.</summary>
		public static string WebText(WebView webView) => WebTexts.TryGetValue(webView, out var text) ? text : null;

		internal static void Update()
		{
			var shown = Pages.ToList();
			foreach (var page in _shown.Except(shown).Reverse())
				page.SendDisappearing();
			foreach (var page in shown) {
				Enable(page);
				if (page is MasterDetailPage m)
					Enable(m.Master);
				if (page is TabbedPage t)
					foreach (var child in t.Children)
						Enable(child);
			}
			foreach (var page in shown.Except(_shown))
				page.SendAppearing();
			_shown = shown;
		}

		static void Enable(Page page)
		{
			if (page == null || page.IsPlatformEnabled)
				return;
			page.IsPlatformEnabled = true;
			foreach (var webView in page.Descendants().OfType<WebView>())
				Watch(webView);
			page.DescendantAdded += (s, e) => { if (e.Element is WebView w) Watch(w); };
		}

		static void Watch(WebView webView)
		{
			if (WebTexts.ContainsKey(webView))
				return;
			WebTexts[webView] = null;
			webView.PropertyChanged += (s, e) => { if (e.PropertyName == WebView.SourceProperty.PropertyName) Load(webView); };
			Load(webView);
		}

		static async void Load(WebView webView)
		{
			var source = webView.Source;
			var url = (source as UrlWebViewSource)?.Url;
			if (source == null)
				return;
			((IWebViewController)webView).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url));
			var result = WebNavigationResult.Success;
			string text;
			MainThread.LoadStarted();
			try {
				using (var client = new HttpClient())
					text = url == null ? (source as HtmlWebViewSource)?.Html : await client.GetStringAsync(url);
			} catch (Exception e) {
				text = e.Message;
				result = WebNavigationResult.Failure;
			} finally {
				MainThread.LoadEnded();
			}
			WebTexts[webView] = text;
			((IWebViewController)webView).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
		}
	}
}
