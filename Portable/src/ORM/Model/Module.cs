using SQLite;

namespace Portable.ORM.Model
{
    [Table("Module")]
    public class Module
    {
        /// <summary>
        /// Module id of the theory module.
        /// </summary>
        public const int THEORY = 2;

        /// <summary>
        /// The id must be set before insert.
        /// </summary>
        [PrimaryKey]
        public int ModuleId { get; set; }

        public string ModuleIdiom { get; set; }

        public string ModuleText { get; set; }
    }
}
