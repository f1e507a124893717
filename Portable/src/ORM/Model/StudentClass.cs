/*
 * SQLite row linking one student to one class, keyed by StudentClassId, which LessonDetail and
 * RaitingCellHistory refer to, and holding the Min values as short, the MinimumRequired values as
 * text, and a signature image with its date.
 */
using System;
using SQLite;

namespace Portable.ORM.Model
{
    /// <summary>
    /// Database mapping Studentclass entity
    /// </summary>
    [Table("StudentClass")]
    public class StudentClass
    {
        [PrimaryKey]
        public int StudentClassId { get; set; }

        public int StudentId { get; set; }

        public int ClassId { get; set; }

        /// <summary>
        /// Short columns hold at most 32767.
        /// </summary>
        public short MinBase { get; set; }

        public short MinMag { get; set; }

        public short MinAuto { get; set; }

        public short MinNight { get; set; }

        public short MinOther { get; set; }

        public short MinPractice { get; set; }

        public short MinFree { get; set; }

        /// <summary>
        /// Kept as text, unlike the short minimums on Schclass.
        /// </summary>
        public string MagMinimumRequired { get; set; }

        public string AutoMinimumRequired { get; set; }

        public string NightMinimumRequired { get; set; }

        public string TheoryMinimumRequired { get; set; }

        public string TheoryBaseMinimumRequired { get; set; }
        public string TheoryBaseMinimumRequiredForClass { get; set; }

        public byte[] SignatureImage { get; set; }

        public DateTime? SignatureDate { get; set; }

        public DateTime? ClassRegistrationDate { get; set; }
    }
}
