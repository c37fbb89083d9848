using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Phone;
using TorneVex.Models;
using Xamarin.Forms;
using Xunit;

namespace TorneVex.Tests
{
    // Application.Current, the console and the app's static state are global: the app's tests run one at a time.
    [CollectionDefinition(AppHarness.Collection, DisableParallelization = true)]
    public class AppCollection
    {
    }

    /// <summary>
    /// Runs the real App on the phone stand-in against the in-process ApiServer (fresh seed, fresh app data)
    /// and drives its pages as a user does. Use in a test of [Collection(AppHarness.Collection)]:
    /// <c>await using var app = await AppHarness.StartAsync();</c>
    /// </summary>
    public sealed class AppHarness : IAsyncDisposable
    {
        public const string Collection = "App";
        public const string User = "alex@example.com", Password = "Springfield1!";
        public const string MfaUser = "sam@example.com", MfaPassword = "Springfield2!";

        // MobileClient keeps the address it first reads, so every server of this run listens on one port.
        static readonly string url = "http://127.0.0.1:" + FreePort();
        static readonly TimeSpan timeout = TimeSpan.FromSeconds(20);

        readonly Transcript transcript = new Transcript();
        readonly TextWriter consoleOut = Console.Out;
        readonly string dataFolder = Path.Combine(Path.GetTempPath(), "tornevex-phone-" + Guid.NewGuid().ToString("N"));

        public WebApplication Server { get; private set; }
        public ApiServer.Store Store => (ApiServer.Store)Server.Services.GetService(typeof(ApiServer.Store));

        /// <summary>The mailbox of the password account (User).</summary>
        public ApiServer.Mailbox Box => Store.Accounts.Single(a => a.User == User).Box;

        /// <summary>What the app and the server printed (dialogs, toasts, the second factor's code).</summary>
        public string Output => transcript.ToString();

        AppHarness()
        {
        }

        public static async Task<AppHarness> StartAsync()
        {
            var harness = new AppHarness();
            Environment.SetEnvironmentVariable("SERVICE_URL", url);
            // A fresh install: the app's data (saved sign-in) lives under XDG_DATA_HOME.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", harness.dataFolder);
            Console.SetOut(harness.transcript);
            harness.Answer();
            harness.Server = await ApiServer.Program.Start(url);
            await harness.RestartAppAsync();
            return harness;
        }

        /// <summary>
        /// Starts the app, lets setUp change the password account's mailbox, signs in as that account on LoginPage
        /// (ticking "keep me logged in" when asked) and waits for the inbox.
        /// </summary>
        public static async Task<AppHarness> SignInAsync(Action<ApiServer.Mailbox> setUp = null, bool keepLoggedIn = false)
        {
            var app = await StartAsync();
            setUp?.Invoke(app.Box);
            await app.WaitForPage<TorneVex.MobileApp.Views.LoginPage>();
            await app.Type("Email", User);
            await app.Type("Password", Password);
            if (keepLoggedIn)
                await app.Tap(await app.Find<CheckBox>());
            await app.Tap("Login");
            await app.WaitForPage<TorneVex.MobileApp.Views.InboxPage>();
            return app;
        }

        /// <summary>Starts the app anew on the same data, as when the user opens it again.</summary>
        public Task RestartAppAsync() => Handset.Start(() => new TorneVex.MobileApp.App());

        public async ValueTask DisposeAsync()
        {
            try
            {
                // Fails the test when an exception reached the main thread after its last wait.
                await Handset.WaitUntil(() => true);
            }
            finally
            {
                await Server.StopAsync();
                await Server.DisposeAsync();
                Console.SetOut(consoleOut);
                Console.SetIn(new StringReader(""));
                try { Directory.Delete(dataFolder, true); } catch (IOException) { }
            }
        }

        /// <summary>The lines the user types at the next dialogs (Confirm, Prompt, ActionSheet); none: cancel.</summary>
        public void Answer(params string[] lines) =>
            Console.SetIn(new StringReader(string.Concat(lines.Select(line => line + "\n"))));

        public Task<T> OnMain<T>(Func<T> function) => Handset.InvokeAsync(function);

        public Task OnMain(Func<Task> function) => Handset.InvokeAsync(function);

