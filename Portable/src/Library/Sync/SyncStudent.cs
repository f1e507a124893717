/*
 * Downloads all students, drops those without a price list, and builds student-to-course link rows
 * from each student's course ids. SaveToDb then replaces the "student" and "studentcourses" tables
 * from the two fields Download filled, so Download must come first. The number of dropped students
 * is published through AppSettings.StudentsWithoutPriceList.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Portable.WeClient;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Portable.Library.Sync
{
    class SyncStudent : IBatchSync
    {
        private List<Student> students = new List<Student>();
        /// <summary>
        /// Rebuilt on every Download from the students kept after filtering, with one entry per
        /// student and valid course id.
        /// </summary>
        private List<StudentCourses> studentCourses = new List<StudentCourses>();

        public string Message()
        {
            return "Fahrschüler";
        }

        public async Task<bool> Download()
        {
            var client = new PostserviceHttpClient("student", "allstudents");
            var result = await client.Start_post_by_result();

            if(result == null)
                return false;

            var resString = Encoding.UTF8.GetString(result, 0, result.Length);

            try
            {
                // JSON nulls are skipped, so a Student property whose value is null keeps its
                // default.
                students = JsonConvert.DeserializeObject<List<Student>>(resString, new JsonSerializerSettings {  NullValueHandling = NullValueHandling.Ignore } );

                if(students == null)
                {
                    return false;
                }

                int countBefore = students.Count;

                // Students whose StudentPriceListId is 0 are removed. For example, if 10 students
                // arrive and 3 have price list 0, then 7 are kept and StudentsWithoutPriceList
                // becomes 3.
                students = students.FindAll(r => r.StudentPriceListId != 0);

                int countAfter = students.Count;

                AppSettings.StudentsWithoutPriceList = countBefore - countAfter;

                studentCourses = new List<StudentCourses>();

                foreach(Student s in students)
                {
                    foreach(var courseId in s.StudentCourses)
                    {
                        // Course ids can be null; null and 0 are skipped. A course id repeated on
                        // one student yields a repeated link row.
                        if(courseId != null && courseId != 0)
                        {
                            studentCourses.Add(new StudentCourses(){
                                CourseId = (int)courseId,
                                StudentId = s.StudentId
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncStudent.Student_download_complete" } });
                return false;
            }

            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                // clean up tables (for UPDATE, not for INSERT)
                if(this.students != null && this.students.Count > 0)
                {
                    // The student delete and the course-link delete are each guarded by their own
                    // list, so the two tables are replaced independently. An empty list keeps that
                    // table's stored rows.
                    DbStudent.DeleteStudentTable();
                }

                DbRepository.CreateTable("student");
                DbRepository.GetInstance().InsertAll(this.students);

                // studentCourses 
                if(this.studentCourses != null && this.studentCourses.Count > 0)
                {
                    DbStudentCourses.DeleteStudentCoursesTable();
                }

                DbRepository.CreateTable("studentcourses");
                DbRepository.GetInstance().InsertAll(this.studentCourses);
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncStudent.RegisterToDB" } });
                return false;
            }

            return true;
        }
    }
}
