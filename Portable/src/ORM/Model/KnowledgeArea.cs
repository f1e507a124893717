/*
 * SQLite row for a knowledge area keyed by KnowledgeAreaId, holding a label and a class group
 * string.
 */
using SQLite;

namespace Portable.ORM.Model
{
    [Table("KnowledgeArea")]
    public class KnowledgeArea
    {
        [PrimaryKey]
        public int KnowledgeAreaId { get; set; }

        public string KnowledgeAreaLabel { get; set; }
        public string KnowledgeAreaClassGroup { get; set; }
    }
}
