// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity: hosts the Forms app on the console screen (pages as text, typed touch).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        internal Screen Screen { get; private set; }

        bool stopped;

        protected void LoadApplication(Application application)
        {
            // No native views or renderers are made here, unlike Xamarin.Forms. The screen is
            // console text built from the page tree, and navigation at the application level goes
            // to this Screen.
            Screen = new Screen(application);
            application.SendStart();
        }

        protected internal override void OnStart()
        {
            base.OnStart();
            if (stopped)
                Screen?.Application.SendResume();
            stopped = false;
        }

        protected internal override void OnStop()
        {
            base.OnStop();
            stopped = true;
            Screen?.Application.SendSleep();
        }

        protected internal override void OnDestroy()
        {
            base.OnDestroy();
            Screen?.Close();
        }
    }

    /// <summary>
    /// The console as the phone's screen: the application's modal navigation, the pages it shows,
    /// their text, alerts and action sheets, and touch given as text.
    /// </summary>
    sealed class Screen : INavigation
    {
        readonly List<Page> modals = new List<Page>();
        readonly List<Dialog> dialogs = new List<Dialog>();
        readonly ConditionalWeakTable<Cell, object> appeared = new ConditionalWeakTable<Cell, object>();
        List<Page> shown = new List<Page>();
        string printed;

        public Screen(Application application)
        {
            Application = application;
            application.NavigationProxy.Inner = this;
            application.PropertyChanged += (s, e) =>
            {
                // A new main page replaces everything on the screen, modal pages too.
                if (e.PropertyName == nameof(Application.MainPage))
                    modals.Clear();
            };
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => dialogs.Add(new Dialog(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => dialogs.Add(new Dialog(args)));
            Looper.MainLooper.Idle += update;
        }

        public Application Application { get; }

        /// <summary>The text the screen shows now.</summary>
        public string Text { get; private set; } = "";

        public void Close()
        {
            Looper.MainLooper.Idle -= update;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        #region INavigation (the application level: modal pages)

        public IReadOnlyList<Page> ModalStack => modals.ToList();

        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public Task PushModalAsync(Page modal)
        {
            return PushModalAsync(modal, true);
        }

        /// <summary>
        /// The animated flag is ignored and the task is already complete, unlike Xamarin.Forms,
        /// which shows the page before its task completes. The page is only added to the list here.
        /// It gets IsPlatformEnabled and Appearing when update next runs after the main loop's
        /// burst, and a pop likewise brings Disappearing only then.
        /// </summary>
        public Task PushModalAsync(Page modal, bool animated)
        {
            modals.Add(modal);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            return PopModalAsync(true);
        }

        public Task<Page> PopModalAsync(bool animated)
        {
            if (modals.Count == 0)
                throw new InvalidOperationException("There is no modal page to pop.");
            var modal = modals[modals.Count - 1];
            modals.RemoveAt(modals.Count - 1);
            return Task.FromResult(modal);
        }

        public Task PushAsync(Page page)
        {
            return PushAsync(page, true);
        }

        public Task PushAsync(Page page, bool animated)
        {
            throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public Task PopToRootAsync()
        {
            return PopToRootAsync(true);
        }

        public Task PopToRootAsync(bool animated)
        {
            throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public void InsertPageBefore(Page page, Page before)
        {
            throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
        }

        public void RemovePage(Page page)
        {
            throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
        }

        #endregion

        #region What is shown

        /// <summary>The top modal page, else the main page; each container with the page it shows, down to the leaf.</summary>
        List<Page> showing()
        {
            var pages = new List<Page>();
            var page = modals.Count > 0 ? modals[modals.Count - 1] : Application.MainPage;
            while (page != null)
            {
                pages.Add(page);
                if (page is FlyoutPage flyout)
                {
                    if (modals.Count == 0 && flyout.Flyout != null)
                        pages.Add(flyout.Flyout);
                    page = flyout.Detail;
                }
                else
                    page = (page as IPageContainer<Page>)?.CurrentPage;
            }
            return pages;
        }

        Page menu => modals.Count == 0 ? (Application.MainPage as FlyoutPage)?.Flyout : null;

        /// <summary>After each burst of main-loop work: pages left and shown hear of it, and a changed screen is printed.</summary>
        void update()
        {
            // In Xamarin.Forms the renderers drive Appearing, Disappearing and IsPlatformEnabled.
            // Here they come only from comparing the page chain before and after a burst of
            // main-loop work. A page that is pushed and popped within one burst therefore never
            // appears, and a page swapped out and back in within one burst hears nothing.
            var now = showing();
            foreach (var page in shown.AsEnumerable().Reverse().Where(p => !now.Contains(p)))
                ((IPageController)page).SendDisappearing();
            var before = shown;
            shown = now;
            foreach (var page in now.Where(p => !before.Contains(p)))
            {
                // The page is on the screen: what waited for the platform (alerts) goes ahead.
                page.IsPlatformEnabled = true;
                ((IPageController)page).SendAppearing();
            }

            var rows = new List<Cell>();
            Text = render(rows);
            if (Text != printed)
            {
                printed = Text;
                Console.Out.WriteLine();
                Console.Out.WriteLine(Text);
            }
            // A tall screen: every row that is printed has come into view.
            foreach (var cell in rows)
            {
                object seen;
                if (!appeared.TryGetValue(cell, out seen))
                {
                    appeared.Add(cell, null);
                    ((IListViewController)cell.Parent).SendCellAppearing(cell);
                }
            }
        }

        string render(List<Cell> rows)
        {
            var sb = new StringBuilder();
            var pages = showing();
            var leaf = pages.Last();
            sb.AppendLine("== " + leaf.Title + " ==");
            var tools = toolbar(pages);
            if (tools.Count > 0)
                sb.AppendLine("toolbar: " + string.Join(" ", tools.Select(t => "[" + t.Text + "]")));
            foreach (var item in items(leaf))
            {
                sb.AppendLine(item.Line);
                if (item.Cell != null)
                    rows.Add(item.Cell);
            }
            if (menu != null)
            {
                sb.AppendLine("-- menu --");
                foreach (var item in items(menu))
                {
                    sb.AppendLine(item.Line);
                    if (item.Cell != null)
                        rows.Add(item.Cell);
                }
            }
            if (dialogs.Count > 0)
            {
                var dialog = dialogs[0];
                sb.AppendLine("-- dialog: " + dialog.Title + " --");
                if (!string.IsNullOrEmpty(dialog.Message))
                    sb.AppendLine(dialog.Message);
                sb.AppendLine(string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")));
            }
            return sb.ToString().TrimEnd('\n');
        }

        static List<ToolbarItem> toolbar(List<Page> pages)
        {
            return pages.SelectMany(p => p.ToolbarItems).Where(t => !string.IsNullOrEmpty(t.Text)).ToList();
        }

        /// <summary>One line of the screen: what it shows, and what a tap on one of its texts does.</summary>
        sealed class Item
        {
            public string Line;
            public List<string> Texts = new List<string>();
            public Func<string, bool> Tap = text => false;
            public Cell Cell;
            public InputView Input;
        }

        static List<Item> items(Element root)
        {
            var list = new List<Item>();
            walk(root, root, list);
            return list;
        }

        static void walk(Element element, Element root, List<Item> list)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    {
                        var text = labelText(label);
                        if (!string.IsNullOrEmpty(text))
                            list.Add(new Item { Line = text, Texts = { text }, Tap = t => toggleBeside(label) || tapAncestor(label, root) });
                        return;
                    }
                case Button button:
                    list.Add(new Item { Line = "[" + button.Text + "]", Texts = { button.Text }, Tap = t => click(button) });
                    return;
                case InputView input:
                    {
                        var text = input is Entry entry && entry.IsPassword ? new string('*', (input.Text ?? "").Length) : input.Text;
                        var kind = input is Editor ? "editor" : input is SearchBar ? "search" : "entry";
                        list.Add(new Item { Line = kind + name(input) + ": " + (string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(input.Placeholder) ? "(" + input.Placeholder + ")" : text), Input = input });
                        return;
                    }
                case Switch toggle:
                    list.Add(new Item { Line = "switch" + name(toggle) + ": " + (toggle.IsToggled ? "on" : "off") });
                    return;
                case Picker picker:
                    {
                        var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(" + picker.Title + ")";
                        list.Add(new Item { Line = "picker" + name(picker) + ": " + selected });
                        return;
                    }
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        list.Add(new Item { Line = "(busy)" });
                    return;
                case ListView listView:
                    rowsOf(listView, root, list);
                    return;
                case WebView web:
                    if (web.Source is UrlWebViewSource url)
                        list.Add(new Item { Line = "web: " + url.Url });
                    else if (web.Source is HtmlWebViewSource html)
                        foreach (var line in htmlLines(html.Html))
                            list.Add(new Item { Line = line });
                    return;
                case Image image:
                    // A picture from a file on the device shows as its file name.
                    if (image.Source is FileImageSource file && System.IO.File.Exists(file.File))
                    {
                        var line = "image: " + System.IO.Path.GetFileName(file.File);
                        list.Add(new Item { Line = line, Texts = { line }, Tap = t => tapAncestor(image, root) });
                    }
                    // An icon with a tap gesture shows no text: it is printed and tapped by its file name.
                    else if (image.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && image.Source is FileImageSource icon)
                        list.Add(new Item { Line = "[image " + System.IO.Path.GetFileName(icon.File) + "]", Texts = { System.IO.Path.GetFileName(icon.File) }, Tap = t => tapAncestor(image, root) });
                    return;
                case View video when video.GetType().FullName == "Rox.Xamarin.Video.Portable.VideoView":
                    {
                        // The video library's view: the address it plays from, and whether it plays.
                        dynamic player = video;
                        list.Add(new Item { Line = "video: " + player.Source + (player.IsPlaying ? " (playing)" : "") });
                        return;
                    }
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                walk(child, root, list);
        }

        static string name(Element element)
        {
            return string.IsNullOrEmpty(element.StyleId) ? "" : " " + element.StyleId;
        }

        static string labelText(Label label)
        {
            if (label.FormattedText != null)
                return string.Concat(label.FormattedText.Spans.Select(s => s.Text));
            return label.Text;
        }

        /// <summary>The text a browser shows for the HTML, a line per block; a frame shows its address.</summary>
        static IEnumerable<string> htmlLines(string html)
        {
            var text = Regex.Replace(html ?? "", @"<(head|script|style)[\s\S]*?</\1>", "", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<iframe[^>]*\bsrc=['""]([^'""]*)['""][^>]*>", "\n[frame: $1]\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/?div|/?p|/?h\d|/?li|/?tr)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            return text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0);
        }

        static void rowsOf(ListView listView, Element root, List<Item> list)
        {
            if (listView.Header is View header)
                walk(header, root, list);
            var templated = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            if (listView.IsGroupingEnabled)
            {
                for (int g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    if (group.HeaderContent != null)
                        list.Add(row(listView, group.HeaderContent, -1, -1));
                    for (int i = 0; i < group.Count; i++)
                        list.Add(row(listView, group[i], g, i));
                }
            }
            else
            {
                for (int i = 0; i < templated.Count; i++)
                    list.Add(row(listView, templated[i], -1, i));
            }
            if (listView.Footer is View footer)
                walk(footer, root, list);
        }

        /// <summary>A list row: the texts of its cell on one line; a tap goes to a button or tappable view in it, else to the row.</summary>
        static Item row(ListView listView, Cell cell, int group, int index)
        {
            var item = new Item { Cell = cell };
            var inner = new List<Item>();
            switch (cell)
            {
                case ViewCell viewCell:
                    if (viewCell.View != null)
                        walk(viewCell.View, viewCell.View, inner);
                    break;
                case TextCell textCell:
                    inner.Add(new Item { Line = textCell.Text, Texts = { textCell.Text } });
                    if (!string.IsNullOrEmpty(textCell.Detail))
                        inner.Add(new Item { Line = textCell.Detail, Texts = { textCell.Detail } });
                    break;
            }
            item.Line = "- " + string.Join(" | ", inner.Select(i => i.Line));
            item.Texts.AddRange(inner.SelectMany(i => i.Texts));
            // The whole row answers to its text as read, without an indent (e.g. a sub-category's).
            item.Texts.Add(item.Line.Substring(2).Trim());
            item.Tap = text =>
            {
                if (inner.Any(i => i.Texts.Contains(text) && i.Tap(text)))
                    return true;
                if (index < 0)
                    return false;
                if (group < 0)
                    ((IListViewController)listView).NotifyRowTapped(index, cell);
                else
                    ((IListViewController)listView).NotifyRowTapped(group, index, cell);
                return true;
            };
            return item;
        }

        /// <summary>A switch built without a name is reached through the label in its grid row: a tap on the label toggles it.</summary>
        static bool toggleBeside(Label label)
        {
            var toggle = (label.Parent as Grid)?.Children.OfType<Switch>().FirstOrDefault(s => Grid.GetRow(s) == Grid.GetRow(label));
            if (toggle == null || !toggle.IsEnabled)
                return false;
            toggle.IsToggled = !toggle.IsToggled;
            return true;
        }

        static bool click(Button button)
        {
            if (!button.IsEnabled)
                return false;
            ((IButtonController)button).SendClicked();
            return true;
        }

        static readonly ConditionalWeakTable<TapGestureRecognizer, StrongBox<DateTime>> lastTaps = new ConditionalWeakTable<TapGestureRecognizer, StrongBox<DateTime>>();

        /// <summary>Taps the nearest view from the label up to the root that has a tap gesture recognizer.</summary>
        static bool tapAncestor(Element element, Element root)
        {
            for (var e = element; e != null; e = e == root ? null : e.Parent)
            {
                if (e is View view && view.IsEnabled)
                {
                    var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap != null)
                    {
                        // A double-tap recognizer fires on the second of two taps within half a second.
                        var last = lastTaps.GetOrCreateValue(tap);
                        bool fire = tap.NumberOfTapsRequired < 2 || DateTime.UtcNow - last.Value < TimeSpan.FromMilliseconds(500);
                        last.Value = fire ? DateTime.MinValue : DateTime.UtcNow;
                        if (fire)
                            tap.SendTapped(view);
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region Touch

        /// <summary>Taps what shows the text: a dialog button, a toolbar item, a button, a tappable view, a list row; the page first, then the menu.</summary>
        public bool Tap(string text)
        {
            if (dialogs.Count > 0)
            {
                var dialog = dialogs[0];
                if (!dialog.Buttons.Contains(text))
                    return notFound(text);
                dialogs.RemoveAt(0);
                dialog.Answer(text);
                return true;
            }
            var pages = showing();
            var tool = toolbar(pages).FirstOrDefault(t => t.Text == text);
            if (tool != null)
            {
                ((IMenuItemController)tool).Activate();
                return true;
            }
            foreach (var root in new[] { pages.Last(), menu }.Where(r => r != null))
                foreach (var item in items(root))
                    if (item.Texts.Contains(text) && item.Tap(text))
                        return true;
            return notFound(text);
        }

        /// <summary>Types into the entry or editor with that x:Name; one built without a name by the word the screen shows for it ("entry", "editor", "search"). A picker selects the item with that text.</summary>
        public bool Type(string name, string text)
        {
            foreach (var root in new[] { showing().Last(), menu }.Where(r => r != null))
            {
                var found = NameScope.GetNameScope(root)?.FindByName(name) ?? items(root).FirstOrDefault(i => i.Input != null && i.Line.StartsWith(name + ": "))?.Input;
                if (found is InputView input)
                {
                    input.Text = text;
                    return true;
                }
                if (found is Picker picker && picker.Items.Contains(text))
                {
                    picker.SelectedIndex = picker.Items.IndexOf(text);
                    return true;
                }
            }
            return notFound(name);
        }

        /// <summary>A pull down on the list shown: the first one with pull-to-refresh enabled starts its refresh.</summary>
        public bool Refresh()
        {
            var list = lists(showing().Last()).FirstOrDefault(l => l.IsPullToRefreshEnabled);
            if (list == null)
                return notFound("list to refresh");
            list.BeginRefresh();
            return true;
        }

        static IEnumerable<ListView> lists(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return Enumerable.Empty<ListView>();
            if (element is ListView list)
                return new[] { list };
            return ((IElementController)element).LogicalChildren.ToList().SelectMany(lists);
        }

        /// <summary>The back key: closes a dialog, else the top modal page, else goes back in the page shown; at the root nothing happens.</summary>
        public void Back()
        {
            if (dialogs.Count > 0)
            {
                var dialog = dialogs[0];
                dialogs.RemoveAt(0);
                dialog.Answer(null);
                return;
            }
            if (modals.Count > 0)
            {
                var top = modals[modals.Count - 1];
                if (!top.SendBackButtonPressed())
                    Application.NavigationProxy.PopModalAsync();
                return;
            }
            // When the main page does not handle the back key, this stub does nothing. In
            // Xamarin.Forms on Android, the key passes on to the activity, which then closes.
            Application.MainPage?.SendBackButtonPressed();
        }

        static bool notFound(string text)
        {
            Console.Out.WriteLine("no such item: " + text);
            return false;
        }

        #endregion

        /// <summary>An alert or action sheet waiting for a tap on one of its buttons.</summary>
        sealed class Dialog
        {
            public string Title, Message;
            public List<string> Buttons = new List<string>();
            public Action<string> Answer;

            public Dialog(AlertArguments args)
            {
                Title = args.Title;
                Message = args.Message;
                if (args.Cancel != null)
                    Buttons.Add(args.Cancel);
                if (args.Accept != null)
                    Buttons.Add(args.Accept);
                Answer = text => args.SetResult(text != null && text == args.Accept);
            }

            public Dialog(ActionSheetArguments args)
            {
                Title = args.Title;
                Buttons.AddRange(args.Buttons.Where(b => b != null));
                if (args.Destruction != null)
                    Buttons.Add(args.Destruction);
                if (args.Cancel != null)
                    Buttons.Add(args.Cancel);
                Answer = text => args.SetResult(text ?? args.Cancel);
            }
        }
    }
}
