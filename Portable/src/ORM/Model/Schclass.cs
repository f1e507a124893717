/*
 * SQLite row for a class keyed by ClassId, which StudentClass.ClassId refers to, holding four
 * minimum values as short.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using SQLite;

namespace Portable.ORM.Model
{
    /// <summary>
    /// Database mapping DbSchClass
    /// </summary>
    [Table("SchClass")]
    public class Schclass
    {
        [PrimaryKey]
        public int ClassId { get; set; }

        /// <summary>
        /// Class names are limited to 10 characters in the column.
        /// </summary>
        [MaxLength(10)]
        public string ClassName { get; set; }

        public short MagMinimum { get; set; }

        public short AutoMinimum { get; set; }

        public short NightMinimum { get; set; }

        public short TheoryMinimum { get; set; }

        public int AccompanyingVehicle { get; set; }
        public int ClassFWModule { get; set; }
    }
}
