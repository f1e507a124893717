// Stands in for Android.Content.PM.ShortcutManager / ShortcutInfo: the launcher's dynamic shortcuts,
// kept by the phone in shortcuts.json of the data folder; opening one starts its intent as the launcher would.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.StandIn;

namespace Android.Content.PM
{
    public class ShortcutInfo : Java.Lang.Object
    {
        public string Id { get; private set; } public string ShortLabel { get; private set; } public string LongLabel { get; private set; }
        public Intent Intent { get; private set; } public int Rank { get; private set; }
        public override string ToString() => Id + " \"" + ShortLabel + "\" → " + Intent;
        public class Builder : Java.Lang.Object
        {
            readonly ShortcutInfo s = new ShortcutInfo();
            public Builder(Context context, string id) { s.Id = id; }
            public Builder SetShortLabel(string l) { s.ShortLabel = l; return this; }
            public Builder SetLongLabel(string l) { s.LongLabel = l; return this; }
            public Builder SetIntent(Intent i) { s.Intent = i; return this; }
            public Builder SetRank(int r) { s.Rank = r; return this; }
            public ShortcutInfo Build() => s;
        }
    }
    /// <summary>The launcher's dynamic shortcuts of the app.</summary>
    public class ShortcutManager : Java.Lang.Object
    {
        public static ShortcutManager Instance { get; } = new ShortcutManager();
        /// <summary>A shortcut as the launcher keeps it: labels, rank and its intent (action, activity, string extras).</summary>
        record Stored(string Id, string ShortLabel, string LongLabel, int Rank, string Action, string Component, Dictionary<string, string> Extras);
        public IList<ShortcutInfo> DynamicShortcuts => Phone.LoadState<List<Stored>>("shortcuts.json").Select(s =>
        {
            var intent = new Intent { Action = s.Action, ComponentType = Type.GetType(s.Component) };
            foreach (var e in s.Extras) intent.PutExtra(e.Key, e.Value);
            return new ShortcutInfo.Builder(null, s.Id).SetShortLabel(s.ShortLabel).SetLongLabel(s.LongLabel).SetRank(s.Rank).SetIntent(intent).Build();
        }).ToList();
        public bool SetDynamicShortcuts(IList<ShortcutInfo> list)
        {
            Phone.SaveState("shortcuts.json", list.Select(s => new Stored(s.Id, s.ShortLabel, s.LongLabel, s.Rank, s.Intent.Action,
                s.Intent.ComponentType?.AssemblyQualifiedName, s.Intent.Extras.Values.ToDictionary(e => e.Key, e => e.Value?.ToString()))).ToList());
            return true;
        }
        public void RemoveAllDynamicShortcuts() => SetDynamicShortcuts(new List<ShortcutInfo>());
        /// <summary>The user opens a shortcut from the launcher.</summary>
        public bool Open(string id)
        {
            var s = DynamicShortcuts.FirstOrDefault(x => x.Id == id);
            if (s == null) return false;
            Phone.Ui.Run(() => Phone.Application.StartActivity(new Intent(s.Intent).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask)));
            Phone.WaitIdle();
            return true;
        }
    }
}
namespace Android.Graphics.Drawables { }
