/*
 * Maps the SQLite Vehicle table, keyed by vehicle_id, with column names as written.
 */
namespace Portable.ORM.Model
{
    using SQLite;

    [Table("Vehicle")]
    public class Vehicle
    {
        /// <summary>
        /// Applies to vehicle_id despite the blank line.
        /// </summary>
        [PrimaryKey]

        public int vehicle_id { get; set; }
        public string vehicle_name { get; set; }
        public int vehicle_isactive { get; set; }
        public int vehicle_trans { get; set; }

        public override string ToString()
        {
            return vehicle_name;
        }
    }
}
