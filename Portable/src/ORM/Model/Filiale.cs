/*
 * SQLite row for a filiale keyed by FilialeId, shown in lists as FilialePlz followed by
 * FilialeName.
 */
using SQLite;

namespace Portable.ORM.Model
{
    /// <summary>
    /// Database mapping class for filiale
    /// </summary>
    [Table("Filiale")]
    public class Filiale
    {
        [PrimaryKey]
        public int FilialeId { get; set; }

        public int? FilialePlz { get; set; }

        public string FilialeName { get; set; }

        public string FilialePrice { get; set; }

        public short IsActive { get; set; }


        /// <summary>
        /// Concatenation turns a null FilialePlz into empty text: 8000 and "Nord" give "8000 Nord",
        /// while null gives " Nord".
        /// </summary>
        public override string ToString()
        {
            return FilialePlz + " " + FilialeName;
        }
    }
}
