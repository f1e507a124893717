/*
 * Links a vehicle to a teacher id, one row per pair, under an auto-incremented surrogate Id.
 */
namespace Portable.ORM.Model
{
    using SQLite;

    [Table("VehicleTeacher")]
    public class VehicleTeacher
    {
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        public int vehicle_id { get; set; }
        public int teacher_ids { get; set; }
    }
}
