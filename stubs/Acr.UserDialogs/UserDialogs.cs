// Stand-in for the Acr.UserDialogs package (no registry here serves it): the phone's dialogs appear on
// the console. Alert and Toast print a line; Confirm, Prompt and ActionSheet print the question and the
// choices and read the answer as one line from the console's input (an empty line or the end of the
// input cancels). Console.In is read at each call, so tests can answer through Console.SetIn.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", CancellationToken? cancelToken = null);
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);
        IDisposable ActionSheet(ActionSheetConfig config);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogsImpl();
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null)
        {
            Text = text;
            Action = action;
        }

        public string Text { get; set; }
        public Action Action { get; set; }
    }

    public class ActionSheetConfig
    {
        public string Title { get; set; }
        public ActionSheetOption Cancel { get; set; }
        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();

        public ActionSheetConfig Add(string text, Action action = null)
        {
            Options.Add(new ActionSheetOption(text, action));
            return this;
        }
    }

    class UserDialogsImpl : IUserDialogs
    {
        /// <summary>
        /// Completes at once after printing, whereas the library's task finishes only when the
        /// alert is dismissed; here the token is checked only before printing, not while a dialog
        /// would be open.
        /// </summary>
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            cancelToken?.ThrowIfCancellationRequested();
            Console.WriteLine($"[Alert] {Heading(title)}{message}");
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            cancelToken?.ThrowIfCancellationRequested();
            okText = okText ?? "OK";
            Console.WriteLine($"[Confirm] {Heading(title)}{message} ({okText} / {cancelText ?? "Cancel"})");
            var answer = ReadAnswer();
            var yes = answer != null && (answer.Equals("y", StringComparison.OrdinalIgnoreCase)
                                         || answer.Equals("yes", StringComparison.OrdinalIgnoreCase)
                                         || answer.Equals("ok", StringComparison.OrdinalIgnoreCase)
                                         || answer.Equals(okText, StringComparison.OrdinalIgnoreCase));
            return Task.FromResult(yes);
        }

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", CancellationToken? cancelToken = null)
        {
            cancelToken?.ThrowIfCancellationRequested();
            Console.WriteLine($"[Prompt] {Heading(title)}{message}" + (string.IsNullOrEmpty(placeholder) ? "" : $" [{placeholder}]"));
            var answer = ReadAnswer();
            return Task.FromResult(answer == null ? new PromptResult(false, "") : new PromptResult(true, answer));
        }

        /// <summary>
        /// The timer is ignored and the returned object does nothing on Dispose, unlike the
        /// library, where disposing closes the toast.
        /// </summary>
        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            Console.WriteLine($"[Toast] {title}");
            return new Closed();
        }

        /// <summary>
        /// Blocks until the answer is read and runs the chosen or cancel action before returning,
        /// whereas the library returns at once and runs an action only when its option is tapped.
        /// </summary>
        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            Console.WriteLine($"[ActionSheet] {config.Title}");
            for (var i = 0; i < config.Options.Count; i++)
                Console.WriteLine($"  {i + 1}. {config.Options[i].Text}");
            if (config.Cancel != null)
                Console.WriteLine($"  (empty line: {config.Cancel.Text})");

            var answer = ReadAnswer();
            ActionSheetOption chosen = null;
            if (answer != null && int.TryParse(answer, out var number) && number >= 1 && number <= config.Options.Count)
                chosen = config.Options[number - 1];
            else if (answer != null)
                foreach (var option in config.Options)
                    if (string.Equals(option.Text, answer, StringComparison.OrdinalIgnoreCase))
                        chosen = option;
            (chosen ?? config.Cancel)?.Action?.Invoke();
            return new Closed();
        }

        static string Heading(string title) => string.IsNullOrEmpty(title) ? "" : title + ": ";

        // One line of the console's input, trimmed; null for an empty line or the end of the input.
        static string ReadAnswer()
        {
            var line = Console.In.ReadLine()?.Trim();
            return string.IsNullOrEmpty(line) ? null : line;
        }

        class Closed : IDisposable
        {
            public void Dispose() { }
        }
    }
}
