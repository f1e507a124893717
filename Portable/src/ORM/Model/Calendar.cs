/*
 * SQLite row for one calendar entry keyed by CalendarId, with nullable start and end times,
 * teacher and vehicle ids that may be NULL, and filiale, student and class ids kept as text.
 */
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using Newtonsoft.Json;
using SQLite;

namespace Portable.ORM.Model
{
    /// <summary>
    /// Database mapping class calendar entry or lesson entry
    /// </summary>
    [Table("Calendar")]
    public class Calendar
    {
        [PrimaryKey]
        public int CalendarId { get; set; }

        /// <summary>
        /// MaxLength caps the column at 500 characters, the same limit as the description below.
        /// </summary>
        [MaxLength(500)]
        public string CalendarTitle { get; set; }

        [MaxLength(500)]
        public string CalendarDescript { get; set; }

        public DateTime? StartDateTime { get; set; }

        public DateTime? EndDateTime { get; set; }

        public short IsAllDay { get; set; }

        public int? TeacherId { get; set; }

        public string LogType { get; set; }

        public short EventType { get; set; }

        public short IsBooked { get; set; }

        public string FilialeId { get; set; }

        public string StudentId { get; set; }

        public string ClassId { get; set; }

        public string ClassTypes { get; set; }

        public string Chapter { get; set; }
        [DefaultValue(false)]
        public bool IsLog { get; set; }
        public bool Synced { get; set; }
        public string ExternaCalendarlID { get; set; }
        public int? VehicleId { get; set; }
        /// <summary>
        /// The vehicle readings are nullable ints, so an unset reading stays NULL rather than 0.
        /// </summary>
        public int? VehicleKM { get; set; }
        public int? AccompanyingVehicleId { get; set; }
        public int? AccompanyingVehicleKM { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// EventType values under the names the home list uses.
        /// </summary>
        public enum EventTypeEnum
        {
            /// <summary>
            /// Each value is taken from the matching Portable.Helpers.EventTypes constant, so
            /// changing that constant changes the number here; EventType is a short, so comparing
            /// it with these members needs a cast.
            /// </summary>
            Termin = Portable.Helpers.EventTypes.Privat,
            Lesson = Portable.Helpers.EventTypes.Theoriestunde,
            Bueroevent = Portable.Helpers.EventTypes.Sonstige,
            Test = Portable.Helpers.EventTypes.Terminanfrage
        }
    }

}
