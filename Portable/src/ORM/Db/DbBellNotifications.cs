/*
 * Wraps the shared DbRepository instance with static insert, update, delete and query operations
 * on the BellNotification table. Every method catches any exception and reports it to App Center
 * Crashes with the current AppSettings.UserName attached. It then returns a fallback instead of
 * rethrowing: null for single lookups, an empty list for list queries and 0 for the count. A
 * caller therefore cannot tell a failed query from an empty result. No state is held here, and
 * each call fetches the repository through GetInstance.
 */
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using Portable.ORM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portable.ORM.Db
{
    public static class DbBellNotifications
    {
        public static void Insert(BellNotification item)
        {
            try
            {
                DbRepository.GetInstance().Insert(item);
            }
            catch (Exception exception)
            {
                // The failure is logged and swallowed, so the caller returns normally even when
                // nothing was written; the same holds for Update and both Delete overloads.
                Crashes.TrackError(exception, new Dictionary<string, string>
            {
                {
                    "UserName",
                    AppSettings.UserName.ToString ()
                }
            });
            }
        }

        public static void Update(BellNotification item)
        {
            try
            {
                DbRepository.GetInstance().Update(item);
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception, new Dictionary<string, string>
            {
                {
                    "UserName",
                    AppSettings.UserName.ToString ()
                }
            });
            }
        }

        public static void Delete(BellNotification item)
        {
            try
            {
                DbRepository.GetInstance().Delete(item);
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception, new Dictionary<string, string>
            {
                {
                    "UserName",
                    AppSettings.UserName.ToString ()
                }
            });
            }
        }

        /// <summary>
        /// Deletes by NotificationId through a predicate, so no loaded object is needed; an id that
        /// matches no row removes nothing.
        /// </summary>
        public static void Delete(int id)
        {
            try
            {
                DbRepository.GetInstance().Table<BellNotification>().Delete(x => x.NotificationId == id);
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception, new Dictionary<string, string>
                {
                    {
                        "UserName",
                        AppSettings.UserName.ToString()
                    }
                });
            }
        }

        public static BellNotification GetById(int id)
        {
            try
            {
                // FirstOrDefault yields null when no row has this id, the same value the catch
                // branch returns on an error.
                return DbRepository.GetInstance().Table<BellNotification>().Where(i => i.NotificationId == id).FirstOrDefault();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception, new Dictionary<string, string>
            {
                {
                    "UserName",
                    AppSettings.UserName.ToString ()
                }
            });
                return null;
            }
        }

        public static BellNotification GetByOrginalNotificationId(string id)
        {
            try
            {
                // Matches OrginalNotificationID by string equality; if several rows share the
                // value, the first one the query yields is returned.
                return DbRepository.GetInstance().Table<BellNotification>().Where(i => i.OrginalNotificationID == id).FirstOrDefault();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception, new Dictionary<string, string>
            {
                {
                    "UserName",
                    AppSettings.UserName.ToString ()
                }
            });
                return null;
            }
        }

        public static BellNotification GetByType(BellNotificationType type)
        {
            try
            {
                // Returns at most one notification of the given type, and with no ordering applied
                // this code does not fix which one.
                return DbRepository.GetInstance().Table<BellNotification>().Where(i => i.Type == type).FirstOrDefault();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception, new Dictionary<string, string>
            {
                {
                    "UserName",
                    AppSettings.UserName.ToString ()
                }
            });
                return null;
            }
        }

        public static List<BellNotification> GetAll()
        {
            try
            {
                // Rows come back in no set order; GetAllNotifications returns the same rows
                // sorted.
                return DbRepository.GetInstance().Table<BellNotification>().ToList();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception, new Dictionary<string, string>
            {
                {
                    "UserName",
                    AppSettings.UserName.ToString ()
                }
            });
                return new List<BellNotification>();
            }
        }

        public static List<BellNotification> GetUnReadedNotifications()
        {
            try
            {
                // Keeps only rows whose IsRead flag is false.
                return DbRepository.GetInstance().Table<BellNotification>().Where(i => i.IsRead == false).ToList();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception, new Dictionary<string, string>
            {
                {
                    "UserName",
                    AppSettings.UserName.ToString ()
                }
            });
                return new List<BellNotification>();
            }
        }

        public static List<BellNotification> GetAllNotifications()
        {
            try
            {
                // Sorts newest first by NotificationTime, for example a 10:00 row before a 09:00
                // row.
                return DbRepository.GetInstance().Table<BellNotification>().OrderByDescending(r => r.NotificationTime).ToList();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception, new Dictionary<string, string>
            {
                {
                    "UserName",
                    AppSettings.UserName.ToString ()
                }
            });
                return new List<BellNotification>();
            }
        }

        public static int GetUnReadedNotificationsCount()
        {
            try
            {
                // Uses the same filter as GetUnReadedNotifications, so the count matches that
                // list's length; on failure 0 comes back, which reads as nothing unread.
                return DbRepository.GetInstance().Table<BellNotification>().Where(i => i.IsRead == false).Count();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception, new Dictionary<string, string>
            {
                {
                    "UserName",
                    AppSettings.UserName.ToString ()
                }
            });
                return 0;
            }
        }
    }
}