        public async Task WaitUntil(Func<bool> condition)
        {
            try
            {
                await Handset.WaitUntil(condition, timeout);
            }
            catch (TimeoutException e)
            {
                var output = Output;
                throw new TimeoutException(e.Message + "\nLast printed:\n" + output.Substring(Math.Max(0, output.Length - 3000)), e);
            }
        }

        /// <summary>Waits until the phone shows a page of type T (a popup counts) and returns it.</summary>
        public async Task<T> WaitForPage<T>() where T : Page
        {
            await WaitUntil(() => Handset.CurrentPage is T);
            return (T)await OnMain(() => Handset.CurrentPage);
        }

        public Task WaitForOutput(string text) => WaitUntil(() => Output.Contains(text));

        /// <summary>
        /// Waits until the page shown holds a visible element of type T whose x:Name, text or placeholder is
        /// nameOrText (any such element when null), and returns it.
        /// </summary>
        public async Task<T> Find<T>(string nameOrText = null) where T : Element
        {
            T found = null;
            await WaitUntil(() => (found = All<T>(nameOrText).FirstOrDefault()) != null);
            return found;
        }

        /// <summary>The visible elements of type T on the page shown, in tree order.</summary>
        public Task<List<T>> FindAll<T>(string nameOrText = null) where T : Element =>
            OnMain(() => All<T>(nameOrText).ToList());

        /// <summary>The texts of the visible labels on the page shown.</summary>
        public Task<List<string>> Texts() => OnMain(() => All<Label>(null).Select(TextOf).Where(t => t != null).ToList());

        public Task WaitForText(string text) => WaitUntil(() => All<Label>(text).Any());

        /// <summary>Types text into the entry, editor or search bar with the x:Name or placeholder given.</summary>
        public async Task Type(string nameOrPlaceholder, string text)
        {
            var input = await Find<View>(nameOrPlaceholder);
            await OnMain(() =>
            {
                if (!(input is InputView))
                    throw new InvalidOperationException(input.GetType().Name + " takes no text");
                ((IElementController)input).SetValueFromRenderer(InputView.TextProperty, text);
                return true;
            });
        }

        /// <summary>Taps what shows nameOrText: the element itself or the nearest one above it that takes a tap.</summary>
        public async Task Tap(string nameOrText) => await Tap(await Find<Element>(nameOrText));

        public Task Tap(Element element) => OnMain(() => { TapOn(element); return true; });

        /// <summary>
        /// Taps the task on the Request Action popup shown. Where the app asks first (the task's ConfirmationMessage,
        /// e.g. Forward and Check Deposit after 3 pm and at weekends), the user answers OK; no answer is left waiting.
        /// </summary>
        public async Task TapTask(string task)
        {
            var shown = await Find<Element>(task);
            await OnMain(() =>
            {
                Answer(((TaskRequest)shown.BindingContext).ConfirmationMessage == null ? new string[0] : new[] { "ok" });
                TapOn(shown);
                Answer();
                return true;
            });
        }

        /// <summary>Taps the tab (of the tab bar shown) with the given title.</summary>
        public Task TapTab(string title) => OnMain(() =>
        {
            var item = Shell.Current.CurrentItem;
            var section = item.Items.First(s => s.Title == title);
            if (((IShellItemController)item).ProposeSection(section))
                ((IElementController)item).SetValueFromRenderer(ShellItem.CurrentItemProperty, section);
            return true;
        });

        /// <summary>Taps the inner tab (of the tabbed page shown) with the given title.</summary>
        public async Task TapInnerTab(string title)
        {
            var tabs = await WaitForPage<TabbedPage>();
            await OnMain(() => tabs.CurrentPage = tabs.Children.First(c => c.Title == title));
        }

        /// <summary>Opens the flyout and taps the item with the given text or title.</summary>
        public Task TapFlyout(string text) => OnMain(() =>
        {
            var shell = (IShellController)Shell.Current;
            var element = shell.GenerateFlyoutGrouping().SelectMany(group => group)
                .First(e => (e as MenuItem)?.Text == text || (e as BaseShellItem)?.Title == text);
            shell.OnFlyoutItemSelected(element);
            return true;
        });

        /// <summary>Presses the phone's back button.</summary>
        public Task Back() => OnMain(() => Application.Current.MainPage.SendBackButtonPressed());

        /// <summary>
        /// The visible elements of type T on the page shown, read on the main thread: for conditions of WaitUntil
        /// and functions of OnMain.
        /// </summary>
        public static IEnumerable<T> Shown<T>(string nameOrText = null) where T : Element => All<T>(nameOrText);

