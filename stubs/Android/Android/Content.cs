// Stands in for Android.Content (Context, Intent, ContentResolver over the phone's contacts provider,
// provider operations, dialogs' interfaces), Android.Content.PM, Android.Content.Res, Android.Database,
// Android.Net.Uri, Android.OS (Bundle, Handler, Looper) and Android.Provider.ContactsContract.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.StandIn;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x04000000, SingleTop = 0x20000000, ClearTask = 0x00008000 }
    public enum StartCommandResult { NotSticky = 2 }

    public interface IDialogInterface : IJavaObject { }
    public interface IDialogInterfaceOnKeyListener : IJavaObject { bool OnKey(IDialogInterface dialog, Android.Views.Keycode keyCode, Android.Views.KeyEvent e); }
    public class DialogClickEventArgs : EventArgs { public DialogClickEventArgs(int which) { Which = which; } public int Which { get; } }
    public static class DialogButtons { public const int Positive = -1, Negative = -2, Neutral = -3; }

    /// <summary>A context: reaches the phone's services and starts activities.</summary>
    public abstract class Context : Java.Lang.Object
    {
        protected Context() { }
        protected Context(IntPtr h, JniHandleOwnership t) : base(h, t) { }
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual Resources Resources => Resources.System;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual string PackageName => Phone.PackageName;
        public virtual Resources.Theme Theme => Resources.Theme.Default;
        /// <summary>Starts an activity of the app, or records an intent meant for another app.</summary>
        public virtual void StartActivity(Intent intent) => ActivityManager.Start(intent, this, null, -1);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual ComponentName StartService(Intent service) => Service.Start(this, service);
        /// <summary>
        /// The override configuration is ignored and the same context comes back, so its resources
        /// keep the current locale; Android returns a new context whose resources follow the given
        /// configuration.
        /// </summary>
        public virtual Context CreateConfigurationContext(Configuration overrideConfiguration) => this;
        /// <summary>
        /// Only the window and shortcut services exist here; layout inflater, input method and any
        /// other name give null, where Android returns the service object.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => name == WindowService ? new Android.Views.WindowManagerImpl() : name == ShortcutService ? Android.Content.PM.ShortcutManager.Instance : null;
        public const string WindowService = "window", ShortcutService = "shortcut", LayoutInflaterService = "layout_inflater", InputMethodService = "input_method";
    }

    public class ContextWrapper : Context
    {
        Context baseContext;
        public ContextWrapper(Context @base) { baseContext = @base; }
        protected ContextWrapper(IntPtr h, JniHandleOwnership t) : base(h, t) { }
        /// <summary>
        /// Falls back to the wrapper itself when no base was given, where Android's ContextWrapper
        /// returns its base, which is null until one is attached.
        /// </summary>
        public Context BaseContext => baseContext ?? this;
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string package, string cls) { PackageName = package; ClassName = cls; }
        public ComponentName(Context context, Type type) : this(Phone.PackageName, type.FullName) { }
        public string PackageName { get; } public string ClassName { get; }
    }

    /// <summary>An intent: target activity (or action + data for other apps), flags and extras.</summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW", ActionDial = "android.intent.action.DIAL", ActionCall = "android.intent.action.CALL",
            ActionSend = "android.intent.action.SEND", ActionSendto = "android.intent.action.SENDTO", ActionMain = "android.intent.action.MAIN",
            CategoryLauncher = "android.intent.category.LAUNCHER", ExtraEmail = "android.intent.extra.EMAIL", ExtraSubject = "android.intent.extra.SUBJECT", ExtraText = "android.intent.extra.TEXT";
        public Intent() { }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context context, Type type) { ComponentType = type; }
        public Intent(Intent o) { Action = o.Action; Data = o.Data; ComponentType = o.ComponentType; Flags = o.Flags; foreach (var kv in o.Extras.Values) Extras.Values[kv.Key] = kv.Value; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        /// <summary>The activity (or service) class this intent starts inside the app.</summary>
        public Type ComponentType { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras { get; } = new Bundle();
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent PutExtra(string name, string value) { Extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, int value) { Extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { Extras.Values[name] = value; return this; }
        public string GetStringExtra(string name) => Extras.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => Extras.GetInt(name, defaultValue);
        public string[] GetStringArrayExtra(string name) => Extras.Values.TryGetValue(name, out var v) ? v as string[] : null;
        /// <summary>
        /// Gives the action or class name, data and extras in a short custom form, not Android's
        /// "Intent { act=… }" text.
        /// </summary>
        public override string ToString()
            => (Action ?? ComponentType?.Name) + (Data != null ? " " + Data : "") + (Extras.Values.Count > 0 ? " {" + string.Join(", ", Extras.Values.Select(kv => kv.Key + "=" + (kv.Value is string[] a ? string.Join(";", a) : kv.Value))) + "}" : "");
    }

    // ---------- content provider (contacts) ----------
    public class ContentProviderResult : Java.Lang.Object
    {
        public ContentProviderResult(Android.Net.Uri uri) { Uri = uri; }
        public Android.Net.Uri Uri { get; }
    }
    public class ContentProviderOperation : Java.Lang.Object
    {
        internal Android.Net.Uri Uri; internal string Kind;
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        internal readonly Dictionary<string, int> BackReferences = new Dictionary<string, int>();
        internal string Selection; internal string[] SelectionArgs;
        public static Builder NewInsert(Android.Net.Uri uri) => new Builder(new ContentProviderOperation { Uri = uri, Kind = "insert" });
        public class Builder : Java.Lang.Object
        {
            readonly ContentProviderOperation op;
            internal Builder(ContentProviderOperation op) { this.op = op; }
            public Builder WithValue(string key, Java.Lang.Object value) { op.Values[key] = value?.ToString(); return this; }
            public Builder WithValueBackReference(string key, int previousResult) { op.BackReferences[key] = previousResult; return this; }
            public ContentProviderOperation Build() => op;
        }
    }

    /// <summary>The phone's content providers; contacts rows live in contacts.json of the data folder.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
        /// <summary>
        /// The authority is ignored and every batch goes to the contacts store, which is saved once
        /// after all operations run; Android routes the batch to the provider registered for that
        /// authority.
        /// </summary>
        public ContentProviderResult[] ApplyBatch(string authority, IList<ContentProviderOperation> operations)
        {
            lock (ContactsStore.Gate)
            {
                var store = ContactsStore.Load();
                var results = new List<ContentProviderResult>();
                foreach (var op in operations)
                {
                    var values = new Dictionary<string, string>(op.Values);
                    foreach (var br in op.BackReferences) values[br.Key] = results[br.Value].Uri.LastPathSegment;
                    var uri = op.Kind switch
                    {
                        "insert" => store.Insert(op.Uri, values),
                        "delete" => store.Delete(op.Uri, op.Selection, op.SelectionArgs),
                        _ => store.Update(op.Uri, values, op.Selection, op.SelectionArgs),
                    };
                    results.Add(new ContentProviderResult(uri));
                }
                store.Save();
                return results.ToArray();
            }
        }
        public int Delete(Android.Net.Uri uri, string where, string[] selectionArgs)
        { lock (ContactsStore.Gate) { var s = ContactsStore.Load(); var n = s.DeleteCount(uri, where, selectionArgs); s.Save(); return n; } }
        /// <summary>
        /// The sort order is ignored, and a selection only works as a single "column=?" test
        /// against the first argument; Android hands both to the provider's SQL query.
        /// </summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        { lock (ContactsStore.Gate) return ContactsStore.Load().Query(uri, projection, selection, selectionArgs); }
    }

    /// <summary>Contacts provider data: raw contacts and their data rows (name, phone, mail…).</summary>
    public sealed class ContactsStore
    {
        internal static readonly object Gate = new object();
        public List<Dictionary<string, string>> RawContacts { get; set; } = new List<Dictionary<string, string>>();
        public List<Dictionary<string, string>> Data { get; set; } = new List<Dictionary<string, string>>();
        public long NextId { get; set; } = 1;
        static string FilePath => Path.Combine(Phone.DataFolder, "contacts.json");
        public static ContactsStore Load()
        {
            lock (Gate) return File.Exists(FilePath) ? JsonSerializer.Deserialize<ContactsStore>(File.ReadAllText(FilePath)) ?? new ContactsStore() : new ContactsStore();
        }
        public void Save() { lock (Gate) { Directory.CreateDirectory(Phone.DataFolder); File.WriteAllText(FilePath, JsonSerializer.Serialize(this)); } }

        /// <summary>A contact as a whole: lookup key, display name, given/family name, phone numbers, mails.</summary>
        public sealed class ContactView
        {
            public string Id, LookupKey, DisplayName, GivenName, FamilyName, Prefix, Suffix;
            public List<(string Number, string Type)> Phones = new List<(string, string)>();
            public List<string> Emails = new List<string>();
        }
        public IEnumerable<ContactView> Contacts()
        {
            foreach (var r in RawContacts.Where(r => r.GetValueOrDefault("deleted") != "1"))
            {
                var id = r["_id"];
                var c = new ContactView { Id = id, LookupKey = r.GetValueOrDefault("lookup") };
                foreach (var d in Data.Where(d => d.GetValueOrDefault("raw_contact_id") == id))
                    switch (d.GetValueOrDefault("mimetype"))
                    {
                        case "vnd.android.cursor.item/name":
                            c.GivenName = d.GetValueOrDefault("data2"); c.FamilyName = d.GetValueOrDefault("data3");
                            c.Prefix = d.GetValueOrDefault("data4"); c.Suffix = d.GetValueOrDefault("data6");
                            // Android's display name of a structured name: "Prefix Given Middle Family, Suffix"
                            c.DisplayName = d.GetValueOrDefault("data1") ?? string.Join(" ", new[] { c.Prefix, c.GivenName, d.GetValueOrDefault("data5"), c.FamilyName }.Where(x => !string.IsNullOrWhiteSpace(x)))
                                + (string.IsNullOrWhiteSpace(c.Suffix) ? "" : ", " + c.Suffix);
                            break;
                        case "vnd.android.cursor.item/phone_v2": c.Phones.Add((d.GetValueOrDefault("data1"), d.GetValueOrDefault("data2"))); break;
                        case "vnd.android.cursor.item/email_v2": c.Emails.Add(d.GetValueOrDefault("data1")); break;
                    }
                yield return c;
            }
        }

        internal Android.Net.Uri Insert(Android.Net.Uri uri, Dictionary<string, string> values)
        {
            var row = new Dictionary<string, string>(values) { ["_id"] = (NextId++).ToString() };
            if (uri.Path.Contains("raw_contacts")) { row["lookup"] = "0r" + row["_id"] + "-" + Guid.NewGuid().ToString("N").Substring(0, 8); RawContacts.Add(row); }
            else Data.Add(row);
            return Android.Net.Uri.WithAppendedPath(uri, row["_id"]);
        }
        internal Android.Net.Uri Update(Android.Net.Uri uri, Dictionary<string, string> values, string sel, string[] args)
        {
            foreach (var r in Rows(uri, sel, args)) foreach (var kv in values) r[kv.Key] = kv.Value;
            return uri;
        }
        internal Android.Net.Uri Delete(Android.Net.Uri uri, string sel, string[] args) { DeleteCount(uri, sel, args); return uri; }
        internal int DeleteCount(Android.Net.Uri uri, string sel, string[] args)
        {
            var raws = Rows(uri, sel, args).ToList();
            var table = uri.Path.Contains("/data") ? Data : RawContacts;
            foreach (var r in raws)
            {
                table.Remove(r);
                if (table == RawContacts) Data.RemoveAll(d => d.GetValueOrDefault("raw_contact_id") == r["_id"]);
            }
            return raws.Count;
        }
        /// <summary>Rows an URI (+ simple "col=?" selection) points at.</summary>
        IEnumerable<Dictionary<string, string>> Rows(Android.Net.Uri uri, string sel, string[] args)
        {
            var path = uri.Path;
            IEnumerable<Dictionary<string, string>> rows;
            if (path.Contains("/contacts/lookup/")) { var key = uri.PathSegments.ElementAtOrDefault(2); rows = RawContacts.Where(r => r.GetValueOrDefault("lookup") == key); }
            else if (path.Contains("/data")) rows = Data;
            else rows = RawContacts;
            var last = uri.LastPathSegment;
            if (long.TryParse(last, out _)) rows = rows.Where(r => r["_id"] == last);
            if (!string.IsNullOrEmpty(sel) && sel.Contains("=?") && args?.Length > 0)
            {
                var col = sel.Substring(0, sel.IndexOf("=?", StringComparison.Ordinal)).Trim();
                rows = rows.Where(r => r.GetValueOrDefault(col) == args[0]);
            }
            return rows.ToList();
        }
        internal ICursor Query(Android.Net.Uri uri, string[] projection, string sel, string[] args)
        {
            var rows = new List<string[]>();
            if (uri.Path.Contains("/data") || uri.Path.Contains("raw_contacts"))
                foreach (var r in Rows(uri, sel, args)) rows.Add(projection.Select(p => r.GetValueOrDefault(p)).ToArray());
            else
                foreach (var c in Contacts())
                    rows.Add(projection.Select(p => p switch
                    {
                        "lookup" => c.LookupKey, "display_name" => c.DisplayName, "_id" => c.Id,
                        "has_phone_number" => c.Phones.Count > 0 ? "1" : "0", _ => null,
                    }).ToArray());
            return new MatrixCursor(projection, rows);
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IJavaObject
    {
        bool MoveToNext();
        string GetString(int columnIndex);
        void Close();
    }
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns; readonly List<string[]> rows; int pos = -1;
        public MatrixCursor(string[] columns, List<string[]> rows) { this.columns = columns; this.rows = rows; }
        public bool IsClosed { get; private set; }
        public bool MoveToNext() => !IsClosed && ++pos < rows.Count;
        public string GetString(int i) => IsClosed ? throw new InvalidOperationException("cursor closed") : rows[pos][i];
        public void Close() { IsClosed = true; }
    }
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        internal sealed class Callback : DataSetObserver { readonly Action a; public Callback(Action a) { this.a = a; } public override void OnChanged() => a(); }
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        sealed class StringUri : Uri { public StringUri(string s) { text = s; } }
        string text;
        public static Uri Parse(string uriString) => new StringUri(uriString ?? "");
        public static Uri WithAppendedPath(Uri baseUri, string pathSegment) => new StringUri(baseUri.text.TrimEnd('/') + "/" + System.Uri.EscapeDataString(pathSegment ?? ""));
        /// <summary>
        /// Returns the path still percent-encoded and cuts off only a query, not a fragment; for an
        /// opaque URI such as "tel:123" it returns the text after the colon. Android's getPath
        /// decodes the path, drops the fragment and gives null for opaque URIs.
        /// </summary>
        public string Path { get { var s = text; var i = s.IndexOf("://", StringComparison.Ordinal); if (i < 0) return s.Substring(s.IndexOf(':') + 1); s = s.Substring(i + 3); var j = s.IndexOf('/'); return j < 0 ? "" : s.Substring(j).Split('?')[0]; } }
        public IList<string> PathSegments => Path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(System.Uri.UnescapeDataString).ToList();
        public string LastPathSegment => PathSegments.LastOrDefault();
        public override string ToString() => text;
        public override bool Equals(object o) => o is Uri u && u.text == text;
        public override int GetHashCode() => text.GetHashCode();
    }
}

