/*
 * SQLite row linking a lesson through LessonId to a student class through StudentClassId, with
 * signature image, date and costs. Its methods are not columns. Each fetches the lesson again
 * through DbLesson.GetLessonByLessonId, and the two time methods return null when no lesson comes
 * back.
 */
using System;
using Portable.ORM.Db;
using SQLite;

namespace Portable.ORM.Model
{
    /// <summary>
    /// Database mapping class for lesson details.
    /// </summary>
    [Table("LessonDetail")]
    public class LessonDetail
    {
        [PrimaryKey]
        public int Id { get; set; }

        public int LessonId { get; set; }

        public int StudentClassId { get; set; }

        public bool Synced { get; set; }

        public byte[] SignatureImage { get; set; }

        public DateTime? SignatureDate { get; set; }

        public int IsBPLesson { get; set; }

        public string BPLessonCost { get; set; }

        public string LessonCost { get; set; }

        public DateTime? DateTime()
        {
            return DbLesson.GetLessonByLessonId(LessonId)?.LessonDateTime;
        }

        /// <summary>
        /// Adds LessonMin to the lesson start: "45" with a 10:00 start gives 10:45, and text that
        /// fails to parse adds 0.
        /// </summary>
        public DateTime? EndDateTime()
        {
            var lesson = DbLesson.GetLessonByLessonId(LessonId);
            int.TryParse(lesson?.LessonMin, out int minuten);
            return lesson?.LessonDateTime?.AddMinutes(minuten);
        }

        public Lesson ApropirateLesson()
        {
            return DbLesson.GetLessonByLessonId(LessonId);
        }
    }


}
