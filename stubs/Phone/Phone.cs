// Stand-in for the Android device (the phone): the launcher starts Letai.Droid.MainActivity, the
// screen is printed as text after each step once the app's pending work has settled
// (MainThread.Settle), and the user's steps are read from stdin, one a line:
//   tap X | type NAME TEXT | toggle X | pick NAME ITEM | menu | back | answer BUTTON | wait SECONDS
//   widget add small|big|small-transparent|big-transparent | widget refresh | widget remove ID
//   push key=value ... | push tap | quit
// X is an x:Name (a resource id name on Android screens) or a text shown on the screen ("X #2": the
// second one). Widget
// steps are done on the home screen, which then shows the widgets; the next other step is on the app.
// Tests may drive it the same way: Phone.Start(), Phone.Do(step), Phone.Screen().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.Appwidget;
using Android.Content;
using Firebase.Messaging;
using Letai.Droid;
using Letai.Droid.FirebasePushNotifications;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;
using Activity = Android.App.Activity;
using AView = Android.Views.View;

public static class Phone
{
	class Node
	{
		public object El;
		public string Kind, Name, Text;
		public bool Shown = true, Part;
		public ListView List;
		public int Index;
	}

	static readonly Context Ctx = Android.App.Application.Context;
	static readonly AppWidgetManager Widgets = AppWidgetManager.GetInstance(Ctx);
	static readonly Dictionary<int, string> Ids = typeof(Letai.Droid.Resource.Id).GetFields()
		.GroupBy(f => (int)f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name);
	static readonly MethodInfo NameOf = typeof(NameScope).GetMethod("NameOf", BindingFlags.NonPublic | BindingFlags.Instance);
	static readonly Dictionary<Activity, int> Configuring = new Dictionary<Activity, int>();
	static readonly HashSet<object> Notified = new HashSet<object>();
	static Dictionary<string, string> _push = new Dictionary<string, string>();
	static bool _home;

