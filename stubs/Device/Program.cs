// The start of the stand-in phone (no Android counterpart): boots the phone with a data folder,
// starts the replacement web service (or uses --server URL), points the app's server setting at it,
// launches the app's launcher activity and then reads the user's commands, one a line.
using System;
using System.IO;
using System.Linq;
using Android.StandIn;
using Portable.Helpers;

namespace DraneLia.Device
{
    public static class Program
    {
        const string Help = "Befehle: screen | tap <id|text> | longtap <id|text> | type <id> <text> | pick <list-id> <row> | "
            + "menu <item-id> | slot <weekView-id> <dd.MM.yyyy [HH:mm]> | back | wait <text> | push <title> <message> [<url>] | shortcut <id> | "
            + "phone <calendar|contacts|intents|shortcuts> | quit";

        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dranelia-phone");
            string server = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
                else if (args[i] == "--server") server = args[i + 1];
            }
            // The phone's own data folder: the app's Environment Personal lives below it.
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("HOME", data);

            DraneLia.Server.SchoolServer school = null;
            if (server == null)
            {
                school = DraneLia.Server.SchoolServer.Start(0, Path.Combine(data, "server", "school.json"));
                server = school.BaseUrl;
            }
            AppSettings.ServerHost = server.TrimEnd('/');
            Console.WriteLine("Daten: " + data + "  Server: " + server);
            Console.WriteLine(Help);

            var launcher = Phone.Launch(typeof(DraneLia.MainTabPage).Assembly);
            // The launcher routes on a background task; wait until it has moved on.
            Phone.WaitUntil(() => Phone.TopActivity != launcher, 30000);
            Console.WriteLine(Phone.Screen());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                if (line == "quit")
                    break;
                try
                {
                    var output = Run(line);
                    Phone.WaitIdle();
                    Console.WriteLine(output ?? Phone.Screen());
                }
                catch (Exception e)
                {
                    Console.WriteLine("Fehler: " + (e.InnerException ?? e).Message);
                }
            }
            school?.Stop();
            return 0;
        }

        /// <summary>Runs one command; returns what to print instead of the screen, if anything.</summary>
        static string Run(string line)
        {
            var parts = line.Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "screen":
                    return null;
                case "tap":
                    Phone.Tap(rest);
                    return null;
                case "longtap":
                    Phone.LongTap(rest);
                    return null;
                case "type":
                    var field = rest.Split(' ', 2);
                    Phone.Type(field[0], field.Length > 1 ? field[1] : "");
                    return null;
                case "pick":
                    var pick = rest.Split(' ');
                    Phone.Pick(pick[0], int.Parse(pick[1]));
                    return null;
                case "menu":
                    Phone.Menu(rest);
                    return null;
                case "slot":
                    var slot = rest.Split(' ', 2);
                    var at = DateTime.Parse(slot[1], new System.Globalization.CultureInfo("de-DE"));
                    Phone.Slot(slot[0], at, !slot[1].Contains(':'));
                    return null;
                case "back":
                    Phone.Back();
                    return null;
                case "wait":
                    return Phone.WaitFor(rest, 30000) ? null : "Nicht erschienen: " + rest + "\n" + Phone.Screen();
                case "push":
                    var push = Words(rest);
                    if (push.Length < 2)
                        return "push <title> <message> [<url>]";
                    bool delivered = false;
                    Phone.Ui.Run(() => delivered = Com.OneSignal.OneSignal.Deliver(push[0], push[1], push.Length > 2 ? push[2] : null));
                    return delivered ? null : "Die App empfängt keine Mitteilungen.\n" + Phone.Screen();
                case "shortcut":
                    return Phone.OpenShortcut(rest) ? null : "Keine Verknüpfung: " + rest;
                case "phone":
                    return PhoneData(rest);
                default:
                    return Help;
            }
        }

        static string PhoneData(string what)
        {
            switch (what)
            {
                case "calendar":
                    var store = Plugin.Calendars.PhoneCalendars.Load();
                    return string.Join("\n", store.Calendars.Select(c => "Kalender " + c.Name)
                        .Concat(store.Events.Select(e => $"  {e.Start:dd.MM.yy HH:mm}-{e.End:HH:mm} {e.Name} [{e.ExternalID}]")));
                case "contacts":
                    return string.Join("\n", Phone.Contacts());
                case "intents":
                    return string.Join("\n", Phone.OutgoingIntents.Select(i => i.ToString()));
                case "shortcuts":
                    return string.Join("\n", Phone.Shortcuts.Select(s => s.ToString()));
                default:
                    return "phone <calendar|contacts|intents|shortcuts>";
            }
        }

        /// <summary>Splits on blanks; "quoted words" stay together.</summary>
        static string[] Words(string text) =>
            System.Text.RegularExpressions.Regex.Matches(text, "\"([^\"]*)\"|(\\S+)")
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
    }
}
