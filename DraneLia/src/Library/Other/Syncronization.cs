/*
 * Runs a full app synchronisation for the signed-in teacher from an Android activity and then
 * hands the outcome back to whichever activity started it. StartSyncronization checks
 * connectivity, shows a progress dialog, and on a background thread checks the stored credentials
 * against the login endpoint, asking for a new password until the server accepts it or the user
 * cancels. It then runs the whole-app sync under a two-minute watchdog and downloads the profile
 * image. After that it either logs out an archived teacher, or goes on to optional calendar and
 * contact sync, a result alert and ReturnContextFunction. One static CancellationTokenSource is
 * shared by all instances: InstalizeToken must run before GetToken yields a cancellable token, and
 * CheckTaskIsCanceled reports true both after CancelTasks and while no source exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using DraneLia.Activities;
using DraneLia.Fragments.TabFragments;
using DraneLia.Services;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using Plugin.Permissions.Abstractions;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.Library.Sync;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Portable.WeClient;

namespace DraneLia.Library.Other
{
    /// <summary>
    /// Keeps the caller's context for one sync run; both instance fields are overwritten by every
    /// StartSyncronization call, so an instance only remembers its latest caller.
    /// </summary>
    public class Syncronization
    {
        /// <summary>
        /// Helfer zum Speichern der aufrufenden Klasse
        /// </summary>
        private string _contextString;

        /// <summary>
        /// Referenz zum aufrufenden Activity
        /// </summary>
        private Context _context;

        /// <summary>
        /// Static, so shared across all instances and threads; it stays null until InstalizeToken
        /// runs.
        /// </summary>
        private static CancellationTokenSource tokenSource;
        /// <summary>
        /// Snapshot of tokenSource.Token taken in InstalizeToken; until then it is
        /// default(CancellationToken), which can never be cancelled.
        /// </summary>
        private static CancellationToken token;


        /// <summary>
        /// Cancel Tasks.
        /// </summary>
        public static void CancelTasks()
        {
            // The null-conditional makes a call before any InstalizeToken a no-op; the source is
            // not replaced here, so it stays cancelled until the next InstalizeToken.
            tokenSource?.Cancel();
        }

        public static void InstalizeToken()
        {
            // Replaces the source with a new one; tokens handed out earlier stay tied to the old
            // source and are not reached by later CancelTasks calls.
            tokenSource = new CancellationTokenSource();
            token = tokenSource.Token;
        }

        public static CancellationToken GetToken()
        {
            return token;
        }


        /// <summary>
        /// A missing source counts as cancelled, so callers treat "never initialised" the same as
        /// "cancelled".
        /// </summary>
        public static bool CheckTaskIsCanceled()
        {
            return tokenSource == null || tokenSource.IsCancellationRequested;
        }

        
        #region Start sync

        /// <summary>
        /// Start synchronisation
        /// </summary>
        public void StartSyncronization(Context context, string contextString, bool syncCalendarAndContacts = true)
        {
            // Both fields are read later from the background thread (calendar and contact sync,
            // ReturnContextFunction), so they must be set before that thread starts.
            _contextString = contextString;
            _context = context;

            //Pendende Syncs und Brechen
            if (tokenSource != null) CancelTasks();

            // Check internet connection available firtst
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                //Meauring events
                string eventName = "Synchronisation";
                var dic = new Dictionary<string, string>
                {
                    {
                        "UserName", AppSettings.UserName.ToString()
                    }
                };

                // Sent before login is checked, so it counts attempts, while the success event at
                // the end counts runs that got past login.
                Analytics.TrackEvent(eventName, dic);
                // This try only covers setup on the calling thread; exceptions thrown inside the
                // new thread's async delegate are not caught by it.
                try
                {
                    // Both static flags are raised up front, before any result is known, so they
                    // are set even when login later fails.
                    HomeFragment.reloadevents = true;
                    HomeFragment.reloadprufungs = true;

                    // Created hidden and shown explicitly; the same instance is hidden and
                    // re-shown around the password prompt and retitled by progress messages from
                    // the sync.
                    IProgressDialog dialog = UserDialogs.Instance.Progress(new ProgressDialogConfig()
                    {
                        Title = "App-Daten werden synchronisiert",
                        AutoShow = false
                    });
                    dialog.Show();

                    // An async lambda given to Thread becomes async void: the thread itself ends
                    // at the first incomplete await, and the rest continues as a task, off the
                    // calling thread.
                    new Thread(async () =>
                    {
                        //if no username then check current login before syncronisiation.
                        if (AppSettings.UserName == "")
                        {
                            // An empty user name falls back to the locally stored current teacher;
                            // if there is none, the app is reset and sent to the login screen.
                            Teacher teacher = DbTeacher.GetCurrenTeacher();
                            if (teacher == null)
                            {
                                // Logout order: desync contacts and calendar, remove shortcuts,
                                // upload pending data, clear local app data, clear the password,
                                // then open LoginActivity and finish the calling activity.
                                new Thread(async () =>
                                {
                                    await StaticGlobalHelper.PefromContactAndCallendarDesyncAsync(context);
                                    AndroidShortcuts shortcuts = new AndroidShortcuts();
                                    shortcuts.RemoveShortcuts((Activity)context);
                                    await SyncToUpload.To_uploadAsync(false);
                                    SyncAdapter.DeSyncWholeApp();
                                    dialog.Hide();
                                    AppSettings.UserPassword = string.Empty;
                                    _context.StartActivity(typeof(LoginActivity));
                                    ((Activity)context).Finish();
                                }).Start();
                                // Ends this sync run at once while the inner thread carries out
                                // the logout.
                                return;
                            }
                            else
                            {
                                // Storing the email as the user name means later runs skip this
                                // lookup.
                                AppSettings.UserName = teacher.TeacherEmail;
                            }
                        }


                        //Teacher aktuallisieren wenn noetig
                        bool goodLoginData = false;
                        string mess = null;
                        try
                        {
                            // The loop has no upper bound; it ends only on accepted credentials, a
                            // null response, a cancelled prompt or an exception.
                            for (int count = 0; !goodLoginData; count++)
                            {
                                // A new client per pass, so each attempt posts the current
                                // AppSettings.UserPassword, including one just typed into the
                                // prompt.
                                PostserviceHttpClient wc = new PostserviceHttpClient("teacher", "login");
                                wc.Add_post_data("username", AppSettings.UserName);
                                wc.Add_post_data("password", AppSettings.UserPassword);

                                var resultbytes = await wc.Start_post_by_result(false);

                                // A null result means no usable response; the user sees a
                                // maintenance or connectivity alert and the run is abandoned.
                                if (resultbytes == null)
                                {
                                    dialog?.Hide();
                                    if (wc.IsServerInMaintenseMode)
                                    {
                                        UserDialogs.Instance.Alert("Wir führen derzeit einige notwendige Wartungsarbeiten durch. Bitte versuchen Sie es später noch einmal.", "Wartungsmodus", "OK");
                                    }
                                    else
                                    {
                                        UserDialogs.Instance.Alert("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", "Kein Internetzugriff!");
                                    }
                                    return;
                                }

                                // mess is filled from the server reply and becomes the prompt
                                // text; when it is null the prompt falls back to the
                                // password-changed message.
                                if (!PortableGlobalHelper.CheckIsLoginSuccessful(resultbytes, false, out mess))
                                {
                                    //change password for this user, and try again!
                                    dialog.Hide();
                                    // The progress dialog is hidden first so the prompt is not
                                    // covered, and shown again once the prompt returns.
                                    var passwordconfig = await UserDialogs.Instance.PromptAsync(new PromptConfig
                                    {
                                        CancelText = "Abbrechen",
                                        OkText = "Anmelden",
                                        Message = mess ?? "Ihr Passwort wurde geändert.",
                                        Placeholder = "Geben Sie Ihr neues Passwort hier ein.",
                                        InputType = InputType.Password
                                    });

                                    dialog.Show();
                                    if (passwordconfig.Ok)
                                    {
                                        // The new password is saved before the next attempt, so it
                                        // stays stored even if that attempt is rejected again.
                                        AppSettings.UserPassword = passwordconfig.Value;
                                    }
                                    else
                                    {
                                        dialog.Hide();
                                        UserDialogs.Instance.Alert("Diese Synchronisierung war nicht erfolgreich.");
                                        return;
                                    }
                                }//ok logininio datos
                                else { goodLoginData = true; }
                            }
                        }
                        catch (Exception ex)
                        {
                            //Analitics
                            var properties = new Dictionary<string, string> {
                                {
                                    "UserName", AppSettings.UserName.ToString()
                                },
                                {
                                    "location", "Syncronizatiopn.GetLoginDataAndroid"
                                }
                            };
                            // Any exception during login is logged with the user name and a
                            // location tag, then the run stops with a failure alert.
                            Crashes.TrackError(ex, properties);
                            dialog?.Hide();
                            UserDialogs.Instance.Alert("Diese Synchronisierung war nicht erfolgreich.");
                            return;
                        }

                        if (!goodLoginData)
                        {
                            dialog?.Hide();
                            UserDialogs.Instance.Alert("Diese Synchronisierung war nicht erfolgreich.");
                            return;
                        }

                        // Watchdog: after 120000 ms, that is two minutes, it calls
                        // SyncAdapter.CancelTasks unless timeoutTokenSource was cancelled
                        // meanwhile; Task.Delay is not given the token, so the delay always runs
                        // its full length and only the flag check decides.
                        var timeoutTokenSource = new CancellationTokenSource();
                        Task.Run(async () =>
                        {
                            await Task.Delay(120000);
                            if (!timeoutTokenSource.Token.IsCancellationRequested)
                            {
                                SyncAdapter.CancelTasks();
                            }
                        }, timeoutTokenSource.Token);

                        // Non-null progress messages become the dialog title; infotext comes back
                        // null on success and holds an error text otherwise, which decides the
                        // alert shown below.
                        string infotext = await SyncAdapter.SyncWholeAppAsync(m =>
                        {
                            if (m != null)
                            {
                                dialog.Title = m;
                            }
                        }, returnmessage: true);

                        await DownloadUserProfileImage.Download();
                        dialog.Hide();
                        // The watchdog is disarmed only after both the sync and the image
                        // download, so if the two together take over two minutes the cancel still
                        // fires.
                        timeoutTokenSource.Cancel();
                        //check teacher is archived here. if yes logout
                        if (DbTeacher.GetCurrenTeacher()?.IsTeacherArchived == 1)
                        {
                            // Archived-teacher logout: unlike the missing-user path it uploads
                            // nothing, and it waits for the user to dismiss the alert before
                            // opening LoginActivity.
                            new Thread(async () =>
                            {
                                await StaticGlobalHelper.PefromContactAndCallendarDesyncAsync(context);
                                AndroidShortcuts shortcuts = new AndroidShortcuts();
                                shortcuts.RemoveShortcuts((Activity)context);
                                SyncAdapter.DeSyncWholeApp();
                                dialog?.Hide();
                                AppSettings.UserPassword = string.Empty;
                                await UserDialogs.Instance.AlertAsync("Sie können diese App nicht verwenden, da Ihr Benutzer archiviert wurde. Für weitere Informationen wenden Sie sich bitte an Ihren Geschäftsleiter.!", "Oops!", "OK");
                                context.StartActivity(typeof(LoginActivity));
                                ((Activity)context).Finish();
                            }).Start();
                        }
                        else
                        {
                            // Calendar and contacts are synced only when requested and when the
                            // whole-app sync was not cancelled, for example by the watchdog.
                            if (syncCalendarAndContacts && !SyncAdapter.CheckTaskIsCanceled(false))
                            {
                                //Es fehlt die Permission für dieses Gerät
                                try
                                {
                                    // Issues a fresh token for this step, replacing the source
                                    // cancelled at the start of the run.
                                    Syncronization.InstalizeToken();

                                    var permission = new RequestContactAndCalendarPermissions();
                                    // Permissions are requested only for the data kinds the user
                                    // enabled in settings.
                                    if (AppSettings.ToSyncContacts)
                                    {
                                        await permission.RequestContactPermissionAsync();
                                    }

                                    if (AppSettings.ToSyncCalendar)
                                    {
                                        await permission.RequestCalendarPermissionAsync();
                                    }

                                    ((Activity)_context).RunOnUiThread(() => dialog.Hide());
                                    // Calendar sync is awaited before the contact service is
                                    // started; the contact sync itself is not awaited.
                                    await StartCalendarSyncAsync(_context);
                                    StartContactSync(_context);
                                }
                                catch (Exception ex)
                                {
                                    //Analitics
                                    var properties = new Dictionary<string, string> {
                                        {
                                            "UserName", AppSettings.UserName.ToString()
                                        },
                                        {
                                            "Location", "Syncronization.StartSyncronization.syncCalendarAndContacts"
                                        }
                                    };
                                    // Failures here are only logged; the run still goes on to the
                                    // result alert and the caller callback.
                                    Crashes.TrackError(ex, properties);
                                }
                            }

                            ((Activity)_context).RunOnUiThread(() => dialog.Hide());
                            // Example: infotext null gives title "Info!" with "Synchronisation
                            // erfolgreich."; any text gives title "Fehler!" with that text as the
                            // message.
                            string title = infotext != null ? "Fehler!" : "Info!";
                            string message = infotext ?? "Synchronisation erfolgreich.";

                            // Awaited, so the caller is only called back after the user dismisses
                            // the alert.
                            await UserDialogs.Instance.AlertAsync(message, title, "OK");

                            Notify(_context, title, message, 2);

                            StaticGlobalHelper.InfoIfAllStudentsNoPriceList();

                            // The caller gets infotext so it can tell success (null) from an error
                            // message.
                            ReturnContextFunction(infotext);
                        }

                        //Metric Records
                        string successEventName = "Synchronisation Successful";
                        var successDic = new Dictionary<string, string>
                        {
                            {
                                "UserName", AppSettings.UserName.ToString()
                            }
                        };
                        // Sent whenever the run gets this far, including archived-teacher logouts
                        // and runs whose infotext reports an error; only the early returns skip
                        // it.
                        Analytics.TrackEvent(successEventName, successDic);
                    }).Start();
                }
                catch (Exception ex)
                {
                    //Analitics
                    var properties = new Dictionary<string, string> {
                        {
                            "UserName", AppSettings.UserName.ToString()
                        },
                        {
                            "Location", "Syncronization.StartSyncronization"
                        }
                    };
                    Crashes.TrackError(ex, properties);
                }
            }
            else // no connection
            {
                // Without a connection no thread, dialog or analytics event is started.
                UserDialogs.Instance.Alert("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", "Kein Internetzugriff!");
            }
        }

        #endregion

        /// <summary>
        /// Kontakte synchronisieren
        /// </summary>
        public void StartContactSync(Context context)
        {
            try
            {
                //Metric Records
                string eventName = "SyncContacts";
                var dic = new Dictionary<string, string>
                {
                    {
                        "UserName", AppSettings.UserName.ToString()
                    }
                };
                Analytics.TrackEvent(eventName, dic);


                // Contacts are synced by starting ContactService; this method returns as soon as
                // the service start is requested.
                var intent = new Intent(((Activity)context), typeof(ContactService));
                ((Activity)context).StartService(intent);
            }
            catch (Exception ex)
            {
                //Analitics
                var properties = new Dictionary<string, string> {
                    {
                        "Location:", "Syncronization.StartContactSync"
                    }
                };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Kalender synchronisieren
        /// </summary>
        public async Task StartCalendarSyncAsync(Context context)
        {
            try
            {
                //Metric Records
                string eventName = "SyncCalendar";
                var dic = new Dictionary<string, string>
                {
                    {
                        "UserName", AppSettings.UserName.ToString()
                    }
                };
                Analytics.TrackEvent(eventName, dic);


                // A separate determinate dialog, distinct from the main sync dialog, so it can
                // show a percentage.
                IProgressDialog pbar = UserDialogs.Instance.Progress(new ProgressDialogConfig()
                {
                    Title = "Bitte warten ...",
                    AutoShow = false,
                    IsDeterministic = true
                });
                // Every later change to this dialog goes through RunOnUiThread because, when
                // called from StartSyncronization, this method runs off the UI thread.
                pbar.PercentComplete = 0;

                ((Activity)context).RunOnUiThread(() =>
                {
                    pbar.Show();
                });

                // With calendar sync switched off, the dialog is shown and then straight away set
                // to 100 and hidden.
                if (AppSettings.ToSyncCalendar)
                {

                    ((Activity)context).RunOnUiThread(() =>
                    {
                        pbar.Title = "Kalender-Synchronisierung";
                    });

                    SyncCalendar sync = new SyncCalendar();
                    // Each percentage p reported by SyncCalendar is copied directly into
                    // PercentComplete on the UI thread.
                    await sync.SyncAsync((int p) =>
                    {
                        ((Activity)context).RunOnUiThread(() =>
                        {
                            pbar.PercentComplete = p;
                        });
                    });
                }

                ((Activity)context).RunOnUiThread(() =>
                {
                    pbar.PercentComplete = 100;
                    pbar.Hide();
                });
            }
            catch (Exception ex)
            {
                //Analitics
                var properties = new Dictionary<string, string> {
                    {
                        "Location:", "Syncronization.StartCalendarSyncAsync"
                    }
                };
                // The exception is logged and swallowed, so the caller moves on to contact sync.
                Crashes.TrackError(ex, properties);
            }
        }

        private void Notify(Context context, string title, string message, int notifiId, int progress = -1)
        {
        }

        /// <summary>
        /// Function is Called from Context Object Here
        /// </summary>
        private void ReturnContextFunction(string result)
        {
            // Dispatches on the context string given to StartSyncronization; unknown strings do
            // nothing, and a context of the wrong type returns silently.
            try
            {
                //UpdateActivity -> _context.RedirectPage();
                if (_contextString == "UpdateActivity")
                {
                    // The pattern both checks the type and binds act for use below.
                    if (!(_context is UpdateActivity act)) return;
                    //Parent Aktuallisieren
                    act.RunOnUiThread(act.RedirectPage);

                    // Each matched branch stores the running app version, read from the activity,
                    // in settings.
                    AppSettings.AppVersion = StaticGlobalHelper.GetAppVersion(act);
                    return;
                }

                //FailedUploadsActivity -> _context.reloadList();
                if (_contextString == "FailedUploadsActivity")
                {
                    // The string "FailedUploadsActivity" maps to the SyncUploadsActivity type,
                    // like the next branch but without the return-back step.
                    if (!(_context is SyncUploadsActivity act)) return;

                    //Parent Aktuallisieren
                    act.RunOnUiThread(act.reloadList);

                    AppSettings.AppVersion = StaticGlobalHelper.GetAppVersion(act);
                    return;
                }
                if (_contextString == "SyncUploadsActivity")
                {
                    if (!(_context is SyncUploadsActivity act)) return;

                    //Parent Aktuallisieren
                    act.RunOnUiThread(act.reloadList);
                    // Only a successful sync (null result) navigates back; on an error the
                    // activity stays on the reloaded list.
                    if (result == null)//success result go back to old view
                        {
                        act.RunOnUiThread(act.SyncSuccsessfulReturnBack);
                    }

                    AppSettings.AppVersion = StaticGlobalHelper.GetAppVersion(act);
                    return;
                }

                if (_contextString == "MainActivity.CheckNewVersion")
                {
                    if (!(_context is MainTabPage act)) return;

                    // Switches to the Home tab before passing the result to GotoUpdateApp on the
                    // UI thread.
                    act.loadFragment(MainTabPage.Tab.Home);

                    //Parent Aktuallisieren
                    act.RunOnUiThread(() => act.GotoUpdateApp(result));

                    AppSettings.AppVersion = StaticGlobalHelper.GetAppVersion(act);
                    return;
                }
            }
            catch (Exception ex)
            {
                //Analitics
                var properties = new Dictionary<string, string> {
                    {
                        "Location:", "TerminEventClick.ReturnContextFunction"
                    }
                };
                // Logged under the location tag exactly as written; errors here never reach the
                // sync flow.
                Crashes.TrackError(ex, properties);
            }
        }
    }
}
