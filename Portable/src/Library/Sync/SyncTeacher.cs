/*
 * Downloads all teachers and turns each entry into three kinds of rows: a Teacher row, CanSee rows
 * from its teacher_planner_access_app ids, and working-hours rows. The teacher whose email matches
 * the current teacher is marked as current. The response is read with System.Json's JsonValue, and
 * the nested working-hours list is parsed again with Newtonsoft. Download fills three lists that
 * SaveToDb writes to the "teacher", "cansee" and "workinghours" tables. The current teacher comes
 * from the constructor or, if none was given, from the stored teacher table, so Download must run
 * before SaveToDb replaces that table.
 */
using System;
using System.Collections.Generic;
using System.Json;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Portable.WeClient;

namespace Portable.Library.Sync
{
    public class SyncTeacher : IBatchSync
    {
        /// <summary>
        /// Email of the teacher to mark as current; it is matched against each downloaded teacher
        /// email.
        /// </summary>
        public string currTeacher;
        private List<Teacher> toinsertTeachers = new List<Teacher>();
        private List<CanSee> toInsertCanSee = new List<CanSee>();
        private List<WorkingHours> toInsertWorkingHours = new List<WorkingHours>();

        /// <summary>
        /// Passing no teacher leaves currTeacher null, so Download looks the teacher up in the
        /// local database.
        /// </summary>
        public SyncTeacher(string teacher = null)
        {
            this.currTeacher = teacher;
        }

        public string Message()
        {
            return "Benutzer";
        }

        /// <summary>
        /// Shape of one working-hours entry inside teacher_settings; is_working is an int flag.
        /// </summary>
        private class WorkingHoursSerialize
        {
            public int day_of_week { get; set; }
            public string start_time { get; set; }
            public string end_time { get; set; }
            public int is_working { get; set; }            
        }

