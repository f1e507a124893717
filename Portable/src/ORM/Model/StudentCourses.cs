/*
 * Internal mapping pairing a course id with a student id; no property is marked as primary key.
 */
using SQLite;

namespace Portable.ORM.Model
{
    [Table("StudentCourses")]
    internal class StudentCourses
    {
        public int CourseId { get; set; }

        public int StudentId { get; set; }
    }
}
