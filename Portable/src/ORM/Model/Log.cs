/*
 * SQLite row for a log entry keyed by LogId, tied to a student, a class and, through the nullable
 * CalendarId, optionally a calendar entry, with minutes, cost, payment and bill kept as text and
 * vehicle ids and readings nullable as on Calendar.
 */
using System;
using SQLite;

namespace Portable.ORM.Model
{
    /// <summary>
    /// Database mapping class Log
    /// </summary>
    [Table("Log")]
    public class Log
    {
        [PrimaryKey]
        public int LogId { get; set; }

        public int StudentId { get; set; }

        /// <summary>
        /// Stored as text here, while Calendar keeps TeacherId as a nullable int.
        /// </summary>
        public string TeacherId { get; set; }

        public string ClassId { get; set; }

        public DateTime? DateTime { get; set; }

        [MaxLength(500)]
        public string LogText { get; set; }

        [MaxLength(500)]
        public string LogDescript { get; set; }

        public string LogMin { get; set; }

        public string LogCost { get; set; }

        public string LogPayment { get; set; }
        public string LogBill { get; set; }

        public short LogType { get; set; }

        public string ExternaCalendarlID { get; set; }

        public bool Synced { get; set; }
        public int? VehicleId { get; set; }
        public int? VehicleKM { get; set; }
        public int? AccompanyingVehicleId { get; set; }
        public int? AccompanyingVehicleKM { get; set; }
        public int? CalendarId { get; set; }
        public string IsBPLog { get; set; }
        public string BPLogCost { get; set; }
    }
}
