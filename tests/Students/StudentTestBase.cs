using Android.StandIn;
using Newtonsoft.Json.Linq;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Tests.App;
using Xunit;

namespace Tests.Students
{
    /// <summary>
    /// Steps the student jobs share: open a student from the Kunden tab, sync from the Menu tab, read or
    /// change the web service's stored school data.
    /// </summary>
    public abstract class StudentTestBase : AppTestBase
    {
        /// <summary>The Kunden tab; rows are sorted by first name: 0 Lena, 1 Mia, 2 Paul.</summary>
        protected static void OpenKunden()
        {
            Phone.Menu("tab_kunden");
            See("studentlist");
        }

        /// <summary>Opens a student's StudentDetailedActivity (titled "[branch id] surname, name") from the Kunden tab.</summary>
        protected static void OpenStudent(int row, string name)
        {
            OpenKunden();
            Phone.Pick("studentlist", row);
            Assert.True(Phone.WaitUntil(() => Phone.TopActivity is DraneLia.Activities.StudentDetailedActivity a && (a.Title ?? "").EndsWith(name), 20000), Phone.Screen());
        }

        /// <summary>The main screen's Menu tab → "Synchronisieren"; waits until the upload queue is sent.</summary>
        protected static void SyncFromMenu()
        {
            while (Phone.TopActivity is not DraneLia.MainTabPage) Phone.Back();
            Phone.Menu("tab_menu");
            AppSettings.LastSyncIsSuccessful = false;
            Phone.Tap("SyncBtn");
            Assert.True(Phone.WaitUntil(() => AppSettings.LastSyncIsSuccessful && Queue().Count == 0, 60000), AppSettings.LastSyncIsSuccessful + " " + string.Join(", ", Queue().Select(q => q.Controller + "/" + q.Function + " " + q.IsFailed + " " + q.ErrorMessage)) + "\n" + Phone.Screen());
            if (Phone.WaitFor("Synchronisation erfolgreich.", 5000)) Phone.Tap("OK");
        }

        /// <summary>The upload queue on the phone.</summary>
        protected static List<ToUpload> Queue() => DbRepository.GetInstance().Table<ToUpload>().ToList();

        /// <summary>The rows of a table of the web service's stored data.</summary>
        protected List<JObject> ServerRows(string table) => ServerTable(table).OfType<JObject>().ToList();

    }
}
