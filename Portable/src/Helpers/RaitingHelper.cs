/*
 * Stores and removes drive ratings locally and keeps one pending upload per server action in step
 * with those changes. SetRaiting saves a RaitingCellHistory row and adds the rating to the single
 * pending "savenewrating" ToUpload row. That row holds parallel comma-separated lists, and
 * position i in each list describes the same rating. RemoveItem works in one of two ways. For an
 * already synced rating it queues a "deleterating" entry. For a rating not yet synced it cuts that
 * rating's position out of the pending save lists. Both methods catch every exception and report
 * it to App Center Crashes without throwing.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using Portable.ORM.Db;
using Portable.ORM.Model;

namespace Portable.Helpers
{
    public static class RaitingHelper
    {
        /// <summary>
        /// Writes the rating locally first and then merges it into the pending upload. There is
        /// never more than one "savenewrating" row, so one upload carries every rating entered
        /// since the last sync.
        /// </summary>
        public static void SetRaiting(int studentClassId, int categoryId, int typeId, int raitingVal)
        {
            try
            {
                var cellHistory = new RaitingCellHistory
                {
                    DriveRatingCategoryId = categoryId,
                    DriveRatingTypeId = typeId,
                    DriveRatingValueId = raitingVal,
                    DriveRatingDatetime = DateTime.Now,
                    StudentClassId = studentClassId,
                    DriveRatingId = DbRaitingStudents.GetMaxCellId() + 1,
                    NotSynced = true
                };

                // The insert happens before the queue is touched, so an exception further down
                // leaves this history row in place with NotSynced still true.
                DbRepository.Insert(cellHistory);

                // The timestamp format contains no comma, so appending it to the comma-separated
                // Date list keeps that list's positions aligned with the other lists.
                string today = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                var toUpload = DbToUpload.GetToUploadRaitings("driveratings",
                                                              "savenewrating");

                if (toUpload != null)
                {
                    // Each list gets ",value" appended. For example, DriveRatingId "40,41" becomes
                    // "40,41,42" and StudentClassIds "5,5" becomes "5,5,7", so all six lists grow
                    // by exactly one entry together.
                    DbRepository.Update(new ToUpload
                    {
                        Id = toUpload.Id,
                        Controller = "driveratings",
                        Function = "savenewrating",
                        DriveRatingCategoryId = toUpload.DriveRatingCategoryId + "," + categoryId.ToString(),
                        DriveRatingTypeId = toUpload.DriveRatingTypeId + "," + typeId.ToString(),
                        DriveRatingValueId = toUpload.DriveRatingValueId + "," + raitingVal.ToString(),
                        Date = toUpload.Date + "," + today,
                        DriveRatingId = toUpload.DriveRatingId + "," + cellHistory.DriveRatingId.ToString(),
                        DateTime = DateTime.Now,
                        Text = "E-Prüfp.",
                        StudentClassIds = toUpload.StudentClassIds + "," + cellHistory.StudentClassId.ToString()
                    });

                }
                else
                {
                    // With no pending row, the first rating starts every list with a single value
                    // and no leading comma.
                    DbRepository.Insert(new ToUpload
                    {
                        Controller = "driveratings",
                        Function = "savenewrating",
                        DriveRatingCategoryId = categoryId.ToString(),
                        DriveRatingTypeId = typeId.ToString(),
                        DriveRatingValueId = raitingVal.ToString(),
                        Date = today,
                        DriveRatingId = cellHistory.DriveRatingId.ToString(),
                        DateTime = DateTime.Now,
                        Text = "E-Prüfp.",
                        StudentClassIds = studentClassId.ToString()
                    });

                }

            }
            catch (Exception ex)
            {
                // Failures are only reported, together with the user name and location; the caller
                // gets no sign that the rating was not saved.
                Crashes.TrackError(
                    ex,
                    new Dictionary<string, string>
                    {
                        { "Username", AppSettings.UserName },
                        { "Location:", "RaitingHelper.SetRaiting" },
                    }
                );
            }
        }

        /// <summary>
        /// Which path runs depends on NotSynced. A synced rating needs a delete sent to the server.
        /// An unsynced rating exists only in the pending save upload, so it is simply removed from
        /// there.
        /// </summary>
        public static void RemoveItem(RaitingCellHistory raiting)
        {
            try
            {


                // The rating has reached the server, so its id and student class id are appended
                // to the single pending "deleterating" row, or a new row is created if none
                // exists.
                if (!raiting.NotSynced)
                {
                    var toUpload = DbToUpload.GetToUploadRaitings("driveratings",
    "deleterating");
                    if (toUpload != null)
                    {
                        DbRepository.Update(new ToUpload
                        {
                            Id = toUpload.Id,
                            Controller = "driveratings",
                            Function = "deleterating",
                            DriveRatingId = toUpload.DriveRatingId + "," + raiting.DriveRatingId.ToString(),
                            DateTime = DateTime.Now,
                            Text = "E-Prüfp.",
                            StudentClassIds = toUpload.StudentClassIds + "," + raiting.StudentClassId.ToString(),

                        });
                    }
                    else
                    {
                        DbRepository.Insert(new ToUpload
                        {
                            Controller = "driveratings",
                            Function = "deleterating",
                            DriveRatingId = raiting.DriveRatingId.ToString(),
                            DateTime = DateTime.Now,
                            Text = "E-Prüfp.",
                            StudentClassIds = raiting.StudentClassId.ToString(),
                        });
                    }
                    // The local row is deleted only after the delete request is queued.
                    DbRepository.Delete(raiting);
                }



                else
                {
                    // The rating was never sent, so the aim is to drop it from the pending save
                    // lists rather than queue a delete. If no pending save row exists, this branch
                    // does nothing and the local row is kept.
                    var toUpload = DbToUpload.GetToUploadRaitings("driveratings",
    "savenewrating");
                    if (toUpload != null)
                    {
                        string[] driveratingid = toUpload.DriveRatingId.Split(',');
                        string[] driveratingCategoryId = toUpload.DriveRatingCategoryId.Split(',');
                        string[] driveratingtypeId = toUpload.DriveRatingTypeId.Split(',');
                        string[] driveratingvalueId = toUpload.DriveRatingValueId.Split(',');
                        string[] date = toUpload.Date.Split(',');
                        string[] studentClassIds = toUpload.StudentClassIds.Split(',');
                        string driveratingCategoryIdText = "";
                        string driveratingtypeIdText = "";
                        string driveratingvalueIdText = "";
                        string dateText = "";
                        string driveratingIdtxt = "";
                        string studentClassIdtxt = "";




                        // If the six lists differ in length, their positions no longer line up, so
                        // the method leaves without changing the upload or deleting the local row.
                        if ((driveratingid.Length != driveratingCategoryId.Length) ||
                            (driveratingid.Length != driveratingtypeId.Length) ||
                            (driveratingid.Length != driveratingvalueId.Length) ||
                            (driveratingid.Length != date.Length) ||
                            (driveratingid.Length != studentClassIds.Length))
                        {
                            return;
                        }


                        // Rebuilds every list from the entries whose id differs from the removed
                        // rating's id, so all positions carrying that id are dropped. Removing 41
                        // from "40,41,42" yields "40,42,".
                        for (var i = 0; i < driveratingid.Length; i++)
                        {

                            if (driveratingid[i] != raiting.DriveRatingId.ToString())
                            {

                                driveratingIdtxt = driveratingIdtxt + driveratingid[i] + ",";
                                driveratingCategoryIdText = driveratingCategoryIdText + driveratingCategoryId[i] + ",";
                                driveratingtypeIdText = driveratingtypeIdText + driveratingtypeId[i] + ",";
                                driveratingvalueIdText = driveratingvalueIdText + driveratingvalueId[i] + ",";
                                dateText = dateText + date[i] + ",";
                                studentClassIdtxt = studentClassIdtxt + studentClassIds[i] + ",";

                            }
                        }

                        // Each kept entry added a trailing comma, which is cut here: "40,42,"
                        // becomes "40,42". A result of length 1 or less is treated as empty.
                        if (driveratingIdtxt.Length > 1)
                        {
                            driveratingIdtxt = driveratingIdtxt.Substring(0, driveratingIdtxt.Length - 1);
                            driveratingCategoryIdText = driveratingCategoryIdText.Substring(0, driveratingCategoryIdText.Length - 1);
                            driveratingtypeIdText = driveratingtypeIdText.Substring(0, driveratingtypeIdText.Length - 1);
                            driveratingvalueIdText = driveratingvalueIdText.Substring(0, driveratingvalueIdText.Length - 1);
                            dateText = dateText.Substring(0, dateText.Length - 1);
                            studentClassIdtxt = studentClassIdtxt.Substring(0, studentClassIdtxt.Length - 1);

                            DbRepository.Update(new ToUpload
                            {
                                Id = toUpload.Id,
                                Controller = "driveratings",
                                Function = "savenewrating",
                                DriveRatingCategoryId = driveratingCategoryIdText,
                                DriveRatingTypeId = driveratingtypeIdText,
                                DriveRatingValueId = driveratingvalueIdText,
                                Date = dateText,
                                DriveRatingId = driveratingIdtxt,
                                DateTime = DateTime.Now,
                                Text = "E-Prüfp.",
                                StudentClassIds = studentClassIdtxt
                            });
                        }
                        else
                        {
                            // No ratings are left to upload, so the whole pending row is removed
                            // instead of being saved with empty lists.
                            DbRepository.Delete(toUpload);
                        }



                        // The local history row is deleted only when a pending save row was found
                        // and the lists lined up.
                        DbRepository.Delete(raiting);

                    }


                }


            }
            catch (Exception ex)
            {
                Crashes.TrackError(
                        ex,
                        new Dictionary<string, string>
                        {
                                { "Username", AppSettings.UserName },
                                { "Location:", "RaitingHelper.RemoveItem" },
                        }
                    );
            }

        }



    }
}
