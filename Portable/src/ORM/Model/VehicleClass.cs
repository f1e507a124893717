/*
 * Links a vehicle to a class id, one row per pair, with no primary key.
 */
namespace Portable.ORM.Model
{
    using SQLite;

    [Table("VehicleClass")]
    public class VehicleClass
    {
        public int vehicle_id { get; set; }
        public int class_ids { get; set; }
    }
}