	public static void Main()
	{
		Console.OutputEncoding = Encoding.UTF8;
		Console.WriteLine("[phone] the launcher starts the app; steps: tap, type, toggle, pick, menu, back, answer, wait, widget, push, quit");
		Start();
		Console.Write(Screen());
		string line;
		while ((line = Console.ReadLine()?.Trim()) != null && line != "quit") {
			if (line == "" || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			try {
				Do(line);
			} catch (Exception e) {
				Console.WriteLine("! " + e.Message);
			}
			Console.Write(Screen());
		}
	}

	/// <summary>Starts MainActivity as the launcher does, and settles.</summary>
	public static void Start()
	{
		MainThread.Install();
		Ctx.StartActivity(new Intent(Ctx, typeof(MainActivity)));
		Settle();
	}

	/// <summary>Performs one step (the syntax at the top) and settles.</summary>
	public static void Do(string step)
	{
		var verb = Split(step, out var rest);
		_home = verb == "widget";
		switch (verb) {
		case "tap": Tap(rest); break;
		case "type": Type(Split(rest, out var text), text); break;
		case "toggle": Toggle(rest); break;
		case "pick": Pick(Split(rest, out var item), item); break;
		case "menu": Xamarin.Forms.Platform.Android.Screen.Pages.OfType<MasterDetailPage>().First().IsPresented = true; break;
		case "back": Back(); break;
		case "answer": Dialogs.Answer(rest); break;
		case "wait": for (var until = DateTime.Now.AddSeconds(double.Parse(rest, CultureInfo.InvariantCulture)); DateTime.Now < until; Thread.Sleep(50)) MainThread.Settle(); break;
		case "widget": Widget(Split(rest, out var arg), arg); break;
		case "push": Push(rest); break;
		default: throw new ArgumentException("unknown step: " + verb);
		}
		Settle();
	}

	static string Split(string s, out string rest)
	{
		var i = s.IndexOf(' ');
		rest = i < 0 ? "" : s.Substring(i + 1).Trim();
		return i < 0 ? s : s.Substring(0, i);
	}

	static void Settle()
	{
		MainThread.Settle();
		foreach (var c in Configuring.Where(c => !Activity.Started.Contains(c.Key)).ToList()) {
			Configuring.Remove(c.Key);
			_home = true;
			if (c.Key.Result != Android.App.Result.Ok) {
				Console.WriteLine("[launcher] widget " + c.Value + " is not placed");
				RemoveWidget(c.Value);
			}
		}
		MainThread.Settle();
	}

	static Activity Foreground => Activity.Started.LastOrDefault();

	// ---- the screen ----

	/// <summary>The screen as text: the page (or Android screen, or home screen), then the open dialog.</summary>
	public static string Screen()
	{
		var s = new StringBuilder();
		var activity = Foreground;
		// Each notification is printed only once, on the first screen after it is posted, because
		// Notified.Add is false for one already seen; on a device it stays in the notification
		// shade until it is dismissed.
		foreach (var n in Android.App.NotificationManager.Posted.Values.Where(Notified.Add))
			s.AppendLine("[notification] " + n.Title + ": " + n.Text);
		if (activity == null || _home && !Configuring.ContainsKey(activity)) {
			s.AppendLine("== home screen ==");
			foreach (var w in Widgets.PlacedWidgets)
				s.AppendLine("widget " + w.Key + " " + w.Value.Name + ": " + WidgetText(w.Key));
			return s.ToString();
		}
		if (activity is FormsAppCompatActivity) {
			var pages = Xamarin.Forms.Platform.Android.Screen.Pages;
			var page = pages.LastOrDefault(p => !(p.Parent is TabbedPage || p.Parent is CarouselPage));
			var back = pages.OfType<NavigationPage>().Any(n => n.StackDepth > 1) ? "← " : "";
			s.AppendLine("== " + back + (string.IsNullOrEmpty(page?.Title) ? pages.LastOrDefault()?.Title : page.Title) + " ==");
			foreach (var tabs in pages.OfType<TabbedPage>())
				s.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "[" + c.Title + "]" : c.Title)));
			if (pages.OfType<MasterDetailPage>().Any(m => m.IsPresented))
				s.AppendLine("menu (open):");
		} else
			s.AppendLine("== " + activity.GetType().Name + " ==");
		foreach (var n in Nodes().Where(n => n.Shown))
			s.AppendLine(n.Kind + (n.Name != null ? " " + n.Name : "") + (string.IsNullOrEmpty(n.Text) ? "" : ": " + n.Text)
				+ ((n.El as VisualElement)?.IsEnabled == false && n.Kind != "row" ? " (disabled)" : ""));
		var d = activity is FormsAppCompatActivity ? Dialogs.Top : null;
		if (d != null)
			s.AppendLine((d.IsActionSheet ? "sheet" : "alert") + " \"" + d.Title + "\": " + d.Message + " " + string.Join(" ", d.Buttons.Select(b => "[" + b + "]")));
		return s.ToString();
	}

	static string WidgetText(int id)
	{
		var views = Widgets.Views(id);
		return views == null ? "(empty)" : string.Join(" | ", views.Texts.Where(t => views.IsVisible(t.Key)).Select(t => Id(t.Key) + "=" + t.Value));
	}

	static string Id(int id) => Ids.TryGetValue(id, out var name) ? name : id.ToString();

	static List<Node> Nodes()
	{
		var nodes = new List<Node>();
		var activity = Foreground;
		if (activity is FormsAppCompatActivity) {
			var pages = Xamarin.Forms.Platform.Android.Screen.Pages;
			var menu = pages.OfType<MasterDetailPage>().FirstOrDefault(m => m.IsPresented);
			if (menu != null) {
				Walk(menu.Master, nodes, true);
				return nodes;
			}
			foreach (var item in pages.SelectMany(p => p.ToolbarItems).OrderBy(t => t.Order == ToolbarItemOrder.Secondary))
				nodes.Add(new Node { El = item, Kind = item.Order == ToolbarItemOrder.Secondary ? "more" : "toolbar",
					Text = item.Text ?? item.IconImageSource?.ToString().Replace("File: ", "").Replace(".png", "") });
			if (pages.LastOrDefault() != null)
				Walk(pages.Last(), nodes, true);
		} else if (activity != null)
			foreach (var v in activity.Views.Where(v => v.Value.Visibility == Android.Views.ViewStates.Visible)) {
				var spinner = v.Value as Android.Widget.Spinner;
				nodes.Add(new Node { El = v.Value, Name = Id(v.Key), Kind = v.Value.GetType().Name.ToLowerInvariant(),
					Text = spinner != null ? string.Join(" | ", spinner.Items.Select(i => Equals(i, spinner.SelectedItem) ? "[" + i + "]" : i))
						: (v.Value as Android.Widget.TextView)?.Text });
			}
		return nodes;
	}

	static void Walk(Element e, List<Node> nodes, bool shown)
	{
		if (e is VisualElement v && !v.IsVisible)
			return;
		Node Add(string kind, string text) {
			var node = new Node { El = e, Kind = kind, Name = Name(e), Text = text, Shown = shown };
			nodes.Add(node);
			return node;
		}
		switch (e) {
		case Label l:
			Add(Tappable(l) ? "link" : "label", l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(sp => sp.Text)) : l.Text);
			return;
		case Entry en:
			Add("entry", string.IsNullOrEmpty(en.Text) ? (string.IsNullOrEmpty(en.Placeholder) ? "" : "(" + en.Placeholder + ")")
				: en.IsPassword ? new string('*', en.Text.Length) : en.Text);
			return;
		case Editor ed: Add("editor", ed.Text); return;
		case Button b: Add("button", b.Text); return;
		case Switch sw: Add("switch", sw.IsToggled ? "on" : "off"); return;
		case Picker p:
			Add("picker", (string.IsNullOrEmpty(p.Title) ? "" : p.Title + ": ") + string.Join(" | ", p.Items.Select((i, k) => k == p.SelectedIndex ? "[" + i + "]" : i)));
			return;
		case DatePicker dp: Add("date", dp.Date.ToString("yyyy-MM-dd")); return;
		case ActivityIndicator ai: if (ai.IsRunning) Add("busy", "..."); return;
		case Image im: if (Tappable(im)) Add("image", im.Source?.ToString().Replace("File: ", "")); return;
		case WebView w:
			var text = Xamarin.Forms.Platform.Android.Screen.WebText(w);
			text = text == null ? "(loading)" : Regex.Replace(Regex.Replace(text, "<(script|style)[^>]*>.*?</\\1>|<[^>]+>", " ", RegexOptions.Singleline), "\\s+", " ").Trim();
			Add("web", (w.Source as UrlWebViewSource)?.Url + " " + (text.Length > 300 ? text.Substring(0, 300) + "…" : text));
			return;
		case Map m:
			Add("map", m.Pins.Count + " pins");
			foreach (var pin in m.Pins)
				nodes.Add(new Node { El = pin, Kind = "pin", Text = pin.Label, Shown = shown });
			return;
		case StackLayout h when h.Orientation == StackOrientation.Horizontal:
			var parts = new List<Node>();
			foreach (var c in h.Children)
				Walk(c, parts, shown);
			var top = parts.Where(n => !n.Part).ToList();
			if (top.Count > 1 && top.All(n => n.Kind == "label")) {
				parts.ForEach(n => n.Shown = !(n.Part = true));
				Add("label", string.Join(" ", top.Select(n => n.Text)));
			}
			nodes.AddRange(parts);
			return;
		case ListView lv:
			Add("list", "");
			var cells = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
			for (var i = 0; i < cells.Count; i++) {
				var cell = cells[i];
				var inner = new List<Node>();
				if (cell is ViewCell vc)
					Walk(vc.View, inner, false);
				var texts = cell is TextCell tc ? new[] { tc.Text, tc.Detail } : inner.Where(n => !n.Part).Select(n => n.Kind == "switch" ? "[" + n.Text + "]" : n.Text);
				if (cell is ViewCell vc2 && vc2.View?.IsVisible == false)
					continue;
				nodes.Add(new Node { El = cell, Kind = "  row", Text = string.Join(" · ", texts.Where(t => !string.IsNullOrEmpty(t))), Shown = shown, List = lv, Index = i });
				nodes.AddRange(inner);
			}
			return;
		}
		foreach (var c in ((IElementController)e).LogicalChildren)
			Walk(c, nodes, shown);
	}

	static string Name(Element e)
	{
		for (Element a = e; a != null; a = a.Parent)
			if (NameScope.GetNameScope(a) is NameScope scope && NameOf.Invoke(scope, new object[] { e }) is string name)
				return name;
		return null;
	}

	static bool Tappable(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

	static Node Find(string target, params string[] kinds)
	{
		var nodes = Nodes();
		var nth = Regex.Match(target, "^(.*) #(\\d+)$");
		var k = nth.Success ? int.Parse(nth.Groups[2].Value) : 1;
		var t = nth.Success ? nth.Groups[1].Value : target;
		bool Fits(Node n) => kinds.Length == 0 || kinds.Contains(n.Kind.Trim());
		foreach (var rule in new Func<Node, bool>[] { n => n.Name == t, n => n.Text == t && Fits(n), n => n.Text == t,
			n => n.Text?.Contains(t) == true && Fits(n), n => n.Text?.Contains(t) == true }) {
			var hits = nodes.Where(rule).ToList();
			if (hits.Count >= k)
				return hits[k - 1];
		}
		throw new ArgumentException("not on the screen: " + target);
	}

	// ---- steps ----

	static void Tap(string target)
	{
		if (Foreground is FormsAppCompatActivity && Dialogs.Top != null) {
			Dialogs.Answer(target);
			return;
		}
		var tab = Xamarin.Forms.Platform.Android.Screen.Pages.OfType<TabbedPage>().SelectMany(t => t.Children).FirstOrDefault(p => p.Title == target);
		if (tab != null) {
			((TabbedPage)tab.Parent).CurrentPage = tab;
			return;
		}
		var node = Find(target, "button", "link", "toolbar", "more", "row", "pin", "image");
		switch (node.El) {
		case AView view: view.PerformClick(); return;
		case ToolbarItem item: ((IMenuItemController)item).Activate(); return;
		case Pin pin: pin.SendMarkerClick(); return;
		case Cell cell: node.List.NotifyRowTapped(node.Index, cell); return;
		case Switch sw: Toggle(sw); return;
		case Button b:
			// A disabled button makes the step fail with an error, where a device would just
			// ignore the tap.
			if (!b.IsEnabled)
				throw new InvalidOperationException("the button is disabled: " + target);
			b.SendClicked();
			return;
		}
		for (var e = node.El as Element; e != null && !(e is Page); e = e.Parent) {
			if (e is View v && Tappable(v)) {
				foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>())
					g.SendTapped(v);
				return;
			}
			if (e is Cell cell && e.Parent is ListView list) {
				list.NotifyRowTapped(((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGlobalIndexOfItem(cell.BindingContext), cell);
				return;
			}
		}
		throw new InvalidOperationException("nothing happens on tapping " + target);
	}

	static void Type(string name, string text)
	{
		var entry = Find(name, "entry", "editor").El as InputView ?? throw new ArgumentException("not a text field: " + name);
		entry.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
		// The whole text is set at once and replaces any text already there, so bound handlers see
		// one text change rather than one per keystroke as typing on a device gives.
		entry.SetValueFromRenderer(InputView.TextProperty, text);
		entry.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
	}

	static void Toggle(string target)
	{
		var node = Find(target, "switch");
		var el = node.El as Element;
		var sw = el as Switch;
		for (var e = el; sw == null && e != null; e = e.Parent)
			sw = e.Descendants().OfType<Switch>().FirstOrDefault(s => s.IsVisible);
		Toggle(sw ?? throw new ArgumentException("no switch at " + target));
	}

	static void Toggle(Switch sw)
	{
		// As with buttons, a disabled switch fails the step instead of ignoring the tap as a
		// device would.
		if (!sw.IsEnabled)
			throw new InvalidOperationException("the switch is disabled");
		sw.SetValueFromRenderer(Switch.IsToggledProperty, !sw.IsToggled);
	}

	static void Pick(string name, string item)
	{
		switch (Find(name, "picker", "date", "spinner").El) {
		case Picker p:
			var i = p.Items.IndexOf(item);
			p.SelectedIndex = i >= 0 ? i : p.Items.IndexOf(p.Items.First(x => x.Contains(item)));
			break;
		case DatePicker d: d.Date = DateTime.Parse(item, CultureInfo.InvariantCulture); break;
		case Android.Widget.Spinner s: s.SetSelection(s.Items.ToList().IndexOf(item) is var k && k >= 0 ? k : throw new ArgumentException("no item " + item)); break;
		default: throw new ArgumentException("not a picker: " + name);
		}
	}

	static void Back()
	{
		var activity = Foreground;
		if (activity == null)
			return;
		if (!(activity is FormsAppCompatActivity) || !Xamarin.Forms.Platform.Android.Screen.Back())
			activity.Finish();
	}

	static void Widget(string verb, string arg)
	{
		var droid = typeof(MainActivity).Assembly;
		switch (verb) {
		case "add":
			var kind = string.Concat(arg.Split('-').Select(w => char.ToUpperInvariant(w[0]) + w.Substring(1)));
			var provider = droid.GetType("Letai.Droid.Widget" + kind) ?? throw new ArgumentException("no widget " + arg);
			var id = Widgets.AllocateAppWidgetId(provider);
			var intent = new Intent(Ctx, droid.GetTypes().First(t => t.Name == "ConfigureActivity" + kind));
			intent.SetAction("android.appwidget.action.APPWIDGET_CONFIGURE");
			intent.PutExtra(AppWidgetManager.ExtraAppwidgetId, id);
			Ctx.StartActivity(intent);
			Configuring[Foreground] = id;
			break;
		// Widgets are updated only on this step, with one APPWIDGET_UPDATE broadcast per provider
		// that carries all of its widget ids; Android also sends this broadcast on the update
		// period the widget declares.
		case "refresh":
			foreach (var p in Widgets.PlacedWidgets.GroupBy(w => w.Value)) {
				var update = new Intent(AppWidgetManager.ActionAppwidgetUpdate, null, Ctx, p.Key);
				update.PutExtra("appWidgetIds", p.Select(w => w.Key).ToArray());
				Ctx.SendBroadcast(update);
			}
			break;
		case "remove": RemoveWidget(int.Parse(arg)); break;
		default: throw new ArgumentException("widget add|refresh|remove");
		}
	}

	static void RemoveWidget(int id)
	{
		var provider = Widgets.PlacedWidgets[id];
		Widgets.Remove(id);
		var deleted = new Intent("android.appwidget.action.APPWIDGET_DELETED", null, Ctx, provider);
		deleted.PutExtra(AppWidgetManager.ExtraAppwidgetId, id);
		Ctx.SendBroadcast(deleted);
		if (!Widgets.PlacedWidgets.Values.Contains(provider))
			Ctx.SendBroadcast(new Intent("android.appwidget.action.APPWIDGET_DISABLED", null, Ctx, provider));
	}

	static void Push(string rest)
	{
		if (rest == "tap") {
			var intent = new Intent(Ctx, typeof(MainActivity));
			foreach (var kv in _push)
				intent.PutExtra(kv.Key, kv.Value);
			Ctx.StartActivity(intent);
			return;
		}
		_push = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
		Console.WriteLine("[push] " + rest);
		// The message is handed straight to the app's messaging service in this process, with no
		// delivery through Firebase's servers.
		new FirebaseMessageService().OnMessageReceived(new RemoteMessage(_push));
	}
}
