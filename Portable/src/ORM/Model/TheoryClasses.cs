/*
 * Maps a theory lesson group to the SQLite TheoryClasses table, keyed by LessonGroupId.
 */
namespace Portable.ORM.Model
{
    using System.ComponentModel;
    using SQLite;

    [Table("TheoryClasses")]
    public class TheoryClasses
    {
        [PrimaryKey]
        public int LessonGroupId { get; set; }
        public string ClassGroup { get; set; }
        /// <summary>
        /// The attribute does not set the value, so an object built in code starts with
        /// ChapterCount at 0, not 12.
        /// </summary>
        [DefaultValue(12)]
        public int ChapterCount { get; set; }

        /// <summary>
        /// Shows only the group name, for example in a picker.
        /// </summary>
        public override string ToString()
        {
            return ClassGroup;
        }
    }
}
