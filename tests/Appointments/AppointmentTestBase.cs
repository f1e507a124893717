using Android.StandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tests.App;
using Xunit;

namespace Tests.Appointments
{
    /// <summary>
    /// Appointment jobs start on the Home list after login. The sample school's appointments lie
    /// within the next five days; new ones go to the first Monday-to-Friday at least six days
    /// ahead, at 10:00, inside Anna's working hours on every weekday and clear of the samples.
    /// </summary>
    public abstract class AppointmentTestBase : AppTestBase
    {
        protected static readonly DateTime FreeDay = Enumerable.Range(6, 7).Select(d => DateTime.Today.AddDays(d))
            .First(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday);

        protected JObject ServerRow(string table, string idField, int id) =>
            ServerTable(table).OfType<JObject>().FirstOrDefault(r => (int?)r[idField] == id);

        /// <summary>A request to the students (Terminanfrage) the office made, four days ahead.</summary>
        protected void AddRequestOnServer(int id = 710, string note = "Wer kann?") => EditServer(d => ((JArray)d["tables"]["calendars"]).Add(new JObject
        {
            ["CalendarId"] = id, ["CalendarTitle"] = "Terminanfrage (B)", ["CalendarDescript"] = note, ["StartDateTime"] = "@+4 15:00",
            ["EndDateTime"] = "@+4 16:30", ["IsAllDay"] = 0, ["TeacherId"] = 1, ["LogType"] = "", ["EventType"] = 6, ["IsBooked"] = 0,
            ["FilialeId"] = "1", ["StudentId"] = null, ["ClassId"] = "", ["ClassTypes"] = "2", ["Chapter"] = "", ["IsLog"] = false,
            ["Synced"] = true, ["VehicleId"] = null, ["VehicleKM"] = null, ["AccompanyingVehicleId"] = null, ["AccompanyingVehicleKM"] = null, ["Note"] = ""
        }));

        /// <summary>Menü → Sync, as the user does; ends back on Home.</summary>
        protected static void Sync()
        {
            See("tab_menu");
            Phone.Tap("tab_menu");
            Phone.Tap("SyncBtn");
            See("Synchronisation erfolgreich.", 60000);
            Phone.Tap("OK");
            See("tab_home");
            Phone.Tap("tab_home");
            See("recycler_event_list");
        }

        protected static void PickDate(string button, DateTime date)
        {
            Phone.Tap(button);
            Phone.Type("datePicker", date.ToString("dd.MM.yyyy"));
            Phone.Tap("OK");
        }

        protected static void PickTime(string button, string time)
        {
            Phone.Tap(button);
            Phone.Type("timePicker", time);
            Phone.Tap("OK");
        }

        /// <summary>Taps a row or button once it shows (the Home list reloads behind a progress dialog).</summary>
        protected static void Open(string textOrId)
        {
            See(textOrId);
            Phone.Tap(textOrId);
        }

        /// <summary>Home's menu: a new appointment (the chooser).</summary>
        protected static void NewAppointment()
        {
            See("tab_home");
            Phone.Menu("action_newevent");
            See("FahrstundeRow");
        }

        /// <summary>The text of a view on the top window.</summary>
        protected static string Text(string id) => (Phone.Find(id) as Android.Widget.TextView)?.Text;

        /// <summary>Waits for a message and closes it with its button.</summary>
        protected static void Dismiss(string message, string button = "OK")
        {
            See(message);
            Phone.Tap(button);
        }

        protected static string Iso(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss");
    }
}
