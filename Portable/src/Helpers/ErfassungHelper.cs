/*
 * Adds students to a theory lesson, removes them, and records their signatures in the local
 * database, queuing the matching server calls as ToUpload rows. InsertionProcess picks the
 * student's class that fits the lesson's class group and inserts a LessonDetail. DeletionProcess
 * deletes a student's queued uploads and detail row. SignatureProcess stores a signature and
 * queues or patches its upload. Each of them then calls UpdateStudentListOnToUploadItem, which
 * rebuilds the comma-joined roster, time and signature lists on the lesson's pending upload row
 * from the current LessonDetail rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portable.ORM.Db;
using Portable.ORM.Model;

namespace Portable.Helpers
{
    public static class ErfassungHelper
    {
        /// <summary>
        /// Returns 0 on success. Returns -1 when no class of the student matches the lesson's class
        /// group, -2 when the lesson already has a detail for the chosen class, and -99 when any
        /// step throws.
        /// </summary>
        public static int InsertionProcess(Student _studentToAdd, int LessonId)
        {
            try
            {
                var lesson = DbLesson.GetLessonByLessonId(LessonId);
                // The group is lower-cased and then stripped of all whitespace. For example, "A,
                // A1" becomes "a,a1" and then the list [a, a1].
                var new_class_group = lesson.ClassGroup?.ToLower();
                // Regex.Replace cannot take null, so a missing class group becomes an empty
                // string. That splits into one empty entry, which only a class whose name is empty
                // after whitespace removal would match.
                if (new_class_group == null || string.IsNullOrEmpty(new_class_group))
                    new_class_group = "";
                new_class_group = System.Text.RegularExpressions.Regex.Replace(new_class_group, @"\s+", "");

                // StudentClassId stays 0 until a matching class is found, and the checks below
                // treat 0 as no match.
                LessonDetail newStdLesson = new LessonDetail()
                {
                    Synced = false,
                    LessonId = LessonId
                };

                //insertion
                if (new_class_group == "grundstoff")
                {
                    var studentClass = DbStudentClass.GetStudentGrundstoffClass(_studentToAdd.StudentId);
                    if (studentClass != null)
                    {
                        newStdLesson.StudentClassId = studentClass.StudentClassId;
                    }

                }
                else
                {
                    List<string>
                        lesson_new_class_group = new_class_group.Split(',').ToList(); //lesson's class group ex: [a,a1,a2]
                    var allstudentClass = DbStudentClass.GetStudentClasses(_studentToAdd.StudentId); //student A1,B2
                    foreach (var record in allstudentClass) //iterate through A1,B2 
                    {
                        string class_name = DbSchclass.GetClassNameFromClassId(record.ClassId); //A1
                        if (class_name != null)
                        {
                            class_name = System.Text.RegularExpressions.Regex.Replace(class_name, @"\s+", "");
                            // The match is exact after whitespace removal and lower-casing. Class
                            // "A 1" matches group entry "a1", but "A" does not. The first matching
                            // class wins.
                            if (lesson_new_class_group.Contains(class_name?.ToLower())) //student class name in lesson classgroup
                            {
                                newStdLesson.StudentClassId = record.StudentClassId;
                                break;
                            }
                        }
                    }
                }

                // Uniqueness is checked before the zero check. A student with no matching class
                // therefore gets -2 rather than -1 if the lesson already holds a detail with
                // StudentClassId 0.
                if (DbLesson.IsLessonDetailUnique(newStdLesson.LessonId, newStdLesson.StudentClassId))
                {
                    if (newStdLesson.StudentClassId != 0)
                    {
                        // The new id is one above the highest existing LessonDetail id: with ids
                        // up to 41, the row gets 42.
                        newStdLesson.Id = DbLesson.GetMaxLessonDetailId() + 1;
                        var result = DbRepository.Insert(newStdLesson);
                        if (result == true)
                        {
                            // Only for a synced lesson is the new student queued as a separate
                            // upload. In both cases the lesson's pending upload row is refreshed
                            // afterwards.
                            if (lesson.Synced)
                            {
                                //take the student name from studentclassid
                                var conn = DbRepository.GetInstance();
                                var stdclss = DbLesson.GetStudentIdByStudentClassId(newStdLesson.StudentClassId);
                                var studentName = "Kunden";
                                
                                  if (stdclss != null) {
                                    var stud = DbStudent.GetStudentById(stdclss.StudentId);
                                    studentName = stud != null ? stud.ToString() : studentName;
                                }

                                // Nothing has set a signature or signature date on the new detail
                                // yet. SignatureProcess later writes them into this queued row
                                // while the detail is unsynced.
                                conn.Insert(new ToUpload()
                                {
                                    OriginalTableId = newStdLesson.StudentClassId,
                                    StudentClassId = newStdLesson.StudentClassId,
                                    LessonId = newStdLesson.LessonId,
                                    Controller = "lesson",
                                    Function = "inserterfasungstudent",
                                    Signature = newStdLesson.SignatureImage,
                                    Date =  $"{newStdLesson.SignatureDate:yyyy-MM-dd HH:mm:ss}",
                                    DateTime = newStdLesson.DateTime(),
                                    Bemerkung = studentName
                                });
                            }

                            UpdateStudentListOnToUploadItem(lesson);
                        }
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return -2;
                }

                return 0;
            }
            catch (Exception ex)
            {
                return -99;
            }
        }

        public static void UpdateStudentListOnToUploadItem(Lesson curr_lesson)
        {
            // Builds four parallel comma-separated lists, one entry per detail in the order
            // returned: class ids, student ids, signature times and Base64 signatures. An unsigned
            // detail adds an empty entry so positions stay aligned. For example, details 7 (signed
            // at t) and 9 (unsigned) give "7,9", "t," and "<base64>,".
            List<LessonDetail> c_stdlsns = DbLesson.GetLessonDetails(curr_lesson.LessonId);
            var students_registers_lesson_array = "";
            var student_register_lesson = "";
            var datetime_array = "";
            var signature_array = "";
            int countStud = 0;
            foreach (var n in c_stdlsns)
            {
                students_registers_lesson_array = students_registers_lesson_array + n.StudentClassId + ",";
                student_register_lesson = student_register_lesson + DbStudentClass
                                              .GetStudentByStudentClass(n.StudentClassId)
                                              .StudentId + ",";
                datetime_array = datetime_array + (n.SignatureDate == null ? "," : $"{n.SignatureDate:yyyy-MM-dd HH:mm:ss}" + ",");
                var newStr =
                    n.SignatureImage != null ? Convert.ToBase64String(n.SignatureImage) : "";
                signature_array = signature_array + newStr + ",";
                countStud++;
            }

            // Removes the single trailing comma from each list. With no details, all four stay
            // empty and the guard keeps Substring from getting a negative length.
            if (countStud > 0)
            {
                students_registers_lesson_array =
                    students_registers_lesson_array.Substring(0, students_registers_lesson_array.Length - 1);
                student_register_lesson =
                    student_register_lesson.Substring(0, student_register_lesson.Length - 1);
                datetime_array = datetime_array.Substring(0, datetime_array.Length - 1);
                signature_array = signature_array.Substring(0, signature_array.Length - 1);
            }

            // The lesson's write_record_lesson row is preferred. If it is missing or marked
            // failed, the update_record_lesson row is tried. If that is also missing or failed,
            // the lists are not stored anywhere.
            var update_record =
                DbToUpload.GetToUploadByOriginalId("lesson", "write_record_lesson", curr_lesson.LessonId);
            if (update_record != null && !update_record.IsFailed)
            {
                update_record.students_registers_lesson_array =
                    students_registers_lesson_array;
                update_record.students_register_lesson = student_register_lesson;
                update_record.datetime_array = datetime_array;
                update_record.signature_array = signature_array;
                DbRepository.Update(update_record);
            }
            else
            {
                var update_lesson = DbToUpload.GetToUploadByOriginalId("lesson", "update_record_lesson",
                    curr_lesson.LessonId);

                if (update_lesson != null && !update_lesson.IsFailed)
                {
                    update_lesson.students_registers_lesson_array =
                        students_registers_lesson_array;
                    update_lesson.students_register_lesson = student_register_lesson;
                    update_lesson.datetime_array = datetime_array;
                    update_lesson.signature_array = signature_array;
                    DbRepository.Update(update_lesson);
                }
            }
        }

        /// <summary>
        /// Löscht die Kunden in der Theoriestunde 
        /// </summary>
        public static bool DeletionProcess(int StdClassId, int LessonId)
        {
            // Deletes the student's queued signature and insert uploads for this lesson, then the
            // detail row, then refreshes the pending roster. Returns false if any step throws, and
            // steps that already ran stay applied.
            try
            {
                var lesson = DbLesson.GetLessonByLessonId(LessonId);
                var stdclss = DbLesson.GetStudentIdByStudentClassId(StdClassId);
                var conn = DbRepository.GetInstance();
                //Delete all to upload done for deleting student

                conn.Query<ToUpload>(
                    "DELETE FROM ToUpload WHERE Controller=? AND Function=? AND StudentClassId=? AND LessonId=?",
                    "student", "uploaderfasungsignature", StdClassId, LessonId);

                // Dropping the queued insert means a student added and removed before upload is
                // never sent as an insert.
                conn.Query<ToUpload>(
                    "DELETE FROM ToUpload WHERE Controller=? AND Function=? AND StudentClassId=? AND LessonId=?",
                    "lesson", "inserterfasungstudent", StdClassId, LessonId);

                conn.Query<LessonDetail>("DELETE FROM LessonDetail WHERE LessonId=? AND StudentClassId=?",
                    LessonId, StdClassId);
                // The pending lesson record must no longer list the removed student.
                UpdateStudentListOnToUploadItem(lesson);

                //take the student name from studentclassid
                var studentName = "Kunden";
                 if (stdclss != null) {
                    var stud = DbStudent.GetStudentById(stdclss.StudentId);
                    studentName = stud != null ? stud.ToString() : studentName;
                }

                // Only a synced lesson gets a queued delete. For an unsynced lesson, the refreshed
                // roster above already leaves the student out.
                if (lesson.Synced)
                {
                    conn.Insert(new ToUpload
                    {
                        StudentClassId = StdClassId,
                        LessonId = LessonId,
                        Controller = "lesson",
                        Function = "deleteerfasungstudent",
                        DateTime = lesson?.LessonDateTime.Value,
                        Bemerkung = studentName
                    });
                }

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Speichert die Signature in der Datenbank 
        /// </summary>
        public static bool SignatureProcess(int StudentId, ref LessonDetail _stdLessonDetail, byte[] bytesImg)
        {
            try
            {
                _stdLessonDetail.SignatureDate = DateTime.Now.ToLocalTime();
                _stdLessonDetail.SignatureImage = bytesImg;
                var conn = DbRepository.GetInstance();
                // The detail is saved before any upload is queued. If queuing then throws, the
                // local signature is kept but the method returns false.
                conn.Update(_stdLessonDetail);
                var student = DbStudent.GetStudentById(StudentId);
                // Any earlier signature upload for the same class and lesson is deleted first, so
                // repeated signing leaves only the latest one queued.
                if (_stdLessonDetail.Synced)
                {
                    var toupload = new ToUpload
                    {
                        StudentId = StudentId,
                        StudentClassId = _stdLessonDetail.StudentClassId,
                        LessonId = _stdLessonDetail.LessonId,
                        Date = $"{_stdLessonDetail.SignatureDate:yyyy-MM-dd HH:mm:ss}",
                        Controller = "student",
                        Function = "uploaderfasungsignature",
                        Parameter = StudentId.ToString(),
                        Signature = _stdLessonDetail.SignatureImage,
                        DateTime = _stdLessonDetail.SignatureDate,
                        Bemerkung = student?.ToString()
                    };
                    conn.Query<ToUpload>(
                        "DELETE FROM ToUpload WHERE Controller=? AND Function=? AND StudentClassId=? AND LessonId=?",
                        "student", "uploaderfasungsignature", _stdLessonDetail.StudentClassId, _stdLessonDetail.LessonId);
                    conn.Insert(toupload);
                }
                else
                {
                    // update the signature in the ToUpload data, waiting to be sent
                    var indiv_toupload = conn.Query<ToUpload>(
                        "SELECT * FROM ToUpload WHERE Controller=? AND Function=? AND StudentClassId=? AND LessonId=?",
                        "lesson", "inserterfasungstudent", _stdLessonDetail.StudentClassId,
                        _stdLessonDetail.LessonId).FirstOrDefault();
                    // For an unsynced detail, the signature is written into its queued per-student
                    // insert row, if one exists, instead of being queued separately.
                    if (indiv_toupload != null)
                    {
                        indiv_toupload.Signature = bytesImg;
                        indiv_toupload.Date = $"{_stdLessonDetail.SignatureDate:yyyy-MM-dd HH:mm:ss}";
                        DbRepository.Update(indiv_toupload);
                    }
                }
                // Re-reads the lesson so its pending roster's time and signature lists include
                // this signature.
                UpdateStudentListOnToUploadItem(DbLesson.GetLessonByLessonId(_stdLessonDetail.LessonId));
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
