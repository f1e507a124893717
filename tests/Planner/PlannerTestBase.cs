using Android.StandIn;
using Newtonsoft.Json.Linq;
using Tests.App;
using Xunit;

namespace Tests.Planner
{
    /// <summary>
    /// Job tests of the planner, the theory list and the service control: the server's stored
    /// school can be changed before the app downloads it and read after a sync.
    /// </summary>
    public abstract class PlannerTestBase : AppTestBase
    {
        /// <summary>The rows the web service holds in a table now.</summary>
        protected JArray ServerRows(string table) => ServerTable(table);

        /// <summary>The server row of a table with the given id (first property).</summary>
        protected JObject ServerRow(string table, int id) =>
            ServerRows(table).OfType<JObject>().FirstOrDefault(r => (int)r.Properties().First().Value == id);

        /// <summary>Changes the stored school (before the app downloads it).</summary>
        protected void EditSchool(string table, int id, Action<JObject> change)
        {
            EditServer(data => change(((JArray)data["tables"][table]).OfType<JObject>().First(r => (int)r.Properties().First().Value == id)));
        }

        /// <summary>Menü → Synchronisieren, as the user syncs the upload queue.</summary>
        protected static void SyncFromMenu()
        {
            while (Phone.TopActivity is not DraneLia.MainTabPage) Phone.Back();
            Phone.Menu("tab_menu");
            Phone.Tap("SyncBtn");
            See("Synchronisation erfolgreich.", 60000);
            Phone.Tap("OK");
        }

        /// <summary>The text of a view of the top window.</summary>
        protected static string Text(string id) => ((Android.Widget.TextView)Phone.Find(id)).Text;
    }
}
