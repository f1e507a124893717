using DraneLia.Server;
using Newtonsoft.Json.Linq;

namespace Tests.App
{
    /// <summary>The web service's stored data, read and changed as the school's office would.</summary>
    public static class SchoolData
    {
        public static JObject Read(SchoolServer server) => JObject.Parse(File.ReadAllText(server.School.DataFile));

        public static void Edit(SchoolServer server, Action<JObject> edit)
        {
            var data = Read(server);
            edit(data);
            File.WriteAllText(server.School.DataFile, data.ToString());
        }
    }
}
