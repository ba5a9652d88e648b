// Stands in for the phone's screen and touch: the page the user sees as text, one line per visible element, and the
// user's commands (type, tap, pick, tab, back, pull, scroll) run on the main loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.BadgeView;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.EffectsView;
using Syncfusion.XForms.Pickers;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;

namespace ZENTETOR.Host
{
    /// <summary>The command's target (or item) is not on the screen (yet).</summary>
    public class NotOnScreenException : InvalidOperationException
    {
        public NotOnScreenException(string message) : base(message) { }
    }

    public static class Screen
    {
        /// <summary>The page the user sees: the top popup, else the top modal page, else the current tab's page.</summary>
        public static Page Top() => Platform.Invoke(() =>
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0) return popups[popups.Count - 1];
            var modals = Application.Current.NavigationProxy.ModalStack;
            return Current(modals.Count > 0 ? modals[modals.Count - 1] : Application.Current.MainPage);
        });

        static Page Current(Page page)
        {
            while (true)
            {
                if (page is NavigationPage nav) page = nav.CurrentPage;
                else if (page is TabbedPage tabs && tabs.CurrentPage != null) page = tabs.CurrentPage;
                else return page;
            }
        }

        public static string Render() => Platform.Invoke(() =>
        {
            var text = new StringBuilder();
            foreach (var popup in PopupNavigation.Instance.PopupStack.Reverse())
                text.Append("[popup] ").Append(Render(popup));
            var modals = Application.Current.NavigationProxy.ModalStack;
            var root = modals.Count > 0 ? modals[modals.Count - 1] : Application.Current.MainPage;
            if (root is TabbedPage tabbed)
                text.AppendLine("tabs: " + string.Join(" | ", tabbed.Children.Select((p, i) => (p == tabbed.CurrentPage ? "*" : "") + i + " " + p.Title)));
            return text.Append(Render(Current(root))).ToString();
        });

        public static string Render(Page page) => Platform.Invoke(() =>
        {
            var text = new StringBuilder("== " + (string.IsNullOrEmpty(page.Title) ? (page.Parent as Page)?.Title : page.Title) + " ==" + Environment.NewLine);
            var names = Names(page);
            foreach (var e in Elements(page))
            {
                var line = Line(e, names);
                if (line != null) text.AppendLine(line);
            }
            return text.ToString();
        });

        /// <summary>Runs one command: type NAME TEXT, tap NAME-or-TEXT, pick NAME TEXT, tab N, back, pull NAME, scroll NAME.</summary>
        public static void Run(string command) => Platform.Invoke(() =>
        {
            var parts = command.Trim().Split(new[] { ' ' }, 2);
            var verb = parts[0];
            var rest = parts.Length > 1 ? parts[1] : "";
            var args = rest.Split(new[] { ' ' }, 2);
            var value = args.Length > 1 ? args[1] : "";
            switch (verb)
            {
                case "type": Type(Find(args[0], e => e is InputView), value); break;
                case "tap": Tap(Find(rest, e => true)); break;
                case "pick": Pick(Find(args[0], e => e is SfComboBox || e is SfDatePicker || e is Picker), value); break;
                case "tab": Tab(int.Parse(rest)); break;
                case "back": Back(); break;
                case "pull": ((SfPullToRefresh)Find(rest, e => e is SfPullToRefresh)).StartRefreshing(); break;
                case "scroll": ((SfListView)Find(rest, e => e is SfListView)).LoadMore(); break;
                default: throw new InvalidOperationException("unknown command: " + command);
            }
        });

        // The visible elements of a page in tree order.
        static List<Element> Elements(Page page)
        {
            var list = new List<Element>();
            Walk(page, list);
            return list;
        }

        static void Walk(Element e, List<Element> list)
        {
            if (e is SfTabItem) list.Add(e);
            if (e is VisualElement v && !v.IsVisible) return;
            if (!(e is Page) && !(e is SfTabItem)) list.Add(e);
            foreach (var child in e.LogicalChildren) Walk(child, list);
        }

        // x:Name lives in StyleId; code-built pages keep their views in fields.
        static Dictionary<Element, string> Names(Page page)
        {
            var names = new Dictionary<Element, string>();
            for (var t = page.GetType(); t != typeof(Page) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(page) is Element e && !f.Name.Contains("<") && !names.ContainsKey(e))
                        names[e] = f.Name;
            return names;
        }

        static string Name(Element e, Dictionary<Element, string> names) =>
            !string.IsNullOrEmpty(e.StyleId) ? e.StyleId : names.TryGetValue(e, out var n) ? n : null;

        static string Text(Element e)
        {
            switch (e)
            {
                case Label l: return l.FormattedText?.ToString() ?? l.Text;
                case Entry entry when entry.IsPassword && !string.IsNullOrEmpty(entry.Text): return new string('*', entry.Text.Length);
                case InputView i: return string.IsNullOrEmpty(i.Text) ? "(" + Placeholder(i) + ")" : i.Text;
                case SfButton b: return b.Text;
                case ToggleButton t: return (t.IsChecked == true ? "[x] " : "[ ] ") + t.Text;
                case CheckBox c: return c.IsChecked ? "[x]" : "[ ]";
                case SfSwitch s: return s.IsOn == true ? "on" : "off";
                case SfComboBox c: return string.IsNullOrEmpty(c.Text) ? "(" + c.Watermark + ")" : c.Text;
                case Picker p: return p.SelectedIndex >= 0 ? p.Items[p.SelectedIndex] : "(" + p.Title + ")";
                case SfDatePicker d: return d.Date.ToString("yyyy-MM-dd") + (d.IsOpen ? " (open)" : "");
                case SfTabItem t: return (t.IsVisible ? "*" : "") + t.Title;
                case SfBadgeView b: return b.BadgeText;
                case Image i: return (i.Source as UriImageSource)?.Uri?.ToString() ?? (i.Source as FileImageSource)?.File;
                case WebView w: return (w.Source as UrlWebViewSource)?.Url;
                default: return null;
            }
        }

        static string Placeholder(Element e) => (e as Entry)?.Placeholder ?? (e as Editor)?.Placeholder;

        static bool Tappable(Element e) => e is View v && (v.GestureRecognizers.Any(g => g is TapGestureRecognizer) || e is SfEffectsView);

        static string Line(Element e, Dictionary<Element, string> names)
        {
            var name = Name(e, names);
            var text = Text(e);
            var input = e is InputView || e is SfButton || e is ToggleButton || e is CheckBox || e is SfSwitch || e is SfComboBox
                || e is Picker || e is SfDatePicker;
            var tappable = Tappable(e);
            if (string.IsNullOrEmpty(text) && !input && !tappable && (name == null || e is Layout && e.GetType().Namespace == "Xamarin.Forms")) return null;
            var line = e.GetType().Name + (name != null ? " [" + name + "]" : "") + (string.IsNullOrEmpty(text) ? "" : " " + Glyphs(text.Replace("\n", " ")));
            if (tappable) line += " (tap)";
            if (e is VisualElement v && !v.IsEnabled) line += " (disabled)";
            return line;
        }

        // icon-font glyphs (private use area) print as \uXXXX
        static string Glyphs(string text) => string.Concat(text.Select(c => c >= '\ue000' && c <= '\uf8ff' ? $"\\u{(int)c:x4}" : c.ToString()));

        // Finds the target among the top layer's elements: by name, then by exact text, then by kind (e.g. SfEffectsView),
        // then by text containing it; "TARGET#N" takes the N-th (1-based) match.
        static Element Find(string target, Func<Element, bool> kind)
        {
            var page = Top();
            var names = Names(page);
            var all = Elements(page).Where(kind).ToList();
            var n = 1;
            var hash = target.LastIndexOf('#');
            if (hash > 0 && int.TryParse(target.Substring(hash + 1), out var i)) { n = i; target = target.Substring(0, hash); }
            var matches = new Func<Element, bool>[]
            {
                e => Name(e, names) == target,
                e => Text(e)?.Trim() == target || Placeholder(e) == target,
                e => e.GetType().Name == target,
                e => Text(e)?.Contains(target) == true,
            }.Select(m => all.Where(m).ToList()).FirstOrDefault(l => l.Count > 0);
            return matches?.Count >= n ? matches[n - 1] : throw new NotOnScreenException($"no '{target}' (#{n}) on the screen:{Environment.NewLine}{Render(page)}");
        }

        static void Type(Element e, string text)
        {
            var v = (InputView)e;
            v.SetValue(VisualElement.IsFocusedPropertyKey, true);
            // Setting Text once raises a single TextChanged carrying the whole text, where typing
            // on a keyboard raises one per keystroke.
            v.Text = text;
            v.SetValue(VisualElement.IsFocusedPropertyKey, false);
        }

        static void Tap(Element e)
        {
            if (e is VisualElement ve && !ve.IsEnabled) throw new InvalidOperationException(e.GetType().Name + " is disabled");
            switch (e)
            {
                case SfButton b: b.SendClicked(); return;
                case ToggleButton t: t.IsChecked = t.IsChecked != true; return;
                case CheckBox c: c.IsChecked = !c.IsChecked; return;
                case SfSwitch s: s.IsOn = s.IsOn != true; return;
                case SfTabItem t: ((SfTabView)t.Parent).SelectedIndex = ((SfTabView)t.Parent).Items.IndexOf(t); return;
            }
            // the nearest tappable container handles the touch; an SfListView item also reports its tap
            var handled = false;
            for (Element child = null, p = e; p != null && !(p is Page); child = p, p = p.Parent)
            {
                // SendTapped fires the recognizer whatever its NumberOfTapsRequired is, where a
                // real single tap would not trigger a recognizer that needs two.
                if (!handled && p is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                { tap.SendTapped(view); handled = true; }
                else if (!handled && p is SfEffectsView effects) { effects.SendTouchUp(); handled = true; }
                else if (!handled && p is SfButton button) { button.SendClicked(); handled = true; }
                else if (p is SfListView list && child != null) { list.SendItemTapped(child.BindingContext); return; }
            }
            if (!handled) throw new InvalidOperationException("nothing to tap at " + e.GetType().Name + " " + Text(e));
        }

        static void Pick(Element e, string text)
        {
            switch (e)
            {
                case SfComboBox c:
                    c.SelectedItem = c.DataSource?.Cast<object>().FirstOrDefault(i => c.GetDisplayText(i) == text)
                        ?? throw new NotOnScreenException($"no item '{text}' in {c.StyleId}");
                    return;
                case SfDatePicker d:
                    d.Date = DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    d.SendOkButtonClicked();
                    return;
                case Picker p:
                    p.SelectedIndex = p.Items.IndexOf(text) >= 0 ? p.Items.IndexOf(text) : throw new NotOnScreenException($"no item '{text}' in {p.StyleId}");
                    return;
            }
        }

        static void Tab(int index)
        {
            var modals = Application.Current.NavigationProxy.ModalStack;
            if (PopupNavigation.Instance.PopupStack.Count > 0 || modals.Count > 0 || !(Application.Current.MainPage is TabbedPage tabs))
                throw new InvalidOperationException("no tabs on the screen");
            if (index < 0 || index >= tabs.Children.Count) throw new InvalidOperationException("no tab " + index);
            tabs.CurrentPage = tabs.Children[index];
        }

        // The phone's back key: a popup closes, else the modal page, else the navigation stack pops (pages may refuse).
        static void Back()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                if (!popups[popups.Count - 1].SendBackButtonPressed()) PopupNavigation.Instance.PopAsync();
                return;
            }
            var modals = Application.Current.NavigationProxy.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed()) Application.Current.NavigationProxy.PopModalAsync();
                return;
            }
            // The result is ignored, so a back press that the main page does not handle leaves the
            // app running, where Android would close the activity.
            Application.Current.MainPage.SendBackButtonPressed();
        }
    }
}
