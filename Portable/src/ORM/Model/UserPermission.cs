/*
 * Maps the SQLite UserPermission table, one permission string per row, with no primary key.
 */
namespace Portable.ORM.Model
{
    using SQLite;

    [Table("UserPermission")]
    public class UserPermission
    {
        public string Permission { get; set; }
    }
}
