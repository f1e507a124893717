/*
 * SQLite row for a student keyed by StudentId, with personal data, two teacher ids, filiale and
 * price list references, and several nullable dates. String columns carry MaxLength limits.
 * StudentCourses is excluded from the table, and StudentClass rows link a student to classes
 * through StudentId.
 */
using System;
using SQLite;

namespace Portable.ORM.Model
{
    /// <summary>
    /// Database mapping student
    /// </summary>
    [Table("Student")]
    public class Student
    {
        [PrimaryKey]
        public int StudentId { get; set; }

        [MaxLength(150)]
        public string StudentName { get; set; }

        [MaxLength(150)]
        public string StudentSurname { get; set; }

        /// <summary>
        /// Both teacher ids are plain ints, so an unset id is 0, not NULL.
        /// </summary>
        public int StudentTeacher1 { get; set; }

        public int StudentTeacher2 { get; set; }

        public short StudentMrMrs { get; set; }

        public short StudentHasPatent { get; set; }

        public int StudentFilialePlz { get; set; }

        /// <summary>
        /// Only 15 characters here, far fewer than the 150 used for the name columns.
        /// </summary>
        [MaxLength(15)]
        public string StudentFilialeName { get; set; }

        [MaxLength(150)]
        public string StudentPlz { get; set; }

        [MaxLength(50)]
        public string StudentPriceList { get; set; }

        public short StudentPriceListId { get; set; }

        public short StudentPaymentInfo { get; set; }

        public short StudentGlasses { get; set; }

        [MaxLength(250)]
        public string StudentStreet { get; set; }

        [MaxLength(50)]
        public string StudentMobile { get; set; }

        [MaxLength(50)]
        public string StudentMobilePrivate { get; set; }

        [MaxLength(50)]
        public string StudentMobileFirma { get; set; }

        [MaxLength(150)]
        public string StudentEmail { get; set; }

        /// <summary>
        /// Level may be NULL, unlike Lernstat, which is a plain int.
        /// </summary>
        public int? Level { get; set; }

        public int Lernstat { get; set; }

        public string ProgressColor { get; set; }

        public DateTime? StudentBirthDate { get; set; }

        public DateTime? StudentRegistration { get; set; }

        public DateTime? StudentAntrag { get; set; }

        [MaxLength(150)]
        public string StudentBirthPlace { get; set; }

        [MaxLength(200)]
        public string StudentInfo { get; set; }

        [MaxLength(200)]
        public string StudentInfo2 { get; set; }

        [MaxLength(12)]
        public string StudentRuck { get; set; }

        [System.ComponentModel.DefaultValue("")]
        public string StudentPrufort { get; set; }

        public DateTime? StudentRuckDate { get; set; }

        public short Aufstieg { get; set; }

        public short Bf17 { get; set; }

        public short IsVisible { get; set; }

        /// <summary>
        /// [Ignore] keeps this array out of the table, so rows read from the database leave it
        /// null.
        /// </summary>
        [Ignore]
        public int?[] StudentCourses { get; set; }

        public int? StudentBPId { get; set; }

        public string StudentBPName { get; set; }

        public int StudentFWModule { get; set; }
        public DateTime? StudentLicenceExpireDate { get; set; }
        public DateTime? StudentCardExpireDate { get; set; }

        /// <summary>
        /// Joins name and surname with a comma: "A" and "B" give "A, B", and a null part becomes
        /// empty text.
        /// </summary>
        public override string ToString()
        {
            return this.StudentName + ", " + this.StudentSurname;
        }
    }
}
