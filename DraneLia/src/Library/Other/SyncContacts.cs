/*
 * Mirrors the app's students into the phone's address book. Each student becomes a contact marked
 * with the prefix "FSC", with the student id stored as the name suffix and the mobile number
 * stored as a phone entry. SyncAsync reads the marked phone contacts and builds the matching
 * contact list from the database. CompareListsAsync then adds the app contacts that have no exact
 * phone match and deletes the phone contacts that have no exact app match. Deletion finds contacts
 * by display name, built as "Prefix FirstName LastName, Suffix". Each step checks the contacts
 * permission, and most stop on sync cancellation. Exceptions are reported to App Center rather
 * than thrown.
 */
using System;
using Android.Content;
using Android.Provider;
using Xamarin.Contacts;
using Android.Database;
using ContactsPhone = Xamarin.Contacts.Phone;
using PhoneType = Xamarin.Contacts.PhoneType;
using Plugin.CurrentActivity;
using Portable.ORM.Model;
using Portable.ORM.Db;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Collections.Generic;
using Portable.Library.Other;
using Microsoft.AppCenter.Crashes;
using System.Linq;
using System.Threading.Tasks;
using Portable.Helpers;

namespace DraneLia.Library.Other
{
    public class SyncContacts
    {
        /// <summary>
        /// Filled by GetStudentsInfo. Nothing here clears it, so repeated calls on one instance
        /// keep adding to it.
        /// </summary>
        List<Contact> _studentsContactInfo = new List<Contact>();
        List<Student> _students = new List<Student>();
        /// <summary>
        /// Set when reading either list throws. SyncAsync then skips the comparison, so a failed
        /// read does not lead to adding or deleting contacts.
        /// </summary>
        bool _readFailed;