namespace Android.Provider
{
    public sealed class ContactsContract : Java.Lang.Object
    {
        public sealed class Contacts
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.contacts/contacts");
            public static Android.Net.Uri ContentLookupUri { get; } = Android.Net.Uri.Parse("content://com.android.contacts/contacts/lookup");
            public static class InterfaceConsts { public const string DisplayName = "display_name", LookupKey = "lookup", Id = "_id", HasPhoneNumber = "has_phone_number"; }
        }
        public sealed class RawContacts
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.contacts/raw_contacts");
        }
        public sealed class Data
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.contacts/data");
        }
    }
}

namespace Android.OS
{
    /// <summary>Saved state / extras: a string-keyed bag of values.</summary>
    public sealed class Bundle : Java.Lang.Object
    {
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        /// <summary>
        /// Any stored value is turned into its text, so an int extra reads as a string; Android
        /// returns null when the value is not a String.
        /// </summary>
        public string GetString(string key) => Values.TryGetValue(key, out var v) ? v?.ToString() : null;
        /// <summary>
        /// Convertible values such as the string "7" are converted here, and a non-numeric string
        /// throws; Android returns the default whenever the value is not an Integer.
        /// </summary>
        public int GetInt(string key, int d) => Values.TryGetValue(key, out var v) && v is IConvertible ? Convert.ToInt32(v) : d;
    }
    public sealed class PersistableBundle : Java.Lang.Object { }
    /// <summary>The main looper is the phone's UI thread.</summary>
    public sealed class Looper : Java.Lang.Object { public static Looper MainLooper { get; } = new Looper(); }
    /// <summary>Posts messages to the UI thread's queue.</summary>
    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// The looper is ignored, so every post goes to the phone's UI queue and reports true;
        /// Android posts to the given looper's thread and returns false once that looper has quit.
        /// </summary>
        public Handler(Looper looper) { }
        public bool Post(Action action) { Android.StandIn.Phone.Ui.Post(action); return true; }
    }
    public interface IBinder : IJavaObject { }
}
namespace Java.Lang { }

