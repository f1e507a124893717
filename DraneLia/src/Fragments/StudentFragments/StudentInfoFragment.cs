/*
 * Shows one student's class, contact, teacher, payment and balance details in an Android fragment,
 * and lets the user edit several of them. OnCreateView fills the inflated layout from the Student
 * given to the constructor and attaches click handlers. Each edit handler checks connectivity and
 * reloads the student from the local database. It then posts the changed field through
 * SaveToServer or EmailServer, and only after the server succeeds does it write the local row,
 * update the label and replace _oneStudent. Pull-to-refresh runs SyncronizeStudentDetails, which
 * downloads the student by id and overwrites both the labels and the local row, while _modul picks
 * the debit source and which table rows are visible.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.CurrentActivity;
using Plugin.Messaging;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Portable.WeClient;
using Portable.Helpers;
using DraneLia.Library.Other;
using System.Collections.Generic;
using Xamarin.Essentials;
using Acr.UserDialogs;
using System;
using Portable.Library.Sync;
using System.Threading.Tasks;
using Portable.Library.Other;
using AndroidX.SwipeRefreshLayout.Widget;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace DraneLia.Fragments.StudentFragments
{
    // Displays the student personal information.
    class StudentInfoFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Student shown by the fragment. Every successful save or refresh replaces it. The edit
        /// handlers read only its StudentId and reload the current row from DbStudent before
        /// changing a field, while the dial and mail handlers read its values at tap time.
        /// </summary>
        Student _oneStudent;
        /// <summary>
        /// A value of 2 takes the debit from DbLesson instead of DbLog and swaps which table rows
        /// are visible. Any other value keeps the default rows.
        /// </summary>
        int _modul = 1;
        /// <summary>
        /// Static, so it is shared by every instance of the fragment. Each request overwrites it,
        /// and onCatchError serializes the parameters of whichever client was created last.
        /// </summary>
        static PostserviceHttpClient _post;
        /// <summary>
        /// Assigned near the end of OnCreateView. SaveToServer also passes it to
        /// SwipeContainer_Refresh when the server replies "-1".
        /// </summary>
        SwipeRefreshLayout swipeRefresh;
        /// <summary>
        /// The index of each entry is the numeric StudentGlasses value that is stored and sent to
        /// the server, so the order matters: picking the second entry saves 1.
        /// </summary>
        string[] optionsGlasses = { "Nein", "Ja", "Keine Angaben" };
        /// <summary>
        /// Cast to Activity for UserDialogs.Init in OnCreateView. Any other Context throws there,
        /// and the outer catch then returns a mostly unfilled view.
        /// </summary>
        Context context;

        /// <summary>
        /// Normal entry point: stores the student, the host context and the module number. Nothing
        /// is read or bound until OnCreateView.
        /// </summary>
        public StudentInfoFragment(Student std, Context thisContext, int modul)
        {
            _oneStudent = std;
            context = thisContext;
            _modul = modul;
        }

        /// <summary>
        /// Parameterless constructor, used when Android recreates the fragment on its own. On this
        /// path _oneStudent and context stay null, so it logs an analytics event and restarts the
        /// app rather than building the view.
        /// </summary>
        public StudentInfoFragment()
        {
            Analytics.TrackEvent($"StudentInfoFragment() consturction called", new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "StudentInfoFragment()" } });
            RestartApp();
        }

        /// <summary>
        /// Builds the launch intent for the app's own package and starts it with ClearTop, NewTask
        /// and ClearTask, so the existing task is cleared and the app starts fresh.
        /// BeginInvokeOnMainThread only queues the start, so the analytics event may be sent before
        /// the activity actually launches.
        /// </summary>
        private void RestartApp()
        {
            Task.Run(() =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    var intent = Android.App.Application.Context.PackageManager
                                  .GetLaunchIntentForPackage(Android.App.Application.Context.PackageName);
                    // NewTask is required because the activity is started from the application
                    // context rather than from an Activity.
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.NewTask);
                    intent.AddFlags(ActivityFlags.ClearTask);
                    Android.App.Application.Context.StartActivity(intent);
                });
                Analytics.TrackEvent("AppRestarted StudentInfoFragment",
                                new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
            });
        }

        /// <summary>
        /// Inflates the layout, fills each label from _oneStudent, and attaches the edit, dial and
        /// mail handlers. The whole body sits in one try, so an exception is reported to Crashes
        /// and the partly filled view is still returned.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.studentdetails, container, false);

            try
            {
                // UserDialogs needs the activity before the Prompt, Toast, ActionSheet and Loading
                // calls in the handlers below can show anything.
                UserDialogs.Init((Activity)context);

                TextView fielLabel = view.FindViewById<TextView>(Resource.Id.stdKlasse);
                // Comma-separated class list for the student. A null result leaves the label
                // empty.
                string clsList = DbStudent.GenerateCalssString(_oneStudent.StudentId);
                fielLabel.Text = "";
                if (clsList != null)
                {
                    String[] spearator = { "," };
                    string[] strlist = clsList.Split(spearator, StringSplitOptions.None);
                    string new_cls_value = "";
                    // i counts the split parts. Split with StringSplitOptions.None returns at
                    // least one element, so an empty list "" yields one empty part, which becomes
                    // ", " and is then cut back to "".
                    int i = 0;
                    foreach (string s in strlist)
                    {
                        var cls_val = s.Trim();
                        i++;
                        // Suffixes depend on the student's flags. For example, with "A, B, BE",
                        // Aufstieg 1 and Bf17 1, the loop builds "A [Auf], B [17], BE, ". Each
                        // part is trimmed first, so the spaces after the commas do not affect the
                        // comparisons.
                        if ((cls_val == "A" || cls_val.Trim() == "A2") && _oneStudent?.Aufstieg == 1)
                        {
                            new_cls_value += cls_val + " [Auf], ";
                            continue;
                        }
                        if (cls_val == "B" && _oneStudent?.Bf17 == 1)
                        {
                            new_cls_value += cls_val + " [17], ";
                            continue;
                        }
                        new_cls_value += cls_val + ", ";
                    }
                    if (i > 0)
                    {
                        // Removes the ", " that the last iteration appended. In the example above
                        // this gives "A [Auf], B [17], BE".
                        fielLabel.Text = new_cls_value.Substring(0, new_cls_value.Length - 2);
                    }
                    else
                    {
                        fielLabel.Text = clsList;
                    }
                }

                var telefonTvSdl = view.FindViewById<TextView>(Resource.Id.telefonTvSdl);
                var pfTel = view.FindViewById<ImageView>(Resource.Id.stdPhonePrivateBtn);
                // The stored value goes through GetNumbers before display. A null result shows as
                // an empty label.
                telefonTvSdl.Text = _oneStudent.StudentMobilePrivate.GetNumbers() ?? "";


                var dienstTvSdl = view.FindViewById<TextView>(Resource.Id.dienstTvSdl);
                dienstTvSdl.Text = _oneStudent.StudentMobileFirma.GetNumbers() ?? "";

                var mobilTvSdl = view.FindViewById<TextView>(Resource.Id.mobilTvSdl);
                var stdPhone = view.FindViewById<ImageView>(Resource.Id.stdPhoneBtn);
                mobilTvSdl.Text = _oneStudent.StudentMobile.GetNumbers() ?? "";
                // Edits the mobile number. The prompt starts with the displayed text and returns
                // without a request on cancel or when the text is unchanged.
                stdPhone.Click += delegate
                {
                    try
                    {
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            UserDialogs.Instance.Prompt(new PromptConfig
                            {
                                Text = mobilTvSdl.Text, CancelText = "Abbrechen",
                                Message = "Mobil:", OkText = "Speichern",
                                InputType = InputType.Phone,
                                OnAction = async pResult =>
                                {
                                    if (pResult.Ok == false || pResult.Text == mobilTvSdl.Text) return;

                                    // Reloads the row from the local database so the save starts
                                    // from its current state rather than from the possibly older
                                    // _oneStudent. Only the edited field is changed on this copy.
                                    Student originalStudentState = DbStudent.GetStudentById(_oneStudent.StudentId);

                                    // Spaces are removed only for the IsPhoneNumber check. The
                                    // value stored next is just trimmed and lower-cased, so inner
                                    // spaces are kept in the saved mobile number.
                                    if (pResult.Text?.Trim().Replace(" ","").Replace(" ", "").ToLower().IsPhoneNumber() == true)
                                    {
                                        originalStudentState.StudentMobile = pResult.Text?.Trim().ToLower();
                                        // Server first, then local database. If SaveToServer
                                        // returns false, nothing is written locally and no toast
                                        // appears. After a server success the toast shows even
                                        // when UpdateStudent fails, and in that case the label and
                                        // _oneStudent keep the old value.
                                        if (await SaveToServer("student", "update_student_detail", "student_mobile", originalStudentState.StudentMobile.ToString(), originalStudentState))
                                        {
                                            if (DbStudent.UpdateStudent(originalStudentState))
                                            {
                                                mobilTvSdl.Text = originalStudentState.StudentMobile.ToString();
                                                _oneStudent = originalStudentState;
                                            }
                                            UserDialogs.Instance.Toast("Gespeichert!");
                                        }
                                    }
                                    else
                                        UserDialogs.Instance.Toast("Ungültiges Telefonformat!!");
                                },
                            });
                        }
                        else
                        {
                            ConncetionErrorMessage();
                        }
                    }
                    catch (Exception error)
                    {
                        // Reports exceptions thrown while opening the prompt. The async OnAction
                        // runs after this handler has returned, so its exceptions do not reach
                        // this catch.
                        Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                    }
                };


                // Same flow as the mobile editor, but for the private number. Here spaces are also
                // removed from the stored value, so an input of "12 34" is saved as "1234".
                pfTel.Click += delegate
                {
                    try
                    {
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            UserDialogs.Instance.Prompt(new PromptConfig
                            {
                                Text = telefonTvSdl.Text, CancelText = "Abbrechen",
                                Message = "Telefon:", OkText = "Speichern",
                                InputType = InputType.Phone,
                                OnAction = async pResult =>
                                {
                                    if (pResult.Ok == false || pResult.Text == telefonTvSdl.Text) return;

                                    Student originalStudentState = DbStudent.GetStudentById(_oneStudent.StudentId);

                                    if (pResult.Text?.Trim().Replace(" ", "").ToLower().IsPhoneNumber() == true)
                                    {
                                        originalStudentState.StudentMobilePrivate = pResult.Text?.Trim().Replace(" ", "").ToLower();

                                        if (await SaveToServer("student", "update_student_detail", "student_mobile_private", originalStudentState.StudentMobilePrivate.ToString(), originalStudentState))
                                        {
                                            if (DbStudent.UpdateStudent(originalStudentState))
                                            {
                                                telefonTvSdl.Text = originalStudentState.StudentMobilePrivate.ToString();
                                                _oneStudent = originalStudentState;
                                            }
                                            UserDialogs.Instance.Toast("Gespeichert!");
                                        }
                                    }
                                    else
                                        UserDialogs.Instance.Toast("Ungültiges Telefonformat!!");
                                },
                            });
                        }
                        else
                        {
                            ConncetionErrorMessage();
                        }
                    }
                    catch (Exception err)
                    {
                        Crashes.TrackError(err, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                    }
                };

                // A dial handler is attached only when the field was non-null at creation, so a
                // number saved later does not add one. The number is read from _oneStudent on each
                // tap, so an edit made after creation is the one dialed.
                if (_oneStudent.StudentMobilePrivate != null)
                {
                    telefonTvSdl.Click += delegate
                    {
                        var telephoneMgr = CrossMessaging.Current.PhoneDialer;
                        // Without a dialer app, NoPhoneAppDialog tells the user why nothing
                        // happens.
                        if (telephoneMgr.CanMakePhoneCall)
                            telephoneMgr.MakePhoneCall(_oneStudent.StudentMobilePrivate.GetNumbers()?.Trim());
                        else
                            NoPhoneAppDialog();
                    };
                }

                if (_oneStudent.StudentMobile != null)
                {
                    mobilTvSdl.Click += delegate
                    {
                        var telephoneMgr = CrossMessaging.Current.PhoneDialer;
                        if (telephoneMgr.CanMakePhoneCall)
                            telephoneMgr.MakePhoneCall(_oneStudent.StudentMobile.GetNumbers()?.Trim());
                        else
                            NoPhoneAppDialog();
                    };
                }

                if (_oneStudent.StudentMobileFirma != null)
                {
                    dienstTvSdl.Click += delegate
                    {
                        var telephoneMgr = CrossMessaging.Current.PhoneDialer;
                        if (telephoneMgr.CanMakePhoneCall)
                            telephoneMgr.MakePhoneCall(_oneStudent.StudentMobileFirma.GetNumbers()?.Trim());
                        else
                            NoPhoneAppDialog();
                    };
                }

                // Guest students have the progress row hidden. Otherwise the Lernstat percentage
                // is written only when Level is set, and the label keeps its layout text when
                // Level is null.
                if (_oneStudent.ProgressColor == "guest")
                {
                    var lernstatRow = view.FindViewById<TableRow>(Resource.Id.lernstatRow);
                    lernstatRow.Visibility = ViewStates.Gone;
                }
                else if (_oneStudent.Level != null)
                {
                    TextView lernstatTvSdl = view.FindViewById<TextView>(Resource.Id.lernstatTvSdl);
                    lernstatTvSdl.Text = _oneStudent.Lernstat + " %";
                }

                var emailTvSdl = view.FindViewById<TextView>(Resource.Id.emailTvSdl);

                // A null address leaves the label empty through the null-conditional ToLower.
                emailTvSdl.Text = _oneStudent.StudentEmail?.ToLower();

                var emailIcon = view.FindViewById<ImageView>(Resource.Id.stdEmailBtn);

                // Two-step e-mail save. student_has_tc_account is asked first, and its message "1"
                // leads to a confirmation dialog saying the address also changes in an external
                // account. update_student_email then performs the change, and the local row is
                // written only when that second call reports status true.
                emailIcon.Click += delegate
                {
                    try
                    {
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            UserDialogs.Instance.Prompt(new PromptConfig
                            {
                                Text = emailTvSdl.Text, CancelText = "Abbrechen",
                                Message = "E-Mail:", OkText = "Speichern",
                                InputType = InputType.Email,
                                OnAction = async pResult =>
                                {
                                    
                                    if (pResult.Ok == false || pResult.Text == emailTvSdl.Text) return;

                                    Student originalStudentState = DbStudent.GetStudentById(_oneStudent.StudentId);


                                    if (pResult.Text?.Trim().ToLower().IsValidEmail() == true)
                                    {
                                        originalStudentState.StudentEmail = pResult.Text?.Trim().ToLower();

                                        // EmailServer returns the parsed JSON object, or null when
                                        // the request fails, and a null result ends the flow with
                                        // no message.
                                        var resultFirst = await EmailServer("student_has_tc_account", originalStudentState, originalStudentState.StudentEmail);

                                        if (resultFirst != null)
                                        {
                                            // The casts expect a boolean "status" and a string
                                            // "message" in the reply. A missing key throws
                                            // KeyNotFoundException inside this async action.
                                            bool statusTc = (bool)resultFirst["status"];

                                            string messageFirst = (string)resultFirst["message"];

                                            if (statusTc)
                                            {

                                                // Only the message "1" needs the user's confirmation
                                                // before update_student_email is sent. Any other
                                                // message sends it right away.
                                                if (messageFirst == "1")
                                                {
                                                    AlertDialog.Builder builder = new AlertDialog.Builder(Context);

                                                    builder.SetMessage("Die E-Mail, die du änderst, wird sich auch im drive.buzz ändern.");
                                                    builder.SetTitle("Achtung!");
                                                    // Cancel only closes the dialog. The edited copy is
                                                    // dropped and nothing is saved.
                                                    builder.SetNegativeButton("Abbrechen", (s, e) =>
                                                    {
                                                        return;
                                                    });
                                                    // Runs the same update sequence as the unconfirmed
                                                    // branch below. When the status is false, the
                                                    // server's message is shown as a toast instead.
                                                    builder.SetPositiveButton("Speichern", async (s, e) =>
                                                    {
                                                        var result = await EmailServer("update_student_email", originalStudentState, originalStudentState.StudentEmail);
                                                        if (result != null)
                                                        {
                                                            bool status = (bool)result["status"];

                                                            string message = (string)result["message"];

                                                            if (status)
                                                            {

                                                                if (DbStudent.UpdateStudent(originalStudentState))
                                                                {
                                                                    emailTvSdl.Text = originalStudentState.StudentEmail.ToString();
                                                                    _oneStudent = originalStudentState;
                                                                }
                                                                UserDialogs.Instance.Toast("Gespeichert!");
                                                            }
                                                            else
                                                            {
                                                                UserDialogs.Instance.Toast(message);
                                                            }
                                                        }
                                                    });
                                                    builder.Create().Show();

                                                }
                                                else
                                                {
                                                    var result = await EmailServer("update_student_email", originalStudentState, originalStudentState.StudentEmail);

                                                    if (result != null)
                                                    {
                                                        bool status = (bool)result["status"];

                                                        string message = (string)result["message"];

                                                        if (status)
                                                        {

                                                            if (DbStudent.UpdateStudent(originalStudentState))
                                                            {
                                                                emailTvSdl.Text = originalStudentState.StudentEmail.ToString();
                                                                _oneStudent = originalStudentState;
                                                            }
                                                            UserDialogs.Instance.Toast("Gespeichert!");
                                                        }
                                                        else
                                                        {
                                                            UserDialogs.Instance.Toast(message);
                                                        }
                                                    }
                                                    
                                                }
                                            }
                                            else
                                            {
                                                // A false status from the first call shows an empty
                                                // toast, and nothing is saved.
                                                UserDialogs.Instance.Toast("");

                                            }
                                            
                                            
                                        }
                                    }
                                    else
                                        UserDialogs.Instance.Toast("Ungültiges Email-Format!");
                                },
                            });
                        }
                        else
                        {
                            ConncetionErrorMessage();
                        }
                    }
                    catch (Exception er)
                    {
                        Crashes.TrackError(er, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                    }
                };

                // Tapping the address opens the mail app. The handler is attached only if an
                // address existed at creation, and the address is read from _oneStudent at tap
                // time.
                if (!string.IsNullOrEmpty(_oneStudent.StudentEmail))
                {
                    emailTvSdl.Click += delegate
                    {
                        var emailMgr = CrossMessaging.Current.EmailMessenger;
                        if (emailMgr.CanSendEmail)
                            emailMgr.SendEmail(_oneStudent.StudentEmail);
                        else
                        {
                            var builder = new Android.App.AlertDialog.Builder(Activity);
                            builder.SetTitle("Oops!");
                            builder.SetMessage("Wir konnten auf ihrem Gerät keine Mail-App finden, um Ihre Anfrage zu versenden!");
                            builder.SetPositiveButton("OK", (senderAlert, args) =>
                            {
                                return;
                            });

                            builder.Create().Show();
                        }
                    };
                }

                fielLabel = view.FindViewById<TextView>(Resource.Id.stdPostcode);
                fielLabel.Text = _oneStudent.StudentPlz ?? "";
                fielLabel = view.FindViewById<TextView>(Resource.Id.stdStreet);
                fielLabel.Text = _oneStudent.StudentStreet ?? "";

                var stdgl = view.FindViewById<TextView>(Resource.Id.stdGlasses);
                ImageView stdChangeGlassesBtn = view.FindViewById<ImageView>(Resource.Id.stdChangeGlasses);
                // GetStudentGlassesText turns the stored index into its option text, or "" when
                // the index is out of range.
                stdgl.Text = GetStudentGlassesText(_oneStudent);


                // Offers the options as an action sheet. Choosing one saves its index as
                // StudentGlasses, with no check for an unchanged choice, so picking the current
                // option still sends a request.
                stdChangeGlassesBtn.Click += delegate
                {
                    try
                    {
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            ActionSheetConfig c = new ActionSheetConfig();
                            c.Title = "Sehhilfe";
                            c.SetCancel("Abbrechen");
                            for (short i = 0; i < optionsGlasses.Length; i++)
                            {
                                // Copies the loop variable so each action captures its own index.
                                // All closures share one for-loop variable, so without the copy
                                // every action would save 3, the value i has after the loop.
                                short t = i;
                                c.Add(optionsGlasses[i], async () =>
                                {

                                    var originalStudentState = DbStudent.GetStudentById(_oneStudent.StudentId);
                                    originalStudentState.StudentGlasses = t;
                                    if (await SaveToServer("student", "update_student_detail", "student_glasses", originalStudentState.StudentGlasses.ToString(), originalStudentState))
                                    {
                                        if (DbStudent.UpdateStudent(originalStudentState))
                                        {
                                            stdgl.Text = GetStudentGlassesText(originalStudentState);
                                            _oneStudent = originalStudentState;
                                        }
                                        UserDialogs.Instance.Toast("Gespeichert!");
                                    }
                                });
                            }
                            UserDialogs.Instance.ActionSheet(c);
                        }
                        else
                        {
                            ConncetionErrorMessage();
                        }
                    }
                    catch (Exception er)
                    {
                        Crashes.TrackError(er, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                    }
                };


                TextView fielLabel2 = view.FindViewById<TextView>(Resource.Id.stdEfDate);
                // The label is empty when StudentAntrag has no value.
                fielLabel2.Text = _oneStudent.StudentAntrag.HasValue ? _oneStudent.StudentAntrag.ToGermanDate() : "";
                ImageView stdEfDateButton = view.FindViewById<ImageView>(Resource.Id.stdEfDateBtn);

                stdEfDateButton.Click += delegate
                {
                    try
                    {
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            // Opens the picker at the date shown in the label, parsed back from
                            // its text by GermanLongStingToDateTime.
                            var date = UserDialogs.Instance.DatePrompt(new DatePromptConfig
                            {
                                IsCancellable = true,
                                SelectedDate = fielLabel2.Text != null ? fielLabel2.Text.GermanLongStingToDateTime(true) : DateTime.Now,
                                OnAction = async result =>
                                {

                                    // Compares the picked date in the same German form as the
                                    // label, so picking the date already shown returns without a
                                    // request.
                                    if (result.Ok == false || PortableGlobalHelper.ToGermanDate(result.SelectedDate) == fielLabel2.Text) return;
                                    var originalStudentState = DbStudent.GetStudentById(_oneStudent.StudentId);
                                    originalStudentState.StudentAntrag = result.SelectedDate;

                                    // The server gets the date as yyyy-MM-dd, while the label
                                    // below is written as dd.MM.yyyy.
                                    if (await SaveToServer("student", "update_student_detail", "student_antrag", originalStudentState.StudentAntrag?.ToString("yyyy-MM-dd") ?? "", originalStudentState))
                                    {
                                        if (DbStudent.UpdateStudent(originalStudentState))
                                        {
                                            fielLabel2.Text = originalStudentState.StudentAntrag?.ToString("dd.MM.yyyy") ?? "";
                                            _oneStudent = originalStudentState;

                                        }
                                        UserDialogs.Instance.Toast("Gespeichert!");
                                    }
                                }
                            });
                        }
                        else
                        {
                            ConncetionErrorMessage();
                        }
                    }
                    catch (Exception er)
                    {
                        Crashes.TrackError(er, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                    }
                };

                fielLabel = view.FindViewById<TextView>(Resource.Id.stdBirthDate);
                fielLabel.Text = _oneStudent.StudentBirthDate.ToGermanDate();

                fielLabel = view.FindViewById<TextView>(Resource.Id.stdPayType);
                // An unknown payment type id gives null through ?., which leaves the label empty.
                fielLabel.Text = DbPaymentTypes.GetPaymentTypeById(_oneStudent.StudentPaymentInfo)?.payment_method_name;

                fielLabel = view.FindViewById<TextView>(Resource.Id.stdBornPlace);
                // The view named stdBornPlace shows the price list number with a "PL " prefix.
                fielLabel.Text = "PL " + _oneStudent.StudentPriceList;

                TextView teacherTvSd1 = view.FindViewById<TextView>(Resource.Id.teacherTvSd1);
                // A teacher id of 0 or less means no teacher. An id missing from the local table
                // also leaves the label at its layout text.
                if (_oneStudent.StudentTeacher1 > 0)
                {
                    Teacher t1 = DbTeacher.GetTeacherById(_oneStudent.StudentTeacher1);
                    if (t1 != null)
                    {
                        teacherTvSd1.Text = t1.TeacherName + " " + t1.TeacherSurname;
                    }
                }
                ImageView imageChangeTeacher1 = view.FindViewById<ImageView>(Resource.Id.imageChangeTeacher1);
                // FillTeachersInActionMenu checks connectivity itself, so this handler only
                // reports exceptions.
                imageChangeTeacher1.Click += delegate
                {
                    try
                    {
                        FillTeachersInActionMenu(teacherTvSd1, 1);
                    }
                    catch (Exception error)
                    {
                        Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                    }
                };

                TextView teacherTvSd2 = view.FindViewById<TextView>(Resource.Id.teacherTvSd2);
                if (_oneStudent.StudentTeacher2 > 0)
                {
                    Teacher t2 = DbTeacher.GetTeacherById(_oneStudent.StudentTeacher2);
                    if (t2 != null)
                    {
                        teacherTvSd2.Text = t2.TeacherName + " " + t2.TeacherSurname;
                    }
                }
                ImageView imageChangeTeacher2 = view.FindViewById<ImageView>(Resource.Id.imageChangeTeacher2);
                imageChangeTeacher2.Click += delegate
                {
                    try
                    {
                        FillTeachersInActionMenu(teacherTvSd2, 2);
                    }
                    catch (Exception error)
                    {
                        Crashes.TrackError(error, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                    }
                };

                TextView stdInfo = view.FindViewById<TextView>(Resource.Id.stdInfo);
                stdInfo.Text = _oneStudent.StudentInfo ?? "";

                TextView stdInfo2 = view.FindViewById<TextView>(Resource.Id.stdInfo2);
                stdInfo2.Text = _oneStudent.StudentInfo2 ?? "";

                ImageView stdEditInfoBtn = view.FindViewById<ImageView>(Resource.Id.stdEditInfoBtn);
                ImageView stdEditInfoBtn2 = view.FindViewById<ImageView>(Resource.Id.stdEditInfoBtn2);

                // Free-text editor for StudentInfo. It follows the same reload, server, database,
                // label order as the phone editors, but has no format check.
                stdEditInfoBtn.Click += delegate
                {
                    try
                    {
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            UserDialogs.Instance.Prompt(new PromptConfig
                            {
                                Text = stdInfo.Text, CancelText = "Abbrechen",
                                Message = "Info:", OkText = "Speichern",
                                InputType = InputType.Default,
                                OnAction = async pResult =>
                                {
                                    if (pResult.Ok == false || pResult.Text == stdInfo.Text) return;

                                    var originalStudentState = DbStudent.GetStudentById(_oneStudent.StudentId);
                                    originalStudentState.StudentInfo = pResult.Text;
                                    if (await SaveToServer("student", "update_student_detail", "student_info", originalStudentState.StudentInfo.ToString(), originalStudentState))
                                    {
                                        if (DbStudent.UpdateStudent(originalStudentState))
                                        {
                                            stdInfo.Text = originalStudentState.StudentInfo.ToString();
                                            _oneStudent = originalStudentState;
                                        }
                                        UserDialogs.Instance.Toast("Gespeichert!");
                                    }

                                },
                            });
                        }
                        else
                        {
                            ConncetionErrorMessage();
                        }
                    }
                    catch (Exception er)
                    {
                        Crashes.TrackError(er, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                    }
                };

                // Same as the first info editor, but it edits StudentInfo2 and sends the
                // student_info2 key.
                stdEditInfoBtn2.Click += delegate
                {
                    try
                    {
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            UserDialogs.Instance.Prompt(new PromptConfig
                            {
                                Text = stdInfo2.Text, CancelText = "Abbrechen",
                                Message = "Info 2:", OkText = "Speichern",
                                InputType = InputType.Default,
                                OnAction = async pResult =>
                                {
                                    if (pResult.Ok == false || pResult.Text == stdInfo2.Text) return;

                                    var originalStudentState = DbStudent.GetStudentById(_oneStudent.StudentId);
                                    originalStudentState.StudentInfo2 = pResult.Text;
                                    if (await SaveToServer("student", "update_student_detail", "student_info2", originalStudentState.StudentInfo2.ToString(), originalStudentState))
                                    {
                                        if (DbStudent.UpdateStudent(originalStudentState))
                                        {
                                            stdInfo2.Text = originalStudentState.StudentInfo2.ToString();
                                            _oneStudent = originalStudentState;
                                        }
                                        UserDialogs.Instance.Toast("Gespeichert!");
                                    }

                                },
                            });
                        }
                        else
                        {
                            ConncetionErrorMessage();
                        }
                    }
                    catch (Exception er)
                    {
                        Crashes.TrackError(er, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
                    }
                };


                fielLabel = view.FindViewById<TextView>(Resource.Id.stdPrufort);
                fielLabel.Text = _oneStudent.StudentPrufort ?? "";

                fielLabel = view.FindViewById<TextView>(Resource.Id.stdLeave);
                // Shows the return date, and the reason is appended in parentheses only when
                // StudentRuck is non-empty. For example, a reason "x" turns the label into "<date>
                // (x)".
                fielLabel.Text = _oneStudent.StudentRuckDate.HasValue ? _oneStudent.StudentRuckDate.ToGermanDate() : "";

                fielLabel.Text += string.IsNullOrEmpty(_oneStudent.StudentRuck) ? "" : " (" + _oneStudent.StudentRuck + ")";


                // Credit is the amount paid according to DbLog. Debit comes from DbLesson in
                // module 2 and from DbLog otherwise.
                var credit = DbLog.CalculatePayed(_oneStudent.StudentId);
                decimal debit;

                if (_modul == 2)
                    debit = DbLesson.CalculateBorc(_oneStudent.StudentId);
                else
                    debit = DbLog.CalculateBorc(_oneStudent.StudentId);

                // A positive balance means the debit is higher than the credit, and it is shown in
                // red. A negative balance is shown in green, and exactly zero keeps the layout
                // color. For example, debit 300 and credit 250 give 50 in red.
                var total = debit - credit;

                fielLabel = view.FindViewById<TextView>(Resource.Id.stdCredit);
                fielLabel.Text = credit.ToMoney();

                fielLabel = view.FindViewById<TextView>(Resource.Id.stdDebit);
                fielLabel.Text = debit.ToMoney();

                fielLabel = view.FindViewById<TextView>(Resource.Id.stdBalance);
                fielLabel.Text = total.ToMoney();

                if (total > 0)
                    fielLabel.SetTextColor(StaticGlobalHelper.GetColor("redtext"));

                if (total < 0)
                    fielLabel.SetTextColor(StaticGlobalHelper.GetColor("greentext"));

                var bpRow = view.FindViewById<TableRow>(Resource.Id.bpnameRow);
                var bpLabel = view.FindViewById<TextView>(Resource.Id.stdBpname);
                // The row is hidden only when the name is null. An empty string still shows the
                // row with an empty label.
                if (_oneStudent.StudentBPName == null)
                    bpRow.Visibility = ViewStates.Gone;
                else bpLabel.Text = _oneStudent.StudentBPName;

                TableRow it1 = view.FindViewById<TableRow>(Resource.Id.teacherRowSd1);
                TableRow it1tel = view.FindViewById<TableRow>(Resource.Id.teacherRowTelSd1);
                TableRow it2 = view.FindViewById<TableRow>(Resource.Id.teacherRowSd2);
                TableRow it2tel = view.FindViewById<TableRow>(Resource.Id.teacherRowTelSd2);
                TableRow rowgl = view.FindViewById<TableRow>(Resource.Id.rGlasses);
                TableRow rowgl2 = view.FindViewById<TableRow>(Resource.Id.rowGlasses);
                TableRow medExpDate = view.FindViewById<TableRow>(Resource.Id.medExpDate);
                TableRow macExpDate = view.FindViewById<TableRow>(Resource.Id.macExpDate);
                TableRow stdIdCard = view.FindViewById<TableRow>(Resource.Id.rowStdIdCard);
                TableRow stdIdLicence = view.FindViewById<TableRow>(Resource.Id.rowStdIdLicence);
                TextView stdLicenceNr = view.FindViewById<TextView>(Resource.Id.stdLicenceNr);
                TextView stdCardNr = view.FindViewById<TextView>(Resource.Id.stdCardNr);

                // Module 2 hides the teacher, glasses and expiry rows and shows the ID card and
                // licence rows. Every other module does the opposite.
                ViewStates byModul = ViewStates.Visible;
                ViewStates byModulRev = ViewStates.Gone;

                if (_modul == 2)
                {
                    byModul = ViewStates.Gone;
                    byModulRev = ViewStates.Visible;
                    // These two labels are filled only in module 2, with the licence and card
                    // expiry dates.
                    stdLicenceNr.Text = _oneStudent.StudentLicenceExpireDate.ToGermanDate();
                    stdCardNr.Text = _oneStudent.StudentCardExpireDate.ToGermanDate();
                }



                it1.Visibility = byModul;
                it1tel.Visibility = byModul;
                it2.Visibility = byModul;
                it2tel.Visibility = byModul;
                rowgl.Visibility = byModul;
                rowgl2.Visibility = byModul;
                medExpDate.Visibility = byModul;
                macExpDate.Visibility = byModul;
                stdIdCard.Visibility = byModulRev;
                stdIdLicence.Visibility = byModulRev;

                // The refresh listener is attached last, so an exception earlier in this try
                // leaves pull-to-refresh without a handler.
                swipeRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.stdInfoSwipeContainer);
                swipeRefresh.SetColorSchemeResources(Android.Resource.Color.HoloBlueLight, 
                                        Android.Resource.Color.HoloGreenLight, 
                                        Android.Resource.Color.HoloOrangeLight, 
                                        Android.Resource.Color.HoloRedLight);
                swipeRefresh.Refresh += SwipeContainer_Refresh;
            }
            catch (Exception er)
            {
                // The Location tag sets these reports apart from the handler-level ones, which
                // send only the user name.
                Crashes.TrackError(er, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "StudentInfoFragment.OnCreateView" } });
            }



            return view;
        }


        /// <summary>
        /// Returns the option text for StudentGlasses. Any value outside 0 to 2, such as -1 or 5,
        /// gives an empty string.
        /// </summary>
        private string GetStudentGlassesText(Student s)
        {
            if (optionsGlasses.Length > s.StudentGlasses && s.StudentGlasses >= 0)
                return optionsGlasses[s.StudentGlasses];
            else
                return "";
        }
        /// <summary>
        /// async void because it is an event handler. SaveToServer also calls it directly without
        /// awaiting, and setting Refreshing shows the spinner in that case too.
        /// </summary>
        async void SwipeContainer_Refresh(object sender, EventArgs e)
        {
            swipeRefresh.Refreshing = true;
            await SyncronizeStudentDetails();
            swipeRefresh.Refreshing = false;
        }



        /// <summary>
        /// Downloads the student by id, writes the values into the labels and the local database,
        /// and makes the result the new _oneStudent. When offline it only shows the connection
        /// alert.
        /// </summary>
        private async Task SyncronizeStudentDetails()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                try
                {
                    _post = new PostserviceHttpClient("student", "getstudentbyid/" + _oneStudent.StudentId.ToString());
                    byte[] result = await _post.Start_post_by_result();
                    if(result != null)
                    {
                        Student std = JsonConvert.DeserializeObject<Student>(new System.Text.UTF8Encoding(true).GetString(result, 0, result.Length));
                        if (std != null)
                        {
                            // Views are found again through the fragment's View because the locals
                            // of OnCreateView are out of scope here. Every caller is reached from
                            // that view, so it exists when this runs.
                            TextView stdTel = View.FindViewById<TextView>(Resource.Id.mobilTvSdl);
                            TextView stdTelPrivate = View.FindViewById<TextView>(Resource.Id.telefonTvSdl);
                            TextView stdEmail = View.FindViewById<TextView>(Resource.Id.emailTvSdl);
                            TextView stdAntrag = View.FindViewById<TextView>(Resource.Id.stdEfDate);
                            TextView stdGlasses = View.FindViewById<TextView>(Resource.Id.stdGlasses);
                            TextView teacher1 = View.FindViewById<TextView>(Resource.Id.teacherTvSd1);
                            TextView teacher2 = View.FindViewById<TextView>(Resource.Id.teacherTvSd2);
                            TextView stdInfo = View.FindViewById<TextView>(Resource.Id.stdInfo);
                            TextView stdInfo2 = View.FindViewById<TextView>(Resource.Id.stdInfo2);

                            // Unlike OnCreateView, these values are assigned as received, with no
                            // GetNumbers, lower-casing or empty-string fallback.
                            stdTel.Text = std.StudentMobile;
                            stdTelPrivate.Text = std.StudentMobilePrivate;
                            stdEmail.Text = std.StudentEmail;
                            stdInfo.Text = std.StudentInfo;
                            stdInfo2.Text = std.StudentInfo2;
                            stdAntrag.Text = std.StudentAntrag != null ? std.StudentAntrag.Value.ToString("dd.MM.yyyy") : "";
                            stdGlasses.Text = GetStudentGlassesText(std);

                            Teacher t1 = DbTeacher.GetTeacherById(std.StudentTeacher1);
                            Teacher t2 = DbTeacher.GetTeacherById(std.StudentTeacher2);

                            // A teacher id unknown locally triggers a full teacher download and
                            // save, then a second lookup. The check runs once per slot, so two
                            // unknown ids download the list twice, and an id still missing
                            // afterwards leaves the label empty.
                            if (t1 == null && std.StudentTeacher1 != 0)
                            {
                                SyncTeacher st = new SyncTeacher();

                                if (await st.Download())
                                    st.SaveToDb();

                                t1 = DbTeacher.GetTeacherById(std.StudentTeacher1);
                            }

                            if (t2 == null && std.StudentTeacher2 != 0)
                            {
                                SyncTeacher st = new SyncTeacher();

                                if (await st.Download())
                                    st.SaveToDb();

                                t2 = DbTeacher.GetTeacherById(std.StudentTeacher2);
                            }

                            teacher1.Text = t1 != null ? t1.TeacherName + " " + t1.TeacherSurname : "";
                            teacher2.Text = t2 != null ? t2.TeacherName + " " + t2.TeacherSurname : "";

                            // The downloaded object replaces the local row as a whole, and the
                            // result of the update is not checked.
                            DbStudent.UpdateStudent(std);

                            _oneStudent = std;
                        }
                    }
                }catch(Exception er)
                {
                    
                    onCatchError(er);
                }
            }
            else
            {
                ConncetionErrorMessage();
            }
        }

        private void ConncetionErrorMessage()
        {
            UserDialogs.Instance.Alert("Um diesen Vorgang durchführen zu können, benötigen Sie eine Internetverbindung.","Internet-Verbindungsstörung!");
        }

        /// <summary>
        /// Posts email and stdid to functionName on the student controller and returns the reply
        /// parsed as a JSON dictionary. It returns null when the request gives no bytes or throws,
        /// and the finally block hides the loading indicator on every path.
        /// </summary>
        private async Task<Dictionary<string,object>> EmailServer(string functionName, Student st, string email)
        {
            try
            {
                UserDialogs.Instance.Loading().Show();
                _post = new PostserviceHttpClient("student", functionName);
                _post.Add_post_data("email", email);
                _post.Add_post_data("stdid", st.StudentId.ToString());
                // Uses the status-code variant of the client, while SaveToServer uses
                // Start_post_by_result.
                byte[] result = await _post.Start_post_by_result_with_status_code();
                if (result != null)
                {
                    UserDialogs.Instance.Loading().Hide();
                    string serverResult = new System.Text.UTF8Encoding(true).GetString(result, 0, result.Length);
                    return JsonConvert.DeserializeObject<Dictionary<string, object>>(serverResult);
                }
                return null;
            }
            catch (Exception er)
            {
                onCatchError(er);

                return null;

            }
            finally
            {
                UserDialogs.Instance.Loading().Hide();
            }
        }

        /// <summary>
        /// Posts key, value and stdid, plus any extra integer pairs, and returns true only when the
        /// reply body is exactly "1". A reply of "-1" starts a refresh of the whole student before
        /// returning false. Any other reply, no bytes or an exception also returns false.
        /// </summary>
        private async Task<bool> SaveToServer(string controllerName, string functionName, string parameter, string value, Student st, List<KeyValuePair<string, int>> post_data = null)
        {
            try
            {
                UserDialogs.Instance.Loading().Show();
                _post = new PostserviceHttpClient(controllerName, functionName);
                _post.Add_post_data("key", parameter);
                _post.Add_post_data("value", value);
                _post.Add_post_data("stdid", st.StudentId.ToString());
                // Extra pairs are sent after the fixed three, with the integers turned into
                // strings. The teacher change passes student_id, old_teacher_id and new_teacher_id
                // this way.
                if (post_data != null && post_data.Count > 0)
                {
                    foreach (var p in post_data)
                        _post.Add_post_data(p.Key, p.Value.ToString());
                }
                byte[] result = await _post.Start_post_by_result();
                if (result == null)
                    return false;

                string serverResult = new System.Text.UTF8Encoding(true).GetString(result, 0, result.Length);

                UserDialogs.Instance.Loading().Hide();

                if (serverResult == "1")
                    return true;
                else if (serverResult == "-1")
                {
                    // Not awaited, so the reload of the labels from the server continues after
                    // SaveToServer has returned false.
                    SwipeContainer_Refresh(swipeRefresh, new EventArgs());
                }
                return false;
            }
            catch (Exception er)
            {
                onCatchError(er);

                return false;

            }
            finally
            {
                // The finally block also hides the loading indicator on the null-result and
                // exception paths, where the earlier Hide call is skipped.
                UserDialogs.Instance.Loading().Hide();
            }
        }

        /// <summary>
        /// Wraps the exception in SyncFailedException together with the serialized parameters of
        /// the last _post, so the report shows which request was involved. If building that wrapper
        /// throws, the original exception and the new one are reported as two separate errors.
        /// </summary>
        private void onCatchError(Exception e)
        {
            try
            {

                Exception wrapped = new SyncFailedException(JsonConvert.SerializeObject(_post.GetParametets()), e);
                Crashes.TrackError(wrapped, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() },
                    { "location", "StudentInfoFragment" } });
            }
            catch (Exception ex)
            {
                Exception e2 = e;
                Crashes.TrackError(e2, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() },
                    { "location", "StudentInfoFragment" } });
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() },
                    { "location", "StudentInfoFragment.onCatchError" } });
            }
        }

        /// <summary>
        /// Builds an action sheet for teacher slot 1 or 2 from the local instructor list, plus a
        /// destructive entry that clears the slot. The student is loaded once when the sheet opens,
        /// and every entry edits that same copy.
        /// </summary>
        private void FillTeachersInActionMenu(TextView tv, int teacherNumber)
        {

            if (CrossConnectivity.Current.IsConnected)
            {
                var list = DbTeacher.GetInstructors();
                ActionSheetConfig c = new ActionSheetConfig();
                c.Title = "Fahrlehrer " + teacherNumber.ToString() + ":";
                var originalStudentState = DbStudent.GetStudentById(_oneStudent.StudentId);
                foreach (var teacher in list)
                {
                    // Archived teachers and the teacher already in the other slot are skipped. For
                    // example, if slot 2 holds teacher 7, teacher 7 is not offered for slot 1, so
                    // one teacher never fills both slots.
                    if (teacherNumber == 1 && originalStudentState.StudentTeacher2 == teacher.TeacherId) continue;
                    if (teacherNumber == 1 && teacher.IsTeacherArchived == 1) continue;
                    if (teacherNumber == 2 && (originalStudentState.StudentTeacher1 == teacher.TeacherId || teacher.IsTeacherArchived == 1)) continue;
                    string tName = teacher.TeacherName + " " + teacher.TeacherSurname;
                    c.Add(tName, async () =>
                    {
                        List<KeyValuePair<string, int>> pData = new List<KeyValuePair<string, int>>();
                        pData.Add(new KeyValuePair<string, int>("student_id",_oneStudent.StudentId));
                        // The old id is read before the copy is overwritten. It is sent both as
                        // value and as old_teacher_id, with an empty key for this endpoint.
                        int old_teacher_id = 0;
                        if (teacherNumber == 1)
                        {
                            old_teacher_id = originalStudentState.StudentTeacher1;
                            pData.Add(new KeyValuePair<string, int>("old_teacher_id", old_teacher_id));
                            pData.Add(new KeyValuePair<string, int>("new_teacher_id", teacher.TeacherId));
                            originalStudentState.StudentTeacher1 = teacher.TeacherId;
                        }
                        else
                        {
                            old_teacher_id = originalStudentState.StudentTeacher2;
                            pData.Add(new KeyValuePair<string, int>("old_teacher_id", old_teacher_id));
                            pData.Add(new KeyValuePair<string, int>("new_teacher_id", teacher.TeacherId));
                            originalStudentState.StudentTeacher2 = teacher.TeacherId;
                        }
                        // Unlike the other editors, the toast appears only when the local update
                        // succeeds as well.
                        if (await SaveToServer("student", "update_student_teacher", "",old_teacher_id.ToString(), originalStudentState,pData))
                        {
                            
                            if (DbStudent.UpdateStudent(originalStudentState))
                            {
                                tv.Text = tName;
                                _oneStudent = originalStudentState;
                                UserDialogs.Instance.Toast("Gespeichert!");
                            }
                        }
                    });
                }
                // Clears the slot by sending new_teacher_id 0. OnCreateView shows no teacher for
                // an id of 0, and the refresh skips the download for it.
                c.SetDestructive("Ohne Fahrlehrer", async () =>
                {
                    List<KeyValuePair<string, int>> pData = new List<KeyValuePair<string, int>>();
                    pData.Add(new KeyValuePair<string, int>("student_id", _oneStudent.StudentId));
                    int old_teacher_id = 0;
                    if (teacherNumber == 1)
                    {
                        old_teacher_id = originalStudentState.StudentTeacher1;
                        pData.Add(new KeyValuePair<string, int>("old_teacher_id", old_teacher_id));
                        pData.Add(new KeyValuePair<string, int>("new_teacher_id", 0));
                        originalStudentState.StudentTeacher1 = 0;
                    }
                    else
                    {
                        old_teacher_id = originalStudentState.StudentTeacher2;
                        pData.Add(new KeyValuePair<string, int>("old_teacher_id", old_teacher_id));
                        pData.Add(new KeyValuePair<string, int>("new_teacher_id", 0));
                        originalStudentState.StudentTeacher2 = 0;
                    }
                    if (await SaveToServer("student", "update_student_teacher", "", old_teacher_id.ToString(), originalStudentState, pData))
                    {
                        if (DbStudent.UpdateStudent(originalStudentState))
                        {
                            tv.Text = "";
                            _oneStudent = originalStudentState;
                            UserDialogs.Instance.Toast("Gespeichert!");
                        }
                    }
                });
                c.SetCancel("Abbrechen");
                UserDialogs.Instance.ActionSheet(c);

            }
            else
            {
                ConncetionErrorMessage();
            }
        }



        /// <summary>
        /// Shown by the dial handlers when no phone dialer is available. OK only closes the dialog.
        /// </summary>
        void NoPhoneAppDialog()
        {
            var builder = new Android.App.AlertDialog.Builder(Activity);
            builder.SetTitle("Oops!");
            builder.SetMessage("Der telefonat kann nicht stattfinden weil wir auf ihrem Gerät keine Telefon-app finden konnten!");
            builder.SetPositiveButton("OK", (senderAlert, args) =>
            {
                return;
            });
            builder.Create().Show();
        }


    }
}