        public async Task<bool> Download()
        {
            var client = new PostserviceHttpClient("teacher", "allteachers");

            var result = await client.Start_post_by_result();

            if(result == null)
                return false;

            try
            {
                var res = JsonValue.Parse( Encoding.UTF8.GetString(result, 0, result.Length));

                // Only status 1 fills the lists. Any other status skips the whole block, keeps the
                // lists from before, and Download still returns true.
                if(res != null && (int) res["status"] == 1)
                {
                    if(string.IsNullOrEmpty(this.currTeacher))
                    {
                        // Read from the stored teacher table before SaveToDb deletes it. If no
                        // current teacher is stored, currTeacher stays empty and every teacher
                        // gets IsCurrentTeacher 0.
                        var TeacherToInsert = DbTeacher.GetCurrenTeacher();

                        if(TeacherToInsert != null)
                        {
                            this.currTeacher = TeacherToInsert.TeacherEmail;
                        }
                    }

                    // Reset here so that a repeated Download does not append to the rows of an
                    // earlier one.
                    this.toinsertTeachers = new List<Teacher>();
                    this.toInsertCanSee = new List<CanSee>();
                    this.toInsertWorkingHours = new List<WorkingHours>();

                    for(int i = 0; i < res["data"].Count; i++)
                    {
                        // Each id in teacher_planner_access_app becomes one CanSee row linked to
                        // this teacher. A missing or empty array adds none.
                        if(res["data"][i]["teacher_planner_access_app"] != null && res["data"][i]["teacher_planner_access_app"].Count > 0)
                        {
                            for(int j = 0; j < res["data"][i]["teacher_planner_access_app"].Count; j++)
                            {
                                var canSee = new CanSee();

                                canSee.CanSeeId = (int)res["data"][i]["teacher_planner_access_app"][j];
                                canSee.TeacherId = (int)res["data"][i]["teacher_id"];

                                this.toInsertCanSee.Add(canSee);
                            }
                        }

                        // Default used when the teacher has no minutes setting. Any exception
                        // while reading teacher_settings is swallowed and keeps 90.
                        var minutes = 90;

                        try{
                            if(res["data"][i]["teacher_settings"]["minutes"] != null)
                            {
                                minutes = (int)res["data"][i]["teacher_settings"]["minutes"];
                            }
                        }catch{

                        }
                        
                        // IsTeacher and IsTeacherArchived fall back to 0 when the JSON value is
                        // null. CanSeeOtherCalendars and CanDeleteOtherLogs have no such fallback.
                        var teacher = new Teacher(){
                            TeacherId = (int)res["data"][i]["teacher_id"],
                            TeacherName = (string)res["data"][i]["teacher_name"],
                            TeacherSurname = (string)res["data"][i]["teacher_surname"],
                            TeacherEmail = (string)res["data"][i]["teacher_email"],
                            TeacherInit = (string)res["data"][i]["teacher_init"],
                            IsTeacher = (short)(res["data"][i]["teacher_isteacher"] ?? 0),
                            CanSeeOtherCalendars = (short)res["data"][i]["teacher_planner_access"],
                            CanDeleteOtherLogs = (short)res["data"][i]["teacher_can_delete_records"],
                            IsTeacherArchived = (short)(res["data"][i]["teacher_isarchived"] ?? 0),
                            DefaultMinutes = minutes
                        };

                        try{
                            // The workingHours value is turned back into JSON text and parsed by
                            // Newtonsoft into WorkingHoursSerialize entries. Each entry becomes a
                            // WorkingHours row for this teacher. A failure here is swallowed, and
                            // the teacher is still added without hours.
                            if(res["data"][i]["teacher_settings"]["workingHours"] != null)
                            {
                                var list = JsonConvert.DeserializeObject<List<WorkingHoursSerialize>>(res["data"][i]["teacher_settings"]["workingHours"].ToString());

                                if(list != null)
                                {
                                    foreach(var row in list)
                                    {
                                        var working = new WorkingHours(){
                                            WeekDay = row.day_of_week,
                                            StartTime = row.start_time,
                                            EndTime = row.end_time,
                                            IsWorking = row.is_working,
                                            TeacherId = (int)res["data"][i]["teacher_id"]
                                        };

                                        this.toInsertWorkingHours.Add(working);
                                    }
                                }
                            }
                        }catch{

                        }                        

                        // The comparison ignores letter case under the current culture, so a
                        // stored email that differs only in capitals still marks this teacher as
                        // current.
                        if(!string.IsNullOrEmpty(this.currTeacher) && string.Equals(this.currTeacher, teacher.TeacherEmail, StringComparison.CurrentCultureIgnoreCase))
                        {
                            teacher.IsCurrentTeacher = 1;
                        }
                        else
                        {
                            teacher.IsCurrentTeacher = 0;
                        }

                        this.toinsertTeachers.Add(teacher);                       
                    }
                }
                
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncTeacher.Teacher_download_complete" } });
                return false;
            }

            return true;
        }

        public bool SaveToDb()
        {
            try
            {
                // clean up tables (for UPDATE, not for INSERT)
                if(toinsertTeachers != null && toinsertTeachers.Count > 0)
                {
                    // The teacher and CanSee deletes are each guarded by their own list, so an
                    // empty result keeps those stored rows.
                    DbTeacher.DeleteTeacherTable();
                }

                DbRepository.CreateTable("teacher");

                // cansee 
                if(toInsertCanSee != null && toInsertCanSee.Count > 0)
                {
                    DbCanSee.DeleteCanSeeTable();
                }
                DbRepository.CreateTable("cansee");


                // Working hours are deleted unconditionally, even when the download produced no
                // entries.
                DbWorkingHours.DeleteTable();
                DbRepository.CreateTable("workinghours");

                // All three tables are requested before any insert runs.
                DbRepository.GetInstance().InsertAll(this.toinsertTeachers);
                DbRepository.GetInstance().InsertAll(this.toInsertCanSee);
                DbRepository.GetInstance().InsertAll(this.toInsertWorkingHours);
            }
            catch (Exception ex)
            {
                // report
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Loacation", "SyncTeacher.RegisterToDB" } });                              
                return false;
            }

            return true;
        }
    }
}
