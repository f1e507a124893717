// Stands in for Acr.UserDialogs: alerts, confirms, action sheets, prompts, date prompts, progress and
// loading, toasts, as windows on the stand-in phone that the user answers (tap a button, type, back).
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Acr.UserDialogs
{
    public enum InputType { Default, Email, Name, Number, DecimalNumber, Password, NumericPassword, Phone, Url }
    public enum MaskType { None, Clear }

    public class AlertConfig { public string Title { get; set; } public string Message { get; set; } public string OkText { get; set; } = "OK"; public Action OnAction { get; set; } }
    public class ConfirmConfig
    {
        public string Title { get; set; } public string Message { get; set; }
        /// <summary>
        /// Cancel falls back to German text here, while the library's default cancel text is
        /// Cancel.
        /// </summary>
        public string OkText { get; set; } = "OK"; public string CancelText { get; set; } = "Abbrechen";
        public Action<bool> OnAction { get; set; }
    }
    public class ActionSheetOption { public ActionSheetOption(string text, Action action) { Text = text; Action = action; } public string Text { get; } public Action Action { get; } }
    public class ActionSheetConfig
    {
        public string Title { get; set; } public string Message { get; set; }
        public System.Collections.Generic.List<ActionSheetOption> Options { get; } = new System.Collections.Generic.List<ActionSheetOption>();
        public ActionSheetOption Cancel { get; set; } public ActionSheetOption Destructive { get; set; }
        public ActionSheetConfig Add(string text, Action action = null, string icon = null) { Options.Add(new ActionSheetOption(text, action)); return this; }
        public ActionSheetConfig SetCancel(string text = null, Action action = null, string icon = null) { Cancel = new ActionSheetOption(text ?? "Abbrechen", action); return this; }
        public ActionSheetConfig SetDestructive(string text = null, Action action = null, string icon = null) { Destructive = new ActionSheetOption(text ?? "Löschen", action); return this; }
    }
    public class PromptResult
    {
        public PromptResult(bool ok, string text) { Ok = ok; Text = text; }
        public bool Ok { get; } public string Text { get; } public string Value => Text;
    }
    public class PromptConfig
    {
        public string Title { get; set; } public string Message { get; set; } public string Text { get; set; } public string Placeholder { get; set; }
        public string OkText { get; set; } = "OK"; public string CancelText { get; set; } = "Abbrechen";
        public InputType InputType { get; set; }
        public Action<PromptResult> OnAction { get; set; }
    }
    public class DatePromptResult { public DatePromptResult(bool ok, DateTime date) { Ok = ok; SelectedDate = date; } public bool Ok { get; } public DateTime SelectedDate { get; } }
    public class DatePromptConfig
    {
        public string Title { get; set; } public string OkText { get; set; } = "OK"; public string CancelText { get; set; } = "Abbrechen";
        public DateTime? SelectedDate { get; set; } public bool IsCancellable { get; set; } = true;
        public Action<DatePromptResult> OnAction { get; set; }
    }
    public class ProgressDialogConfig
    {
        public string Title { get; set; } = "Wird geladen"; public bool AutoShow { get; set; } = true; public bool IsDeterministic { get; set; }
    }
    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; } int PercentComplete { get; set; } bool IsShowing { get; }
        void Show(); void Hide();
    }

    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        IDisposable Confirm(ConfirmConfig config);
        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        IDisposable ActionSheet(ActionSheetConfig config);
        IDisposable Prompt(PromptConfig config);
        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);
        IDisposable DatePrompt(DatePromptConfig config);
        IProgressDialog Progress(ProgressDialogConfig config);
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);
    }

    /// <summary>A user-dialog window on the phone: a title, a message, maybe a text field, and buttons.</summary>
    public sealed class DialogWindow : IPhoneWindow, IDisposable
    {
        readonly LinearLayout root;
        Action onBack;
        public DialogWindow(string kind, string title, string message)
        {
            Kind = kind; Title = title ?? message;
            var ctx = Phone.TopActivity ?? (Android.Content.Context)Phone.Application;
            root = new LinearLayout(ctx) { IdName = kind, Orientation = Orientation.Vertical };
            if (title != null) root.AddView(new TextView(ctx) { IdName = "title", Text = title });
            if (message != null) root.AddView(new TextView(ctx) { IdName = "message", Text = message });
        }
        public string Kind { get; }
        public string Title { get; set; }
        public View ContentView => root;
        public bool IsShowing { get; private set; }
        public EditText AddInput(string text, string hint)
        {
            var e = new EditText(root.Context) { IdName = "input", Text = text ?? "", Hint = hint };
            root.AddView(e); return e;
        }
        public void AddView(View v) => root.AddView(v);
        public TextView AddButton(string id, string text, Action action, bool isBack = false)
        {
            var b = new Button(root.Context) { IdName = id, Text = text };
            b.Click += (s, e) => { Close(); action?.Invoke(); };
            root.AddView(b);
            if (isBack) onBack = action;
            return b;
        }
        public DialogWindow Show() { Phone.Ui.Run(() => { IsShowing = true; Phone.Show(this); }); return this; }
        public void Close() { IsShowing = false; Phone.Hide(this); }
        public void Cancel() { if (onBack == null && root.Children.OfType<Button>().Any()) return; Close(); onBack?.Invoke(); }
        public void Dispose() => Phone.Ui.Post(Close);
    }

    sealed class ProgressWindow : IProgressDialog
    {
        readonly DialogWindow w; readonly TextView percent;
        public ProgressWindow(string title, bool deterministic)
        {
            w = new DialogWindow("progress", title, null);
            percent = new TextView(w.ContentView.Context) { IdName = "percent", Text = deterministic ? "0 %" : "…" };
            w.AddView(percent);
        }
        public string Title { get => w.Title; set { w.Title = value; Phone.Ui.Post(() => { if (w.ContentView is ViewGroup g && g.GetChildAt(0) is TextView t && t.IdName == "title") t.Text = value; }); Phone.Changed(); } }
        int pc;
        public int PercentComplete { get => pc; set { pc = value; Phone.Ui.Post(() => percent.Text = value + " %"); } }
        public bool IsShowing => w.IsShowing;
        // Android shows every progress/loading dialog in one shared HUD (AndHUD.Shared): showing one replaces
        // the one shown (so Loading().Hide() dismisses an earlier Loading().Show()).
        static ProgressWindow shown;
        public void Show() { var old = shown; shown = this; if (old != null && old != this) Phone.Ui.Post(old.w.Close); w.Show(); }
        public void Hide() { if (shown == this) shown = null; Phone.Ui.Post(w.Close); }
        public void Dispose() => Hide();
    }

    sealed class Implementation : IUserDialogs
    {
        IProgressDialog loading;
        public IDisposable Alert(string message, string title = null, string okText = null) => Alert(new AlertConfig { Message = message, Title = title, OkText = okText ?? "OK" });
        public IDisposable Alert(AlertConfig c)
        {
            var w = new DialogWindow("alert", c.Title, c.Message);
            w.AddButton("ok", c.OkText ?? "OK", c.OnAction, true);
            return w.Show();
        }
        /// <summary>
        /// The cancel token is ignored here and in the other Async calls, while the library
        /// dismisses the dialog when the token fires.
        /// </summary>
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            var t = new TaskCompletionSource<bool>();
            Alert(new AlertConfig { Message = message, Title = title, OkText = okText ?? "OK", OnAction = () => t.TrySetResult(true) });
            return t.Task;
        }
        public IDisposable Confirm(ConfirmConfig c)
        {
            var w = new DialogWindow("confirm", c.Title, c.Message);
            w.AddButton("cancel", c.CancelText ?? "Abbrechen", () => c.OnAction?.Invoke(false), true);
            w.AddButton("ok", c.OkText ?? "OK", () => c.OnAction?.Invoke(true));
            return w.Show();
        }
        public Task<bool> ConfirmAsync(ConfirmConfig c, CancellationToken? cancelToken = null)
        {
            var t = new TaskCompletionSource<bool>();
            var user = c.OnAction;
            c.OnAction = ok => { user?.Invoke(ok); t.TrySetResult(ok); };
            Confirm(c);
            return t.Task;
        }
        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
            => ConfirmAsync(new ConfirmConfig { Message = message, Title = title, OkText = okText ?? "OK", CancelText = cancelText ?? "Abbrechen" });
        public IDisposable ActionSheet(ActionSheetConfig c)
        {
            var w = new DialogWindow("actionsheet", c.Title, c.Message);
            int i = 0;
            foreach (var o in c.Options) w.AddButton("option" + i++, o.Text, o.Action);
            if (c.Destructive != null) w.AddButton("destructive", c.Destructive.Text, c.Destructive.Action);
            if (c.Cancel != null) w.AddButton("cancel", c.Cancel.Text, c.Cancel.Action, true);
            return w.Show();
        }
        public IDisposable Prompt(PromptConfig c)
        {
            var w = new DialogWindow("prompt", c.Title, c.Message);
            var input = w.AddInput(c.Text, c.Placeholder);
            // Number, decimal, name, URL and numeric password fall back to plain text here, while
            // the library gives them matching Android input types.
            input.InputType = c.InputType switch { InputType.Phone => Android.Text.InputTypes.ClassPhone, InputType.Email => Android.Text.InputTypes.TextVariationEmailAddress, InputType.Password => Android.Text.InputTypes.TextVariationPassword, _ => Android.Text.InputTypes.ClassText };
            w.AddButton("cancel", c.CancelText ?? "Abbrechen", () => c.OnAction?.Invoke(new PromptResult(false, input.Text)), true);
            w.AddButton("ok", c.OkText ?? "OK", () => c.OnAction?.Invoke(new PromptResult(true, input.Text)));
            return w.Show();
        }
        public Task<PromptResult> PromptAsync(PromptConfig c, CancellationToken? cancelToken = null)
        {
            var t = new TaskCompletionSource<PromptResult>();
            var user = c.OnAction;
            c.OnAction = r => { user?.Invoke(r); t.TrySetResult(r); };
            Prompt(c);
            return t.Task;
        }
        public IDisposable DatePrompt(DatePromptConfig c)
        {
            var w = new DialogWindow("dateprompt", c.Title, null);
            var picker = new DatePicker(w.ContentView.Context) { IdName = "datePicker", Date = (c.SelectedDate ?? DateTime.Today).Date };
            w.AddView(picker);
            w.AddButton("cancel", c.CancelText ?? "Abbrechen", () => c.OnAction?.Invoke(new DatePromptResult(false, picker.Date)), true);
            w.AddButton("ok", c.OkText ?? "OK", () => c.OnAction?.Invoke(new DatePromptResult(true, picker.Date)));
            return w.Show();
        }
        public IProgressDialog Progress(ProgressDialogConfig c)
        {
            var p = new ProgressWindow(c.Title, c.IsDeterministic);
            if (c.AutoShow) p.Show();
            return p;
        }
        /// <summary>
        /// onCancel, cancelText and maskType are ignored, so no cancel button appears, while the
        /// library adds one when onCancel is set.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var p = new ProgressWindow(title ?? "Wird geladen", false);
            if (show) p.Show();
            return p;
        }
        public void ShowLoading(string title = null, MaskType? maskType = null) { loading?.Hide(); loading = Loading(title); }
        public void HideLoading() { loading?.Hide(); loading = null; }
        /// <summary>
        /// Records the title in Phone.Toasts and returns a window that is never shown; dismissTimer
        /// is ignored, while the library hides the toast after that time.
        /// </summary>
        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            lock (Phone.Toasts) Phone.Toasts.Add(title);
            Phone.Write("toast: " + title);
            Phone.Changed();
            return new DialogWindow("toast", title, null);
        }
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new Implementation();
        /// <summary>
        /// Empty here, while the library sets up Instance in Init; this stub creates Instance up
        /// front, so the dialogs work without Init.
        /// </summary>
        public static void Init(Activity activity) { }
    }
}
