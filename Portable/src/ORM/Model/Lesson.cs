/*
 * SQLite row for a lesson keyed by LessonId, with nullable filiale, teacher and start time, which
 * LessonDetail looks up by that key to get its start and end times.
 */
using System;
using System.ComponentModel;
using SQLite;

namespace Portable.ORM.Model
{
    [Table("Lesson")]
    public class Lesson
    {
        [PrimaryKey]
        public int LessonId { get; set; }

        public int? LessonFilialeId { get; set; }

        public string LessonFilialeIni { get; set; }

        [DefaultValue(false)]
        public bool Synced { get; set; }

        public int? LessonTeacherId { get; set; }

        public string LessonTeacherIni { get; set; }

        public DateTime? LessonDateTime { get; set; }

        /// <summary>
        /// Duration in minutes kept as text; LessonDetail.EndDateTime treats a value that does not
        /// parse as 0, so the end then equals the start.
        /// </summary>
        public string LessonMin { get; set; }

        public string LessonChapter { get; set; }

        public string LessonNote { get; set; }

        public string ClassGroup { get; set; }

        public int LessonFWModule { get; set; }

        public string LessonModule { get; set; }

        public int LessonIsBooked { get; set; }
        public string LessonKnowledgeAreas { get; set; }
        [DefaultValue(null)]
        public string ExternaCalendarlID { get; set; }
    }
}
