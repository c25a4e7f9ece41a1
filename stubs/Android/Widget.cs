// Stand-in for the Android OS (Android.Views, .Widget, .Appwidget): views that keep their text,
// visibility, adapter items and click handlers; RemoteViews that record what is set per view id; the
// home screen's widget manager keeping each placed widget's views. Layouts are read from the app's
// Resources/layout files beside the program, with ids from its generated Resource class. See App.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public class View
    {
        public ViewStates Visibility { get; set; }

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
    }

    // One view of a layout file: the view class its tag names and the ids of the views around it.
    internal class LayoutView
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly Dictionary<int, IReadOnlyDictionary<int, LayoutView>> cache = new Dictionary<int, IReadOnlyDictionary<int, LayoutView>>();

        public Type ViewType { get; private set; }
        public int[] Parents { get; private set; }

        public static IReadOnlyDictionary<int, LayoutView> Inflate(int layoutId)
        {
            lock (cache)
            {
                if (cache.TryGetValue(layoutId, out var found))
                    return found;
                var resource = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(View).Assembly.GetName().Name))
                    .Select(a => a.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null))
                    .First(t => t != null);
                var ids = resource.GetNestedType("Id").GetFields().ToDictionary(f => f.Name, f => (int)f.GetValue(null));
                var name = resource.GetNestedType("Layout").GetFields().First(f => (int)f.GetValue(null) == layoutId).Name;
                var doc = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".xml"));
                int? Id(XElement e) => ids.TryGetValue(((string)e.Attribute(AndroidNs + "id"))?.Split('/').Last() ?? "", out var id) ? id : (int?)null;
                return cache[layoutId] = doc.Descendants().Where(e => Id(e) != null).ToDictionary(e => Id(e).Value, e => new LayoutView
                {
                    ViewType = typeof(View).Assembly.GetType("Android.Widget." + e.Name.LocalName) ?? typeof(View),
                    Parents = e.Ancestors().Select(Id).Where(i => i != null).Select(i => i.Value).ToArray()
                });
            }
        }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public enum BufferType
        {
            Normal,
            Spannable,
            Editable
        }

        public string Text { get; set; }

        /// <summary>
        /// The buffer type is ignored and the text is stored as given; Android uses it to decide
        /// whether the stored text is a plain, spannable or editable buffer.
        /// </summary>
        public void SetText(string text, BufferType type) => Text = text;
    }

    public class Button : TextView
    {
    }

    public class ProgressBar : View
    {
    }

    public class Spinner : View
    {
        private int selection;

        public ArrayAdapter Adapter { get; set; }
        public IReadOnlyList<string> Items => Adapter?.Items ?? new string[0];
        public object SelectedItem => selection < Items.Count ? Items[selection] : null;

        public void SetSelection(int position) => selection = position;
    }

    public class ArrayAdapter
    {
        /// <summary>
        /// The context and the item layout id are ignored, and each object is kept only as its
        /// ToString text, with null staying null. Android's ArrayAdapter keeps the objects
        /// themselves and inflates the given layout for each item view.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList objects) =>
            Items = objects.Cast<object>().Select(o => o?.ToString()).ToArray();

        internal IReadOnlyList<string> Items { get; }

        /// <summary>
        /// Empty here, so the drop-down layout has no effect; Android inflates the spinner's
        /// drop-down rows from this layout.
        /// </summary>
        public void SetDropDownViewResource(int resource) { }
    }

    public class RemoteViews
    {
        private readonly int layoutId;
        private readonly Dictionary<int, string> texts = new Dictionary<int, string>();
        private readonly Dictionary<int, ViewStates> visibility = new Dictionary<int, ViewStates>();

        public RemoteViews(string packageName, int layoutId) => this.layoutId = layoutId;

        public IReadOnlyDictionary<int, string> Texts => texts;

        public bool IsVisible(int viewId)
        {
            LayoutView.Inflate(layoutId).TryGetValue(viewId, out var view);
            return new[] { viewId }.Concat(view?.Parents ?? new int[0])
                .All(id => !visibility.TryGetValue(id, out var state) || state == ViewStates.Visible);
        }

        public void SetTextViewText(int viewId, string text) => texts[viewId] = text;
        public void SetViewVisibility(int viewId, ViewStates visibility) => this.visibility[viewId] = visibility;
        /// <summary>
        /// The pending intent is dropped, so nothing in a placed widget reacts to a tap; Android
        /// sends the pending intent when that view is clicked.
        /// </summary>
        public void SetOnClickPendingIntent(int viewId, PendingIntent pendingIntent) { }

        // What the widget host keeps: a copy, as Android parcels the views on each update.
        internal RemoteViews Copy()
        {
            var copy = new RemoteViews(null, layoutId);
            foreach (var t in texts) copy.texts[t.Key] = t.Value;
            foreach (var v in visibility) copy.visibility[v.Key] = v.Value;
            return copy;
        }
    }
}

namespace Android.Appwidget
{
    public abstract class AppWidgetProvider : BroadcastReceiver
    {
        public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds) { }
    }

    public class AppWidgetManager
    {
        public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
        public const string ExtraAppwidgetId = "appWidgetId";

        private static readonly AppWidgetManager instance = new AppWidgetManager();
        private readonly Dictionary<int, Type> placed = new Dictionary<int, Type>();
        private readonly Dictionary<int, RemoteViews> views = new Dictionary<int, RemoteViews>();
        private int lastId;

        public static AppWidgetManager GetInstance(Context context) => instance;

        public IReadOnlyDictionary<int, Type> PlacedWidgets
        {
            get { lock (placed) return new Dictionary<int, Type>(placed); }
        }

        public int AllocateAppWidgetId(Type provider)
        {
            lock (placed)
            {
                placed[++lastId] = provider;
                return lastId;
            }
        }

        public RemoteViews Views(int widgetId)
        {
            lock (placed) return views.TryGetValue(widgetId, out var found) ? found : null;
        }

        public void Remove(int widgetId)
        {
            lock (placed)
            {
                placed.Remove(widgetId);
                views.Remove(widgetId);
            }
        }

        public int[] GetAppWidgetIds(ComponentName provider)
        {
            lock (placed) return placed.Where(p => p.Value.FullName == provider.ClassName).Select(p => p.Key).ToArray();
        }

        public void UpdateAppWidget(int appWidgetId, RemoteViews views)
        {
            lock (placed)
            {
                if (placed.ContainsKey(appWidgetId))
                    this.views[appWidgetId] = views.Copy();
            }
        }

        public void UpdateAppWidget(ComponentName provider, RemoteViews views)
        {
            foreach (var id in GetAppWidgetIds(provider))
                UpdateAppWidget(id, views);
        }
    }
}

namespace Android
{
    // The framework's own resources (android.R).
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public static class Drawable
        {
            public const int IcDialogInfo = 17301659;
        }
    }
}
