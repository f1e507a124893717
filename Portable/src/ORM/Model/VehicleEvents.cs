/*
 * Maps a timed vehicle event with its type, description and color to the SQLite VehicleEvents
 * table.
 */
namespace Portable.ORM.Model
{
    using System;
    using SQLite;

    [Table("VehicleEvents")]
    public class VehicleEvents
    {
        /// <summary>
        /// SQLite assigns the id on insert.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int vehicle_event_id { get; set; }
        public int vehicle_id { get; set; }
        public int vehicle_event_type_id { get; set; }
        /// <summary>
        /// Nullable, so an event can lack a start or end time.
        /// </summary>
        public DateTime? vehicle_event_start { get; set; }
        public DateTime? vehicle_event_end { get; set; }
        public string vehicle_event_type_idiom { get; set; }
        public string vehicle_event_type_description { get; set; }
        public string vehicle_event_color { get; set; }
        public int vehicle_event_check_availability { get; set; }

        /// <summary>
        /// Shows the event type description as the display text.
        /// </summary>
        public override string ToString()
        {
            return vehicle_event_type_description;
        }
    }
}
