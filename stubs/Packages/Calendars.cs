// Stand-in for Plugin.Calendars: the phone's own calendar store (its calendars and their events),
// kept in a file of the app's data folder, so that adding, updating, deleting and querying really
// change what the phone holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars.Abstractions
{
    public class Calendar
    {
        public string ExternalID { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
    }

    public class CalendarEvent
    {
        public string ExternalID { get; set; }
        public string CalendarID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool AllDay { get; set; }
        public string Location { get; set; }
    }

    public interface ICalendars
    {
        Task<IList<Calendar>> GetCalendarsAsync();
        Task AddOrUpdateCalendarAsync(Calendar calendar);
        Task<bool> DeleteCalendarAsync(Calendar calendar);
        Task<CalendarEvent> GetEventByIdAsync(string externalId);
        Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent);
        Task<bool> DeleteEventAsync(Calendar calendar, CalendarEvent calendarEvent);
    }
}

namespace Plugin.Calendars
{
    public static class CrossCalendars
    {
        public static ICalendars Current { get; } = new PhoneCalendars();
    }

    /// <summary>The phone's calendar store: what the device shows with its `phone calendar` command.</summary>
    public class PhoneCalendars : ICalendars
    {
        public class Store
        {
            public List<Calendar> Calendars { get; set; } = new List<Calendar>();
            public List<CalendarEvent> Events { get; set; } = new List<CalendarEvent>();
            public int NextId { get; set; } = 1;
        }

        static readonly object gate = new object();

        public static Store Load()
        {
            var path = Stubs.DataFolder.File("calendars.json");
            lock (gate) return File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();
        }

        static T Change<T>(Func<Store, T> change)
        {
            lock (gate)
            {
                var store = Load();
                var result = change(store);
                File.WriteAllText(Stubs.DataFolder.File("calendars.json"), JsonConvert.SerializeObject(store, Formatting.Indented));
                return result;
            }
        }

        public Task<IList<Calendar>> GetCalendarsAsync() => Task.FromResult<IList<Calendar>>(Load().Calendars);

        public Task AddOrUpdateCalendarAsync(Calendar calendar) => Task.FromResult(Change(s =>
        {
            // A calendar whose ExternalID matches none stored is added under a new id here, where
            // Plugin.Calendars throws ArgumentException for it.
            var stored = s.Calendars.FirstOrDefault(c => c.ExternalID != null && c.ExternalID == calendar.ExternalID);
            if (stored == null)
            {
                calendar.ExternalID = (s.NextId++).ToString();
                s.Calendars.Add(calendar);
            }
            else
            {
                stored.Name = calendar.Name;
                stored.Color = calendar.Color;
            }
            return true;
        }));

        public Task<bool> DeleteCalendarAsync(Calendar calendar) => Task.FromResult(Change(s =>
        {
            s.Events.RemoveAll(e => e.CalendarID == calendar.ExternalID);
            return s.Calendars.RemoveAll(c => c.ExternalID == calendar.ExternalID) > 0;
        }));

        public Task<CalendarEvent> GetEventByIdAsync(string externalId) =>
            Task.FromResult(Load().Events.FirstOrDefault(e => e.ExternalID == externalId));

        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent) => Task.FromResult(Change(s =>
        {
            if (!s.Calendars.Any(c => c.ExternalID == calendar.ExternalID))
                throw new ArgumentException("Calendar does not exist on the phone");
            s.Events.RemoveAll(e => calendarEvent.ExternalID != null && e.ExternalID == calendarEvent.ExternalID);
            if (calendarEvent.ExternalID == null)
                calendarEvent.ExternalID = (s.NextId++).ToString();
            calendarEvent.CalendarID = calendar.ExternalID;
            s.Events.Add(calendarEvent);
            return true;
        }));

        public Task<bool> DeleteEventAsync(Calendar calendar, CalendarEvent calendarEvent) => Task.FromResult(Change(s =>
            s.Events.RemoveAll(e => e.ExternalID == calendarEvent.ExternalID && e.CalendarID == calendar.ExternalID) > 0));
    }
}
