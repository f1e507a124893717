/*
 * Maps one teacher's working hours for one weekday to the SQLite WorkingHours table, with an
 * auto-incremented Id.
 */
namespace Portable.ORM.Model
{
    using SQLite;
    [Table("WorkingHours")]
    public class WorkingHours
    {
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        public int TeacherId { get; set; }
        public int WeekDay { get; set; }
        /// <summary>
        /// Start and end times stay as strings, not parsed times.
        /// </summary>
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        /// <summary>
        /// Stored as an int flag, not a bool.
        /// </summary>
        public int IsWorking { get; set; }
    }
}
