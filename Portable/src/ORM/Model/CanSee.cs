/*
 * Maps CanSee rows pairing TeacherId with CanSeeId; no property is marked as primary key.
 */
using Newtonsoft.Json;
using SQLite;

namespace Portable.ORM.Model
{
    [Table("CanSee")]
    public class CanSee
    {
        public int TeacherId { get; set; }
        public int CanSeeId { get; set; }
    }

}
