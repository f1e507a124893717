/*
 * Maps a calendar appointment entry read from JSON to a SQLite row keyed by the appointment id,
 * with a selection flag added.
 */
namespace Portable.ORM.Model
{
    using System;
    using Newtonsoft.Json;
    using SQLite;


    [Table("TerminanfrageStudents")]
    public class TerminanfrageStudents
    {
        [PrimaryKey]
        [JsonProperty("calendar_appointment_id")]
        public int CalendarAppointmentId { get; set; }

        [JsonProperty("calendar_id")]
        public int CalendarId { get; set; }

        [JsonProperty("student_id")]
        public int StudentId { get; set; }


        /// <summary>
        /// This property, named DateTime, holds the appointment's creation time from
        /// "calendar_appointment_created_at".
        /// </summary>
        [JsonProperty("calendar_appointment_created_at")]
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Without a JsonProperty, Newtonsoft maps this by its own name, and it is still stored as
        /// a column.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
