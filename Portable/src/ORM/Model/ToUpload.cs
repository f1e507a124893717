/*
 * Holds one pending upload as a SQLite row. It records the Controller, Function and Parameter to
 * call, the lesson, student and vehicle data, and signature and screenshot bytes. IsFailed and the
 * error fields record a failed attempt.
 */
namespace Portable.ORM.Model
{
    using System;
    using System.ComponentModel;
    using SQLite;

    [Table("ToUpload")]
    public class ToUpload
    {
        /// <summary>
        /// SQLite assigns Id on insert, so new rows need not set it.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        #region [ CORE FIELDS ]
        public int OriginalTableId { get; set; }
        public short Minute { get; set; }
        public string Type { get; set; }
        public string LessonType { get; set; }
        public string FilialeId { get; set; }
        public int TeacherId { get; set; }
        public int StudentId { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public DateTime? DateTime { get; set; }
        public int StudentClassId { get; set; }
        public string ClassId { get; set; }
        public int LessonDetailId { get; set; }
        public int LessonId { get; set; }
        [MaxLength(500)]
        public string Text { get; set; }
        [MaxLength(500)]
        public string Descript { get; set; }
        public string Controller { get; set; }
        public string Function { get; set; }
        public string Parameter { get; set; }
        public string IsBooked { get; set; }
        /// <summary>
        /// Raw image bytes stored in the row itself.
        /// </summary>
        public byte[] Signature { get; set; }
        public byte[] Screenshot { get; set; }
        /// <summary>
        /// A new object in code starts with IsFailed false, the bool default.
        /// </summary>
        [DefaultValue(false)]
        public bool IsFailed { get; set; }
        #endregion

        /// <summary>
        /// Nullable, so a missing vehicle or reading stays distinct from 0.
        /// </summary>
        public int? VehicleId { get; set; }
        public int? VehicleKM { get; set; }
        public int? AccompanyingVehicleId { get; set; }
        public int? AccompanyingVehicleKM { get; set; }

        public string ErrorMessage { get; set; }
        public string ErrorCode { get; set; }

        public string Bemerkung { get; set; }
        public string Art { get; set; }
        public DateTime? FailedDate { get; set; }


        /// <summary>
        /// Ignore keeps IsHeader out of the table, so it is false on every row read back.
        /// </summary>
        [Ignore]
        public bool IsHeader { get; set; }

        public string Course { get; set; }

        /// <summary>
        /// List-like values are kept as single strings, not as separate tables.
        /// </summary>
        public string students_registers_lesson_array { get; set; }
        public string students_register_lesson { get; set; }
        public string datetime_array { get; set; }
        public string signature_array { get; set; }


        #region TEST Fields

        public string DriveRatingValueId { get; set; }
        public string DriveRatingCategoryId { get; set; }
        public string DriveRatingTypeId { get; set; }
        public string DriveRatingId { get; set; }
        public string StudentClassIds { get; set; }
        public string ClassTypes { get; set; }
        public string CalendarDeleteId { get; set; }
        #endregion TEST Fields

    }
}
