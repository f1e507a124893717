/*
 * Maps a row of the SQLite Teacher table, keyed by TeacherId, with length-limited name and email
 * fields and short-valued flags for role, archive state and permissions.
 */
namespace Portable.ORM.Model
{
    using System.ComponentModel;
    using SQLite;

    [Table("Teacher")]
    public class Teacher
    {
        [PrimaryKey]
        public int TeacherId { get; set; }

        [MaxLength(150)]
        public string TeacherName { get; set; }

        [MaxLength(150)]
        public string TeacherSurname { get; set; }
        [MaxLength(100)]
        public string TeacherEmail { get; set; }
        [MaxLength(10)]
        public string TeacherInit { get; set; }
        /// <summary>
        /// DefaultValue only annotates the property; a Teacher built in code starts with
        /// DefaultMinutes at 0.
        /// </summary>
        [DefaultValue(90)]
        public int DefaultMinutes { get; set; }
        public short IsTeacher { get; set; }
        public short IsCurrentTeacher { get; set; }
        public short CanSeeOtherCalendars { get; set; }
        public short CanDeleteOtherLogs { get; set; }
        [DefaultValue(0)]
        public short IsTeacherArchived { get; set; }

        /// <summary>
        /// A name "A" and a surname "B" give "A, B".
        /// </summary>
        public override string ToString()
        {
            return TeacherName + ", " + TeacherSurname;
        }
    }
}
