/*
 * Reads vehicles and their booking events from the local tables, and drops the four vehicle
 * tables. Vehicles are tied to teachers and classes through the VehicleTeacher and VehicleClass
 * link tables, which the list queries join on vehicle_id, optionally keeping only active vehicles.
 * Event queries load all events of one vehicle and filter them in memory by day windows. The
 * per-day maximum reuses the range query and then recounts each day. Every method reports failures
 * to App Center Crashes with the user name and returns false, null, zero or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portable.Helpers;
using Portable.ORM.Model;
using Plugin.Settings;

namespace Portable.ORM.Db
{
    public static class DbVehicle
    {
        // vehicle

        public static bool DeleteVehicleTable()
        {
            // Drops the Vehicle table itself; the link and event tables are dropped by their own
            // methods below.
            try
            {
                DbRepository.GetInstance().DropTable<Vehicle>();
                return true;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return false;
            }
        }

        // vehicle classes

        public static bool DeleteVehicleClassTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<VehicleClass>();
                return true;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return false;
            }
        }

        // vehicle teachers      

        public static bool DeleteVehicleTeacherTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<VehicleTeacher>();
                return true;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return false;
            }
        }

        // vehicle events

        public static bool DeleteVehicleEventsTable()
        {
            try
            {
                DbRepository.GetInstance().DropTable<VehicleEvents>();
                return true;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return false;
            }
        }

        public static Vehicle GetVehicleById(int id)
        {
            try
            {
                // Looks up by the vehicle_id column and returns null when no row matches or on
                // error.
                return DbRepository.GetInstance().Query<Vehicle>("select * from Vehicle where vehicle_id = ?", id)
                    .FirstOrDefault();
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return null;
            }
        }


        public static List<Vehicle> GetCurrentTeacherVehicles(bool onlyActive)
        {
            try
            {
                // This is the current teacher's id, or null if there is none. Bound as NULL it
                // matches no link row, so the result is empty.
                var myid = DbTeacher.GetCurrenTeacher()?.TeacherId;
                var db = DbRepository.GetInstance();
                List<Vehicle> vehicle = new List<Vehicle>();
                // distinct removes the duplicates a vehicle would produce if it were linked to the
                // same teacher more than once.
                string query =
                    "SELECT distinct v.* FROM Vehicle v, VehicleTeacher vt where v.vehicle_id = vt.vehicle_id and vt.teacher_ids = ?";
                if (onlyActive)
                {
                    // The active filter is appended with its own leading space so that it joins
                    // the WHERE clause.
                    return db.Query<Vehicle>(query + " and vehicle_isactive = 1 ", myid).ToList();
                }

                return db.Query<Vehicle>(query, myid).ToList();
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                // An error yields an empty list, the same result as a teacher with no vehicles.
                return new List<Vehicle>();
            }
        }

        public static List<Vehicle> GetAllVehicles(bool onlyActive)
        {
            try
            {
                var db = DbRepository.GetInstance();
                // Unlike the teacher queries, this ignores the link tables and returns every
                // vehicle.
                string query = "SELECT * FROM Vehicle";
                if (onlyActive)
                    query += " where vehicle_isactive = 1";

                return db.Query<Vehicle>(query);
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return new List<Vehicle>();
            }
        }

        public static List<Vehicle> GetVehiclesForClass(int classId, int teacherId, bool onlyActive)
        {
            try
            {
                var db = DbRepository.GetInstance();
                List<Vehicle> vehicle = new List<Vehicle>();
                if (onlyActive)
                {
                    // A vehicle is returned only if it is linked to both the given class and the
                    // given teacher. The two branches differ only in the active filter.
                    vehicle = db.Query<Vehicle>(
                            "SELECT distinct v.* FROM Vehicle v, VehicleClass vc, VehicleTeacher vt where v.vehicle_id = vc.vehicle_id and v.vehicle_id = vt.vehicle_id and vc.class_ids = ? and vt.teacher_ids = ? and vehicle_isactive = 1 ",
                            classId, teacherId)
                        .ToList();
                }
                else
                {
                    vehicle = db.Query<Vehicle>(
                            "SELECT distinct v.* FROM Vehicle v, VehicleClass vc, VehicleTeacher vt where v.vehicle_id = vc.vehicle_id and v.vehicle_id = vt.vehicle_id and vc.class_ids = ? and vt.teacher_ids = ? ",
                            classId, teacherId)
                        .ToList();
                }


                return vehicle;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return new List<Vehicle>();
            }
        }

        /// <summary>
        /// Give me from and to alte not between dates (from and to are part of result)
        /// </summary>
        /// <param name="vehicleid"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static List<VehicleEvents> GetVehicleEventsFromTo(int vehicleid, DateTime from, DateTime to)
        {
            try
            {
                // Both ends are widened to whole days, so from=5th 14:00 and to=7th 09:00 become
                // 5th 00:00 to 7th 23:59:00. An event starting after 23:59:00 on the last day
                // falls outside the window.
                from = new DateTime(from.Year, from.Month, from.Day, 00, 00, 00);
                to = new DateTime(to.Year, to.Month, to.Day, 23, 59, 00);
                var db = DbRepository.GetInstance();
                // All events of the vehicle are loaded, and the date test runs in memory.
                var all = db.Query<VehicleEvents>("select * from VehicleEvents where vehicle_id = ? ", vehicleid)
                    .ToList();
                List<VehicleEvents> considered = new List<VehicleEvents>();
                foreach (VehicleEvents ev in all)
                {
                    // For an event whose start is not after its end, the four tests together mean
                    // start <= to and end >= from, which is any overlap with the window. An event
                    // from 4th 22:00 to 5th 02:00 is kept by the third test.
                    if ((ev.vehicle_event_start >= from && ev.vehicle_event_end <= to) || // je v intervalu
                        (ev.vehicle_event_start <= from && ev.vehicle_event_end >= to) || // od do pokriva ves interval
                        ((ev.vehicle_event_start <= from && ev.vehicle_event_end >= from)) || //je na začetku
                        ((ev.vehicle_event_start <= to && ev.vehicle_event_end >= to)) //je na koncu
                    )
                        considered.Add(ev);
                }

                return considered;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return new List<VehicleEvents>();
            }
        }

        public static int GetMaxCountInADayVehicleEventsFromTo(int vehicleid, DateTime from, DateTime to)
        {
            try
            {
                var list = GetVehicleEventsFromTo(vehicleid, from, to);
                // The range is counted from the dates alone, so from Mon 18:00 to Wed 08:00 gives
                // 2 and the loop below visits three days. If to is before from, the value is
                // negative, the loop never runs and 0 is returned.
                int daterange = (to.Date - from.Date).Days;
                int maxInADay = 0;
                var currentday = from;
                // With no events in the range, the day loop is skipped and the result stays 0.
                if (list.Count > 0)
                {
                    for (int i = 0; i <= daterange; i++)
                    {
                        // Each day's window is rebuilt from the date parts, so the time that
                        // currentday carries from the from argument does not matter.
                        var startdaytime = new DateTime(currentday.Year, currentday.Month, currentday.Day, 00, 00, 00);
                        var todaytime = new DateTime(currentday.Year, currentday.Month, currentday.Day, 23, 59, 00);

                        int todayCount = 0;

                        foreach (VehicleEvents ev in list)
                        {
                            // Applies the same overlap rule as GetVehicleEventsFromTo to a single
                            // day, so an event spanning several days is counted on each day it
                            // touches.
                            if ((ev.vehicle_event_start >= startdaytime && ev.vehicle_event_end <= todaytime) || // je v intervalu
                                (ev.vehicle_event_start <= startdaytime && ev.vehicle_event_end >= todaytime) || // od do pokriva ves interval
                                ((ev.vehicle_event_start <= startdaytime && ev.vehicle_event_end >= startdaytime)) || //je na začetku
                                ((ev.vehicle_event_start <= todaytime && ev.vehicle_event_end >= todaytime)) //je na koncu
                            )
                                todayCount++;
                        }

                        if (todayCount > maxInADay)
                            maxInADay = todayCount;
                        currentday = currentday.AddDays(1);
                    }
                }

                // The result is the largest single-day count, not the total number of events in
                // the range.
                return maxInADay;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return 0;
            }
        }

        public static Vehicle GetFirstVehicle()
        {
            try
            {
                // Returns the first active vehicle of the current teacher in the order SQLite
                // returns rows, since the query has no ORDER BY. The result is null when there is
                // none.
                return GetCurrentTeacherVehicles(true).FirstOrDefault();
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>
                {
                    {"UserName", AppSettings.UserName.ToString()}
                });
                return null;
            }
        }
    }
}
