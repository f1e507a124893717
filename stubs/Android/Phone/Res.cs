// The phone's resource lookup (no Android counterpart): maps the app's generated Resource consts
// (found by reflection at run time; this assembly does not reference the app) to names and XML files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.StandIn
{
    public static class Res
    {
        static Dictionary<string, Dictionary<int, string>> byValue;
        static Dictionary<string, Dictionary<string, int>> byName;
        public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        public static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";

        static void Load()
        {
            if (byValue != null) return;
            var bv = new Dictionary<string, Dictionary<int, string>>(); var bn = new Dictionary<string, Dictionary<string, int>>();
            var asms = Phone.AppAssembly != null ? new[] { Phone.AppAssembly } : AppDomain.CurrentDomain.GetAssemblies();
            Type res = null;
            foreach (var a in asms)
            {
                if (a == typeof(Res).Assembly) continue;
                try { res = a.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.Namespace != null && !t.Namespace.StartsWith("Android") && t.GetNestedType("Layout") != null); }
                catch (ReflectionTypeLoadException) { }
                if (res != null) break;
            }
            if (res != null)
                foreach (var kind in res.GetNestedTypes())
                {
                    var v = bv[kind.Name] = new Dictionary<int, string>(); var n = bn[kind.Name] = new Dictionary<string, int>();
                    foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    { var x = (int)f.GetValue(null); v.TryAdd(x, f.Name); n[f.Name] = x; }
                }
            if (res != null) byValue = bv; 
            byName = bn;
        }

        /// <summary>The name of a resource value of a kind (Id, Layout, Menu, Drawable, Color, Style), or null.</summary>
        public static string Name(string kind, int value) { Load(); return byValue != null && byValue.TryGetValue(kind, out var d) && d.TryGetValue(value, out var s) ? s : null; }
        /// <summary>The value of a named resource; names are matched as aapt makes field names (dots → _).</summary>
        public static int Value(string kind, string name)
        {
            Load();
            if (byName == null || !byName.TryGetValue(kind, out var d)) return 0;
            if (d.TryGetValue(name, out var v)) return v;
            return d.TryGetValue(name.Replace('.', '_'), out v) ? v : 0;
        }
        /// <summary>"@+id/x" / "@id/x" → the Id value; anything else 0.</summary>
        public static int IdRef(string text)
        {
            if (string.IsNullOrEmpty(text)) return 0;
            var i = text.IndexOf("id/", StringComparison.Ordinal);
            return i < 0 || text.StartsWith("@android:") ? 0 : Value("Id", text.Substring(i + 3));
        }

        /// <summary>The XML file of a layout or menu, by its value; null if none.</summary>
        public static XElement Xml(string folder, int value)
        {
            var kind = folder == "layout" ? "Layout" : folder == "menu" ? "Menu" : folder;
            var name = Name(kind, value);
            return name == null ? null : Xml(folder, name);
        }
        static readonly Dictionary<string, XElement> cache = new Dictionary<string, XElement>();
        public static XElement Xml(string folder, string name)
        {
            var key = folder + "/" + name;
            lock (cache)
            {
                if (cache.TryGetValue(key, out var x)) return x;
                var dir = Path.Combine(Phone.ResourceFolder, folder);
                var file = Path.Combine(dir, name + ".xml");
                if (!File.Exists(file) && Directory.Exists(dir))
                    file = Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f).Replace('.', '_'), name, StringComparison.OrdinalIgnoreCase));
                x = file != null && File.Exists(file) ? XDocument.Load(file).Root : null;
                cache[key] = x;
                return x;
            }
        }
        /// <summary>A colour resource's ARGB value: the app's values/*.xml &lt;color&gt;, else a platform colour.</summary>
        public static int Color(int id)
        {
            if (Android.Graphics.Color.Colors.TryGetValue(id, out var c)) return c;
            var name = Name("Color", id);
            var dir = Path.Combine(Phone.ResourceFolder, "values");
            if (name != null && Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*.xml"))
                {
                    var e = XDocument.Load(f).Root?.Elements("color").FirstOrDefault(x => (string)x.Attribute("name") == name);
                    if (e != null) try { return Android.Graphics.Color.ParseColor(e.Value.Trim()); } catch { }
                }
            return Android.Graphics.Color.Black;
        }
        /// <summary>The text of "@string/x" from values/*.xml, or the text itself.</summary>
        public static string Text(string text)
        {
            if (text == null || !text.StartsWith("@string/")) return text;
            var name = text.Substring(8);
            var dir = Path.Combine(Phone.ResourceFolder, "values");
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*.xml"))
                {
                    var s = XDocument.Load(f).Root?.Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == name);
                    if (s != null) return s.Value;
                }
            return name;
        }
    }
}