namespace Android.Content.PM
{
    public enum Permission { }
    [Flags] public enum PackageInfoFlags { }
    public enum ScreenOrientation { Landscape = 0, Portrait = 1 }
    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public string PackageName { get; set; }
    }
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();
        /// <summary>
        /// Any package name succeeds, with the version code fixed at 1 and the flags ignored;
        /// Android throws NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo { VersionName = Phone.VersionName, VersionCode = 1, PackageName = packageName };
        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);
        /// <summary>The intent that opens the app as the launcher icon does.</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            // The package name is ignored and the app's own main-launcher activity is searched
            // for; Android's launch intent also carries the launcher category and the new-task
            // flag.
            var launcher = Phone.AppAssembly?.GetTypes().FirstOrDefault(t => System.Reflection.CustomAttributeExtensions.GetCustomAttribute<ActivityAttribute>(t)?.MainLauncher == true);
            return launcher == null ? null : new Intent(Phone.Application, launcher) { Action = Intent.ActionMain };
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>A text colour (the stand-in has no states, so just the one colour).</summary>
    public class ColorStateList : Java.Lang.Object
    {
        internal ColorStateList(Android.Graphics.Color color) { Color = color; }
        internal Android.Graphics.Color Color { get; }
    }
    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
        public void SetLocale(Java.Util.Locale locale) { Locale = locale; }
    }
    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();
        public Configuration Configuration { get; } = new Configuration();
        public Android.Util.DisplayMetrics DisplayMetrics => Android.Util.DisplayMetrics.Screen;
        /// <summary>Dimensions: there is no dimen resource in the app, so 0 unless it is a platform value.</summary>
        public int GetDimensionPixelOffset(int id) => id == Android.Resource.Attribute.ActionBarSize ? (int)(56 * DisplayMetrics.Density) : 0;
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (defPackage == "android" && name == "status_bar_height") return Android.Resource.Dimension.StatusBarHeight;
            var kind = string.IsNullOrEmpty(defType) ? "Id" : char.ToUpper(defType[0]) + defType.Substring(1);
            return Android.StandIn.Res.Value(kind, name);
        }
        public sealed class Theme : Java.Lang.Object
        {
            internal static readonly Theme Default = new Theme();
            public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray(attrs);
        }
    }
    public class TypedArray : Java.Lang.Object
    {
        readonly int[] attrs;
        internal TypedArray(int[] attrs) { this.attrs = attrs; }
        public float GetDimension(int index, float defValue) => attrs != null && index < attrs.Length && attrs[index] == Android.Resource.Attribute.ActionBarSize ? 56 * Android.Util.DisplayMetrics.Screen.Density : defValue;
    }
}