        public async System.Threading.Tasks.Task SyncAsync(Action<int> Callback)
        {
            try
            {
                var permission = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);
                if (permission == PermissionStatus.Granted)
                {
                    // Reset before each pair of reads, so a failure in an earlier run does not
                    // block this one.
                    _readFailed = false;
                    var phoneInfoList = await GetPhoneContactsAsync();
                    var studentsInfo = GetStudentsInfo();
                    if (!_readFailed)
                        await CompareListsAsync(phoneInfoList, studentsInfo, Callback);
                }
                else
                    AppSettings.ToSyncContacts = false;
            }
            catch (Exception ex)
            {
                var attributes = new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "SyncContacts.SyncAsync" } };
                Crashes.TrackError(ex, attributes);
            }
        }

        /// <summary>
        /// Deletes every "FSC" phone contact when contacts permission is granted. Unlike SyncAsync,
        /// it leaves the settings unchanged when permission is denied.
        /// </summary>
        public async System.Threading.Tasks.Task RemoveContacts(Action<int> Callback)
        {
            try
            {
                var permission = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);
                if (permission == PermissionStatus.Granted)
                {
                    await RemoveAllContactsAsync(Callback);
                }
            }
            catch (Exception ex)
            {
                var attributes = new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "SyncContacts.RemoveContacts" } };
                Crashes.TrackError(ex, attributes);
            }
        }

        /// <summary>
        /// Creates one contact in a single ContentResolver batch. The batch inserts a raw contact,
        /// then a structured name row whose prefix column (data4) is "FSC", whose given and family
        /// names are trimmed and whose suffix column (data6) holds the student id, and then a phone
        /// row.
        /// </summary>
        async System.Threading.Tasks.Task AddContactAsync(string name, string surname, string id, string number)
        {
            try
            {
                var permission = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);
                if (permission == PermissionStatus.Granted)
                {
                    var ctxOps = new List<ContentProviderOperation>();
                    // This is 0, the index of the raw-contact insert. Both data rows
                    // back-reference it, so they attach to the contact created in the same batch.
                    int rawContactInsertIndex = ctxOps.Count;
                    // Null account type and name make the contact a local one, not tied to a sync
                    // account.
                    ctxOps.Add(ContentProviderOperation.NewInsert(ContactsContract.RawContacts.ContentUri)
                        .WithValue("account_type", null)
                        .WithValue("account_name", null)
                        .Build());

                    ctxOps.Add(ContentProviderOperation.NewInsert(ContactsContract.Data.ContentUri)
                                .WithValueBackReference("raw_contact_id", rawContactInsertIndex)
                                .WithValue("mimetype", "vnd.android.cursor.item/name")
                                .WithValue("data4", "FSC")
                                .WithValue("data2", name.Trim())
                                .WithValue("data3", surname.Trim())
                                .WithValue("data6", id)
                                .Build()
                    );

                    ctxOps.Add(ContentProviderOperation.NewInsert(ContactsContract.Data.ContentUri)
                                .WithValueBackReference("raw_contact_id", rawContactInsertIndex)
                                .WithValue("mimetype", "vnd.android.cursor.item/phone_v2")
                                .WithValue("data1", number)
                                .WithValue("data2", "mobile")
                                .Build()
                    );
                    // ApplyBatch runs all three operations against the contacts authority. A
                    // failure is caught below and reported.
                    Android.App.Application.Context.ContentResolver.ApplyBatch("com.android.contacts", ctxOps);
                }
            }
            catch (Exception ex)
            {
                var attributes = new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "SyncContacts.AddContact" } };
                Crashes.TrackError(ex, attributes);
            }
        }

        /// <summary>
        /// Scans all contacts and deletes the first one whose display name equals the given text
        /// exactly, using its lookup key. The scan stops after one deletion, so other contacts with
        /// the same name are kept.
        /// </summary>
        async System.Threading.Tasks.Task RemoveContactAsync(string toDelete)
        {
            try
            {
                var permission = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);
                if (permission == PermissionStatus.Granted)
                {
                    Android.Content.Context context = Android.App.Application.Context;
                    string[] projection = { Android.Provider.ContactsContract.Contacts.InterfaceConsts.LookupKey, Android.Provider.ContactsContract.Contacts.InterfaceConsts.DisplayName };
                    ICursor cursorSearch = context.ContentResolver.Query(Android.Provider.ContactsContract.Contacts.ContentUri, projection, null, null, null);
                    while (cursorSearch != null && cursorSearch.MoveToNext())
                    {
                        string lookupKey = cursorSearch.GetString(0);
                        string dName = cursorSearch.GetString(1);
                        // Callers pass "FSC First Last, Id", so only a contact whose display name
                        // has exactly that text matches.
                        if (dName == toDelete)
                        {
                            Android.Net.Uri uri = Android.Net.Uri.WithAppendedPath(Android.Provider.ContactsContract.Contacts.ContentLookupUri, lookupKey);
                            context.ContentResolver.Delete(uri, null, null);
                            cursorSearch.Close();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var attributes = new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "SyncContacts.RemoveContact" } };
                Crashes.TrackError(ex, attributes);
            }
        }

        /// <summary>
        /// Returns only phone contacts whose prefix is "FSC", the marker written by
        /// AddContactAsync. The result is empty when the task is cancelled, when permission is
        /// missing or when the read fails. Only a failure sets _readFailed.
        /// </summary>
        public async Task<List<Contact>> GetPhoneContactsAsync()
        {
            try
            {
                List<Contact> phoneContacts = new List<Contact>();

                if (Syncronization.CheckTaskIsCanceled())
                    return new List<Contact>();

                var permission = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);
                if (permission == PermissionStatus.Granted)
                {
                    AddressBook sContacts = new AddressBook(CrossCurrentActivity.Current.Activity);

                    // The AddressBook is read through the current activity, so an activity has to
                    // be available when this runs.
                    foreach (Contact item in sContacts)
                        if (item.Prefix == "FSC")
                            phoneContacts.Add(item);
                }

                return phoneContacts;
            }
            catch (Exception ex)
            {
                var sentException = ex;
                var attributes = new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "SyncContacts.GetPhoneContacts" }, { "Line", StaticGlobalHelper.GetLineNumber(ex).ToString() } };
                Crashes.TrackError(sentException, attributes);
                _readFailed = true;
                return new List<Contact>();
            }
        }

        /// <summary>
        /// Turns every student returned by the database into an unsaved Contact shaped like the
        /// phone contacts, so CompareListsAsync can compare them field by field. The prefix is
        /// "FSC", the first and last names are copied, the mobile number is the only phone and the
        /// suffix is the student id. Cancellation returns an empty list without setting
        /// _readFailed.
        /// </summary>
        public List<Contact> GetStudentsInfo()
        {
            try
            {
                _students = DbStudent.GetStudentsFromAllModules(false);
                foreach (var item in _students)
                {
                    if (Syncronization.CheckTaskIsCanceled())
                        return new List<Contact>();

                    List<ContactsPhone> listContactsPhone = new List<ContactsPhone> {
                        new ContactsPhone
                        {
                            Number = item.StudentMobile,
                            Type = PhoneType.Mobile,
                            Label = "mobile"
                        }
                    };

                    _studentsContactInfo.Add(new Contact
                    {
                        Prefix = "FSC",
                        FirstName = item.StudentName,
                        LastName = item.StudentSurname,
                        Phones = listContactsPhone,
                        Suffix = item.StudentId.ToString()
                    });
                }

                return _studentsContactInfo;
            }
            catch (Exception ex)
            {
                var attributes = new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "SyncContacts.GetStudentsInfo" } };
                Crashes.TrackError(ex, attributes);
                _readFailed = true;
                return new List<Contact>();
            }
        }


        /// <summary>
        /// Collects the "FSC" phone contacts and starts one deletion per contact, reporting
        /// progress as i divided by the contact count. For example, with 4 contacts the values run
        /// 25, 50, 75 and 100. The method waits for every deletion that was added to the task list.
        /// </summary>
        public async Task RemoveAllContactsAsync(Action<int> Callback)
        {
            try
            {
                var permission = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);
                if (permission == PermissionStatus.Granted)
                {
                    var phoneContactsList = await GetPhoneContactsAsync();

                    var phoneForDelete = phoneContactsList;
                    float i = 1;

                    List<Task> tasks = new List<Task>();

                    Parallel.ForEach(phoneForDelete, async (cnt) =>
                    {
                        var perc = (int)((i / ((float)phoneContactsList.Count)) * 100);
                        Callback.Invoke(perc);

                        lock (tasks)
                            tasks.Add(RemoveContactAsync($"{cnt.Prefix} {cnt.FirstName} {cnt.LastName}, {cnt.Suffix}"));

                        i++;
                    });

                    await Task.WhenAll(tasks);
                }
            }
            catch (Exception ex)
            {
                var attributes = new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "SyncContacts.RemoveAllContacts" } };
                Crashes.TrackError(ex, attributes);
            }
        }

        /// <summary>
        /// forAdd and forDel are the caller's lists themselves, not copies. Matched pairs are
        /// removed from them, so on return they hold only the contacts that were actually added or
        /// deleted.
        /// </summary>
        public async Task CompareListsAsync(List<Contact> phoneContacts, List<Contact> appContacts, Action<int> Callback)
        {
            try
            {
                var forAdd = appContacts;
                var forDel = phoneContacts;


                // Both loops iterate over ToList snapshots, so removing from the lists inside the
                // loops does not break the enumeration.
                foreach (var phoneCnt in forDel?.ToList())
                {
                    if (Syncronization.CheckTaskIsCanceled())
                        return;

                    foreach (var appCnt in forAdd?.ToList())
                    {
                        if (Syncronization.CheckTaskIsCanceled())
                            return;

                        // A pair matches only when the prefix, the trimmed first and last names,
                        // the suffix (student id) and the first phone number are all equal. A
                        // student whose number changed is therefore deleted and added again.
                        if (appCnt.Prefix == phoneCnt.Prefix && appCnt.FirstName.Trim() == phoneCnt.FirstName.Trim() && appCnt.LastName.Trim() == phoneCnt.LastName.Trim() && appCnt.Suffix == phoneCnt.Suffix)
                            if (appCnt.Phones?.FirstOrDefault()?.Number == phoneCnt.Phones?.FirstOrDefault()?.Number)
                            {
                                forAdd.Remove(appCnt);
                                forDel.Remove(phoneCnt);
                            }
                    }
                }

                float i = 1;

                // Splits the 0–100 progress range between adds and deletes by their counts. With 3
                // adds and 1 delete the divider is 4, so addPerc is 75 and delPerc is 25. The
                // divider is kept at least 1, so two empty lists do not divide by zero.
                int divider = forAdd.Count + forDel.Count;
                divider = divider > 0 ? divider : 1;
                int addPerc = (int)((float)forAdd.Count / divider * 100);
                int delPerc = (int)((float)forDel.Count / divider * 100);

                List<Task> tasks = new List<Task>();

                Parallel.ForEach(forAdd, async (cnt) =>
                {
                    // For example, with 3 adds and addPerc 75, i = 1 reports (1/3)*75 = 25.
                    int perc = (int)((i / forAdd.Count) * addPerc);
                    Callback.Invoke(perc);

                    if (Syncronization.CheckTaskIsCanceled())
                        return;

                    string number = "";
                    // A contact with no phones is added with an empty number.
                    if (cnt.Phones.Any())
                        number = cnt.Phones.First().Number;


                    lock (tasks)
                        tasks.Add(AddContactAsync(cnt.FirstName, cnt.LastName, cnt.Suffix, number));

                    i++;
                });

                Parallel.ForEach(forDel, async (cnt) =>
                {
                    // The same counter i continues from the add loop into this loop.
                    var perc = (int)((i / forDel.Count) * delPerc);

                    Callback.Invoke(perc);

                    if (Syncronization.CheckTaskIsCanceled())
                        return;

                    lock (tasks)
                        tasks.Add(RemoveContactAsync($"{cnt.Prefix} {cnt.FirstName} {cnt.LastName}, {cnt.Suffix}"));

                    i++;
                });

                // Returns only after every add and delete task in the list has finished.
                await Task.WhenAll(tasks);
            }
            catch (Exception ex)
            {
                var attributes = new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "SyncContacts.CompareLists" } };
                Crashes.TrackError(ex, attributes);
            }
        }
    }
}
