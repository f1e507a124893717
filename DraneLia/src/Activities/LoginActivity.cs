/*
 * Runs the teacher login screen. OnCreate fills both fields from AppSettings, and the focus
 * handlers write them back whenever either field gains or loses focus. A tap on the login button
 * checks that both fields are filled and the device is online, then starts a background thread.
 * That thread posts the credentials to the login service, checks the reply, and runs a full sync
 * that reports progress in the dialog title. It then downloads profile images. Finally it either
 * opens MainTabPage or, when the sync leaves no students, undoes the sync and keeps the user here.
 * UserDialogs must be initialised in OnCreate before any alert or progress dialog is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Crashes;
using Permission = Android.Content.PM.Permission;
using Acr.UserDialogs;
using Plugin.Connectivity;
using Plugin.Permissions;
using Portable.ORM.Db;
using Portable.WeClient;
using Portable.ORM.Model;
using Portable.Library.Sync;
using Portable.Library.Other;
using Portable.Helpers;
using Plugin.Settings;
using Xamarin.Essentials;

namespace DraneLia.Activities
{
    /// <summary>
    /// NoHistory keeps this activity off the back stack once it is left, so Back from MainTabPage
    /// does not return to the login form.
    /// </summary>
    [Activity(Label = "fahrschulcockpit", Icon = "@drawable/icon", Theme = "@style/MyTheme", NoHistory = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LoginActivity : Activity
    {
        /// <summary>
        /// Looked up once in OnCreate; the click handler and the background login thread both read
        /// their Text.
        /// </summary>
        private Button _loginbtn;
        private EditText _username;
        private EditText _password;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Registers this activity with the CurrentActivity plugin, so plugins that need the
            // current Activity can resolve it.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);
            // Has to run before any UserDialogs.Instance call below, including the progress dialog
            // in the click handler.
            UserDialogs.Init(this);

            SetContentView(Resource.Layout.LoginActivity);
            // Keeps the screen on while this window is shown, which also covers the sync that
            // follows a successful login.
            Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);

            _username = FindViewById<EditText>(Resource.Id.login_username);
            _username.Text = AppSettings.LastUserName;
            LastEmail = AppSettings.LastUserName;

            _password = FindViewById<EditText>(Resource.Id.login_password);
            // Together with the username above, this lets a returning user log in with a single
            // tap.
            _password.Text = AppSettings.UserPassword;

            var title = FindViewById<TextView>(Resource.Id.custom_android_header);
            var subtitle = FindViewById<TextView>(Resource.Id.custom_android_header_sub);

            _loginbtn = FindViewById<Button>(Resource.Id.btn_login);

            // Fires on both gaining and losing focus. While a field has focus the header is
            // hidden, and each change stores the current text. The username handler below works
            // the same way.
            _password.FocusChange += (sender, args) =>
            {
                title.Visibility = args.HasFocus ? ViewStates.Gone : ViewStates.Visible;
                subtitle.Visibility = args.HasFocus ? ViewStates.Gone : ViewStates.Visible;
                AppSettings.UserPassword = _password.Text;
            };

            _username.FocusChange += (sender, args) =>
            {
                title.Visibility = args.HasFocus ? ViewStates.Gone : ViewStates.Visible;
                subtitle.Visibility = args.HasFocus ? ViewStates.Gone : ViewStates.Visible;
                AppSettings.LastUserName = _username.Text;
            };

            _loginbtn.Click += LoginbtnOnClick;
        }

        /// <summary>
        /// Validates input on the UI thread and hands the network login and sync to a new thread,
        /// so this handler returns at once.
        /// </summary>
        private void LoginbtnOnClick(object o, EventArgs eventArgs)
        {
            try
            {
                //forcefully lose focus
                _username.ClearFocus();
                // Clearing focus fires both FocusChange handlers, which save the typed username
                // and password to AppSettings even if the login then fails.
                _password.ClearFocus();

                // If either field is empty, the user gets an alert and no request is made.
                if (string.IsNullOrEmpty(_username.Text) || string.IsNullOrEmpty(_password.Text))
                {
                    UserDialogs.Instance.Alert("Bitte überprüfen Sie Ihren Benutzernamen und Ihr Passwort!", "Login nicht erfolgreich ausgeführt!");
                    return;
                }

                // When the device is offline, the user gets the no-internet alert and no thread is
                // started.
                if (CrossConnectivity.Current.IsConnected)
                {
                    // AutoShow is off, so the dialog appears only through the explicit Show call;
                    // its Title is later replaced by sync messages.
                    var pbar = UserDialogs.Instance.Progress(new ProgressDialogConfig
                    {
                        Title = "App-Daten werden synchronisiert",
                        AutoShow = false,
                    });

                    pbar.Show();

                    // The async lambda returns at its first await, so exceptions inside it are
                    // handled only by its own catch. The outer catch blocks see only failures
                    // raised before Start returns.
                    new System.Threading.Thread(async () =>
                    {
                        try
                        {
                        //App activation and login workflow begins here :
                        //1. Login to see if provided credentials are correct:
                        PostserviceHttpClient client = new PostserviceHttpClient("teacher", "login");

                        // The username is trimmed here and again when it is stored, so the saved
                        // name matches the one sent; the password goes as typed.
                        client.Add_post_data("username", _username.Text.Trim());
                        client.Add_post_data("password", _password.Text);

                        //Make actual login
                        var result = await client.Start_post_by_result();

                        //If result is null there certainly is an error logging in the server
                        if (result == null)
                        {
                            //Hide dialog
                            pbar?.Hide();

                            // A null result with the maintenance flag set gets the maintenance
                            // notice. Any other null result is treated as a connection problem.
                            if (client.IsServerInMaintenseMode)
                            {
                                UserDialogs.Instance.Alert("Wir führen derzeit einige notwendige Wartungsarbeiten durch. Bitte versuchen Sie es später noch einmal.", "Wartungsmodus");
                            }
                            else
                            {
                                UserDialogs.Instance.Alert("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", "Kein Internetzugriff!");
                            }
                            return;
                        }

                        //2. Check if login is successful
                        string errorMessage = null;
                        // On failure, the server's own errorMessage is shown when present,
                        // otherwise the generic credentials text.
                        if (!PortableGlobalHelper.CheckIsLoginSuccessful(result, true, out errorMessage))
                        {
                            this.RunOnUiThread(() =>
                            {
                                pbar.Hide();
                                UserDialogs.Instance.Alert(errorMessage ?? "Bitte überprüfen Sie Ihren Benutzernamen und Ihr Passwort!", "Login nicht erfolgreich ausgeführt!");
                            });
                            return;
                        }

                        //3.Login was successful - sync the app
                        //Sync app setting and worknotes
                        string syncResult = await SyncAdapter.SyncWholeAppAsync(m =>
                        {
                            // Null progress messages are ignored; each non-null one replaces the
                            // dialog title, so the user sees the current sync step.
                            if (m != null)
                            {
                                //Update progess dialog title with messahe being sent from sync
                                pbar.Title = m;
                            }
                        }, _username.Text.Trim(), isFromLogin: true);

                        //Download profile image and mathc it with local student and teachers
                        await DownloadUserProfileImage.Download();

                        //Hide dialog
                        pbar.Hide();

                        //Launch to main page depending on sync result processing
                        if (syncResult == null)
                        {
                            //Set device and app modes
                            AppSettings.AppVersion = StaticGlobalHelper.GetAppVersion(this);
                            // Only reached when SyncWholeAppAsync returned null, which this code
                            // treats as success; a non-null result is shown as the error text
                            // below.
                            var newuser = _username.Text.Trim();
                            AppSettings.UserName = newuser;
                            AppSettings.LastUserName = newuser;
                            AppSettings.UserPassword = _password.Text;

                            //Check if students is empty
                            var allStudents = DbStudent.GetStudentsFromAllModules();
                            // A null or empty student list means the teacher has no assigned
                            // customers. The alert is posted first; then all synced data, the
                            // contact and calendar entries and the shortcuts are removed, and the
                            // user stays on this screen.
                            if (allStudents == null || !allStudents.Any())
                            {
                                RunOnUiThread(() =>
                                {
                                    pbar.Hide();
                                    UserDialogs.Instance.Alert("Bitten Sie Ihren Administrator, Ihnen neue Kunden zuzuweisen.", "Ihnen sind keine Kunden zugewiesen.");
                                });
                                //Here the student assignment is empty :
                                //1. Desync all data
                                SyncAdapter.DeSyncWholeApp();
                                //2. DeSync calendar and contact app
                                await StaticGlobalHelper.PefromContactAndCallendarDesyncAsync(this);
                                //3. Remove all android shortcuts 
                                new AndroidShortcuts().RemoveShortcuts(this);
                            }
                            else
                            {
                                //1.Add Shortcuts based on AppKind
                                new AndroidShortcuts().AddShortcuts(this);

                                //Start the MainTable page
                                pbar.Hide();
                                // The "fromlogin" extra tells MainTabPage it was opened straight
                                // after a login.
                                var mainTabPage = new Intent(this, typeof(MainTabPage));
                                mainTabPage.PutExtra("fromlogin", "1");
                                StartActivity(mainTabPage);
                            }
                        }
                        else
                        {
                            RunOnUiThread(() =>
                            {
                                pbar.Hide();
                                UserDialogs.Instance.Alert(syncResult, "Oops...");
                            });
                        }
                        }
                        catch (Exception ex)
                        {
                            // Every exception from the login, sync or image download ends in the
                            // same no-internet alert. The exception is still reported with the
                            // last username and this location.
                            RunOnUiThread(() =>
                            {
                                pbar?.Hide();
                                UserDialogs.Instance.Alert("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", "Kein Internetzugriff!");
                            });
                            var properties = new Dictionary<string, string>
                                {
                                    { "UserName", AppSettings.LastUserName?.ToString() },
                                    { "Location", "LoginbtnOnClick" }
                                };
                            Crashes.TrackError(ex, properties);
                        }
                    }).Start();
                }
                else
                {
                    UserDialogs.Instance.Alert("Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.", "Kein Internetzugriff!");
                }
            }
            catch (Javax.Net.Ssl.SSLHandshakeException ex)
            {
                var properties = new Dictionary<string, string>
                    {
                        { "UserName", AppSettings.LastUserName.ToString() },
                        { "Location", "LoginbtnOnClick" }
                    };
                Crashes.TrackError(ex, properties);
            }
            catch (Exception ex)
            {
                var properties = new Dictionary<string, string>
                    {
                        { "UserName", AppSettings.LastUserName.ToString() },
                        { "Location", "LoginbtnOnClick" }
                    };
                Crashes.TrackError(ex, properties);
            }
        }

        private string LastEmail = "";

        /// <summary>
        /// Forwards permission results to Plugin.Permissions so its pending permission requests
        /// complete, then lets the base Activity handle them too.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
