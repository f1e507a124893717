/*
 * Downloads the full vehicle list from the post service and replaces four local tables with it.
 * Download resets four lists and flattens each vehicle entry into one Vehicle row, plus one
 * VehicleClass, VehicleTeacher or VehicleEvents row per class id, teacher id or event, each
 * carrying the parent vehicle_id. SaveToDb writes whatever those lists hold, so it depends on a
 * prior Download. For each table it clears old rows when new data arrived, ensures the table
 * exists, then inserts the list. Both return false on failure after reporting to Crashes.
 */
using System;
using System.Collections.Generic;
using System.Json;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Plugin.Settings;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Portable.WeClient;

namespace Portable.Library.Sync
{
    class SyncVehicle : IBatchSync
    {
        /// <summary>
        /// The lists start empty, so SaveToDb before any Download deletes nothing and inserts empty
        /// lists.
        /// </summary>
        private List<Vehicle> vehicles = new List<Vehicle>();
        private List<VehicleClass> class_ids = new List<VehicleClass>();
        private List<VehicleTeacher> teacher_ids = new List<VehicleTeacher>();
        private List<VehicleEvents> events = new List<VehicleEvents>();

        public string Message()
        {
            return "Fahrzeuge";
        }

        public async Task<bool> Download()
        {
            PostserviceHttpClient exportClient = new PostserviceHttpClient("vehicle", "all");

            // A null response returns false before the lists are reset, so they keep the rows from
            // the previous Download.
            Byte[] bytes = await exportClient.Start_post_by_result(true);
            if (bytes == null)
            {
                return false;
            }

            try
            {
                JsonValue json = PortableGlobalHelper.ByteTojson(bytes);

                // If status is not 1, the lists stay empty and Download still returns true;
                // SaveToDb then clears no table, so the old local rows remain.
                this.vehicles = new List<Vehicle>();
                this.class_ids = new List<VehicleClass>();
                this.teacher_ids = new List<VehicleTeacher>();
                this.events = new List<VehicleEvents>();

                if (json != null && json["status"] == 1)
                {
                    for (int i = 0; i < json["data"].Count; i++)
                    {
                        // A vehicle with vehicle_id 7 and class_ids [2,5] yields rows (7,2) and
                        // (7,5); a missing or empty array adds none.
                        if ((json["data"][i]["class_ids"] != null) && (json["data"][i]["class_ids"].Count > 0))
                        {
                            for (int k = 0; k < json["data"][i]["class_ids"].Count; k++)
                            {
                                VehicleClass row = new VehicleClass()
                                {
                                    vehicle_id = (int)json["data"][i]["vehicle_id"],
                                    class_ids = (int)json["data"][i]["class_ids"][k]
                                };
                                class_ids.Add(row);
                            }
                        }

                        // The teacher ids are flattened the same way, one row per id, each tagged
                        // with the parent vehicle_id.
                        if ((json["data"][i]["teacher_ids"] != null) && (json["data"][i]["teacher_ids"].Count > 0))
                        {
                            for (int t = 0; t < json["data"][i]["teacher_ids"].Count; t++)
                            {
                                VehicleTeacher row = new VehicleTeacher()
                                {
                                    vehicle_id = (int)json["data"][i]["vehicle_id"],
                                    teacher_ids = (int)json["data"][i]["teacher_ids"][t]
                                };
                                teacher_ids.Add(row);
                            }
                        }

                        if ((json["data"][i]["events"] != null) && (json["data"][i]["events"].Count > 0))
                        {
                            for (int a = 0; a < json["data"][i]["events"].Count; a++)
                            {
                                VehicleEvents row = new VehicleEvents();
                                DateTime tempVehicleEventStart;
                                // On a parse failure, TryParse leaves DateTime.MinValue in the out
                                // variable, so a bad start or end date is stored as MinValue
                                // instead of aborting the download.
                                DateTime.TryParse((string)json["data"][i]["events"][a]["vehicle_event_start"], out tempVehicleEventStart);
                                DateTime tempVehicleEventEnd;
                                DateTime.TryParse((string)json["data"][i]["events"][a]["vehicle_event_end"], out tempVehicleEventEnd);

                                row.vehicle_id = (int)json["data"][i]["vehicle_id"];
                                row.vehicle_event_type_id = (int)json["data"][i]["events"][a]["vehicle_event_type_id"];

                                row.vehicle_event_start = tempVehicleEventStart;
                                row.vehicle_event_end = tempVehicleEventEnd;

                                row.vehicle_event_type_idiom = (string)json["data"][i]["events"][a]["vehicle_event_type_idiom"];
                                row.vehicle_event_type_description = (string)json["data"][i]["events"][a]["vehicle_event_type_description"];
                                row.vehicle_event_color = (string)json["data"][i]["events"][a]["vehicle_event_color"];
                                row.vehicle_event_check_availability = (int)json["data"][i]["events"][a]["vehicle_event_check_availability"];

                                this.events.Add(row);
                            }
                        }

                        // The parent Vehicle is added after its children; an exception in any cast
                        // sends control to the catch, leaving rows from earlier entries in the
                        // lists.
                        Vehicle vehicle = new Vehicle()
                        {
                            vehicle_id = (int)json["data"][i]["vehicle_id"],
                            vehicle_name = (string)json["data"][i]["vehicle_name"],
                            vehicle_isactive = (int)json["data"][i]["vehicle_isactive"],
                            vehicle_trans = (int)json["data"][i]["vehicle_trans"]
                        };
                        this.vehicles.Add(vehicle);
                    }
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc, new Dictionary<string, string> {
                    { "UserName", AppSettings.UserName.ToString() },
                    { "Loacation", "SyncVehicle.Vehicle_download_complete" }
                });
                // Returns false, but the lists may already hold rows parsed before the failure.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each table is cleared only when there is something to replace it with, which keeps local
        /// data when a download brought nothing.
        /// </summary>
        public bool SaveToDb()
        {
            try
            {
                // The vehicle table is cleared only when at least one vehicle arrived, so an empty
                // list leaves the stored vehicles in place.
                if ((vehicles != null) && (vehicles.Count > 0))
                    DbVehicle.DeleteVehicleTable();

                // Fahrzeug Tabelle wird erstellt wenn nicht vorhanden
                DbRepository.CreateTable("vehicle");

                // Fahrzeug Tabelle mit Daten auffüllen
                DbRepository.GetInstance().InsertAll(vehicles, true);

                // Each child table is also cleared whenever new vehicles arrived, so classes
                // removed on the server do not stay in the old class rows locally.
                if ((class_ids != null && (class_ids.Count > 0)) || ((vehicles != null) && (vehicles.Count > 0)))
                    DbVehicle.DeleteVehicleClassTable();
                // CreateTable runs whether or not the clear happened, so the insert also works on
                // the first run when the table does not exist yet.
                DbRepository.CreateTable("vehicleclass");
                DbRepository.GetInstance().InsertAll(class_ids, true);

                // With new vehicles but no teacher ids, the teacher table is still cleared and
                // then left empty, because every vehicle from this download has no teachers.
                if ((teacher_ids != null && (teacher_ids.Count > 0)) || ((vehicles != null) && (vehicles.Count > 0)))
                    DbVehicle.DeleteVehicleTeacherTable();
                DbRepository.CreateTable("vehicleteacher");
                DbRepository.GetInstance().InsertAll(teacher_ids, true);

                if ((events != null && (events.Count > 0)) || ((vehicles != null) && (vehicles.Count > 0)))
                    DbVehicle.DeleteVehicleEventsTable();
                DbRepository.CreateTable("vehicleevents");
                // Events follow the same rule: a fresh vehicle list or a non-empty event list
                // replaces all stored events.
                DbRepository.GetInstance().InsertAll(events, true);
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc, new Dictionary<string, string> {
                    { "UserName", AppSettings.UserName.ToString() },
                    { "Loacation", "SyncVehicle.RegisterToDB" }
                });
                // Returns false, and the caller cannot tell which of the four tables had already
                // been written.
                return false;
            }
            return true;
        }
    }
}
