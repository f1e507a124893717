using Android.StandIn;
using Newtonsoft.Json.Linq;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Tests.App;
using Xunit;

namespace Tests.Sync
{
    /// <summary>What the jobs of the Menü tab share: the server's stored data, the upload queue, the menu buttons.</summary>
    public abstract class SyncTestBase : AppTestBase
    {
        /// <summary>A private appointment the app queued offline (as PrivateSonstigeFragment does).</summary>
        protected static ToUpload QueueAppointment(string text, DateTime start, int minutes = 60)
        {
            var row = new ToUpload
            {
                TeacherId = DbTeacher.GetCurrenTeacher().TeacherId, Date = start.ToString("dd.MM.yyyy"), Time = start.ToString("HH:mm"),
                Minute = (short)minutes, Text = text, Descript = "", Type = "1", Controller = "services/calendar", Function = "createevent",
                Parameter = "", IsBooked = "0", DateTime = start, Bemerkung = text
            };
            DbRepository.CreateTable("ToUpload");
            DbRepository.Insert(row);
            return row;
        }

        /// <summary>Opens the Menü tab and taps one of its buttons.</summary>
        protected static void OpenMenu(string button)
        {
            Phone.Menu("tab_menu");
            See(button);
            Phone.Tap(button);
        }

        protected static string TextOf(string id) => Phone.Ui.Run(() => (Phone.Find(id) as Android.Widget.TextView)?.Text);
    }
}