        // The tree walk and taps below run on the main thread.

        static IEnumerable<T> All<T>(string nameOrText) where T : Element =>
            Visible(Handset.CurrentPage).OfType<T>().Where(e => nameOrText == null || Matches(e, nameOrText));

        static IEnumerable<Element> Visible(Element element)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            foreach (var child in Children(element))
                foreach (var e in Visible(child))
                    yield return e;
        }

        static IEnumerable<Element> Children(Element element)
        {
            var children = new List<Element>();
            if (element is Page page)
                children.AddRange(page.ToolbarItems);
            if (element is SwipeView swipe)
                foreach (var items in new[] { swipe.LeftItems, swipe.RightItems, swipe.TopItems, swipe.BottomItems })
                    children.AddRange(items.OfType<Element>());
            if (element is ItemsView itemsView)
                Realize(itemsView);
            if (element is ListView list)
                children.AddRange(((ITemplatedItemsView<Cell>)list).TemplatedItems);
            if (element is ViewCell cell)
                children.Add(cell.View);
            children.AddRange(((IElementController)element).LogicalChildren.Where(c => !children.Contains(c)));
            return children;
        }

        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> realized =
            new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        // As the list's renderer does, makes a view from the item template for each item (kept while the item stays).
        static void Realize(ItemsView itemsView)
        {
            var views = realized.GetOrCreateValue(itemsView);
            var items = new List<object>();
            foreach (var item in itemsView.ItemsSource ?? new object[0])
                if (itemsView is GroupableItemsView { IsGrouped: true } && item is IEnumerable group)
                    items.AddRange(group.Cast<object>());
                else
                    items.Add(item);
            foreach (var gone in views.Keys.Where(k => !items.Contains(k)).ToList())
            {
                itemsView.RemoveLogicalChild(views[gone]);
                views.Remove(gone);
            }
            foreach (var item in items.Where(i => !views.ContainsKey(i)))
            {
                var template = itemsView.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, itemsView) : itemsView.ItemTemplate;
                var view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                itemsView.AddLogicalChild(view);
                views[item] = view;
            }
        }

        static bool Matches(Element element, string nameOrText) =>
            element.StyleId == nameOrText || TextOf(element) == nameOrText ||
            (element as InputView)?.Placeholder == nameOrText;

        static string TextOf(Element element) => element switch
        {
            Label label => label.Text ?? label.FormattedText?.ToString(),
            Button button => button.Text,
            InputView input => input.Text,
            MenuItem item => item.Text,
            TextCell cell => cell.Text,
            _ => null
        };

        static void TapOn(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                switch (e)
                {
                    case Button button: button.SendClicked(); return;
                    case ImageButton imageButton: imageButton.SendClicked(); return;
                    case SwipeItem swipeItem: swipeItem.OnInvoked(); return;
                    case SwipeItemView swipeItemView: swipeItemView.OnInvoked(); return;
                    case MenuItem menuItem: ((IMenuItemController)menuItem).Activate(); return;
                    case CheckBox checkBox: checkBox.IsChecked = !checkBox.IsChecked; return;
                    case Switch toggle: toggle.IsToggled = !toggle.IsToggled; return;
                    case RadioButton radio: radio.IsChecked = true; return;
                    case Cell cell when cell.Parent is ListView list:
                        list.NotifyRowTapped(((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGlobalIndexOfItem(cell.BindingContext), cell);
                        return;
                }
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(view);
                    return;
                }
                if (e is View item && item.Parent is SelectableItemsView items && items.SelectionMode != SelectionMode.None)
                {
                    if (items.SelectionMode == SelectionMode.Single)
                        items.SelectedItem = item.BindingContext;
                    else
                        items.SelectedItems.Add(item.BindingContext);
                    return;
                }
            }
            throw new InvalidOperationException("Nothing takes a tap at " + element.GetType().Name);
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Collects what is printed; the app and the server write from several threads.
        sealed class Transcript : TextWriter
        {
            readonly StringBuilder text = new StringBuilder();

            public override Encoding Encoding => Encoding.UTF8;

            public override void Write(char value)
            {
                lock (text) text.Append(value);
            }

            public override void Write(string value)
            {
                lock (text) text.Append(value);
            }

            public override string ToString()
            {
                lock (text) return text.ToString();
            }
        }
    }
}
