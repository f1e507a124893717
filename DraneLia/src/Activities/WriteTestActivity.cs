/*
 * Lets the user add a student to a test, or change the status of one existing test entry, and
 * queues each change for later upload. OnCreate reads the test id and an optional edit flag from
 * the Intent, loads the test, and in edit mode also loads the test detail and locks the student
 * and class to it. In add mode the student is picked in StudentActivity; OnActivityResult stores
 * the pick and ClassSpinnerFill rebuilds the class list for it. The toolbar edit item and the "Ja"
 * answer of the Back dialog run the same checks, on the return number, its date and a passed
 * theory test, and then call SaveLesson. SaveLesson writes TestDetail rows and ToUpload queue
 * entries through DbRepository and closes the activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraneLia.Library.Other;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Portable.Helpers;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DraneLia.Activities
{
    /// <summary>
    /// Locked to portrait. In edit mode OnCreate replaces the label with " Bearbeiten".
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Label = " Neu", Icon = "@drawable/trans",
        Theme = "@style/MyTheme")]
    public class WriteTestActivity : AppCompatActivity
    {
        #region Vars

        /// <summary>
        /// Parsed from the string extra "testid". It becomes the TestId of every TestDetail row
        /// created in add mode.
        /// </summary>
        private int _testid;

        /// <summary>
        /// 1 means edit mode. Any other value, and a missing or unparseable extra, count as add
        /// mode (0).
        /// </summary>
        private int _isedit;
        /// <summary>
        /// Read only in edit mode, from the "testdetailid" extra.
        /// </summary>
        private int _testdetailid;
        /// <summary>
        /// TestType picks the checks before saving: 1 checks the student's return number, 0 checks
        /// for a passed theory test, and other types save unchecked. DateTime is the reference date
        /// for every one-year check and is copied into new rows.
        /// </summary>
        private Test _test;
        /// <summary>
        /// The row being edited. SaveLesson overwrites its TestStatus and writes it back.
        /// </summary>
        private TestDetail _testdetail;

        /// <summary>
        /// Holds class names built by DbSchclass.ClassToString. The save paths turn the selected
        /// text back into a class id with DbSchclass.GetClassId, so the two must match. It may also
        /// hold "Alle" (see ClassSpinnerFill).
        /// </summary>
        private Spinner _classtypeSpinner;
        /// <summary>
        /// The selected position is stored as the status code (TestStatus, "state", "status"), so
        /// the order of PortableConstants.TestStatuses fixes what each code means.
        /// </summary>
        private Spinner _teststatusesSpinner;
        /// <summary>
        /// Null until a student is picked or loaded in edit mode. ClassSpinnerFill sets it back to
        /// null when the picked student has no classes, and every save path checks it first.
        /// </summary>
        private Student _selecteStudent;

        private Button _selectStudentButton;

        #endregion

        #region Standart Methoden

        /// <summary>
        /// Sets up the views and then fills them from the Intent extras. In edit mode the status
        /// spinner must already have its adapter before SetSelection picks the stored status.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.pt_write);

            // The toolbar becomes the action bar, so the items added in OnCreateOptionsMenu appear
            // on it.
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            try
            {
                // The extras arrive as strings and are parsed here. A bad or missing test id calls
                // Finish.
                if (!int.TryParse(Intent.GetStringExtra("testid"), out _testid))
                {
                    Finish();
                }
                else
                {
                    _test = DbTest.GetTestById(_testid);
                }

                if (!int.TryParse(Intent.GetStringExtra("isedit"), out _isedit))
                {
                    _isedit = 0;
                }

                #region Fields

                _selectStudentButton = FindViewById<Button>(Resource.Id.selectStudentButton);
                _selectStudentButton.Click += _selectStudentButton_Click;

                _classtypeSpinner = FindViewById<Spinner>(Resource.Id.classSpinner);

                _teststatusesSpinner = FindViewById<Spinner>(Resource.Id.teststatusSpinner);
                // Filled in both modes. In add mode the class spinner stays empty until a student
                // is picked.
                _teststatusesSpinner.Adapter = new ArrayAdapter<string>(this,
                    Android.Resource.Layout.SimpleSpinnerDropDownItem,
                    PortableConstants.TestStatuses);

                #endregion

                // Edit mode: the student and class come from the stored test detail and cannot be
                // changed; only the status can.
                if (_isedit == 1)
                {
                    if (!int.TryParse(Intent.GetStringExtra("testdetailid"), out _testdetailid))
                    {
                        // The early finish is logged with a location tag and the user name.
                        var moreInfo = new Dictionary<string, string>
                        {
                            {"Location:", "WriteTextActivity.OnCreate1"},
                            {"Username", AppSettings.UserName}
                        };
                        Analytics.TrackEvent("Finished Activity", moreInfo);

                        Finish();
                    }
                    else
                    {
                        _testdetail = DbTest.GetTestDetailById(_testdetailid);
                    }

                    // The student button shows "name, surname" and is disabled, so the edited row
                    // keeps its student.
                    _selecteStudent = DbStudent.GetStudentById(_testdetail.StudentId);
                    var name = _selecteStudent.StudentName + ", " + _selecteStudent.StudentSurname;
                    _selectStudentButton.Text = name;
                    _selectStudentButton.Enabled = false;

                    // TestStatus is used directly as the spinner position, the same mapping
                    // SaveLesson uses when it writes the status back.
                    _teststatusesSpinner.SetSelection(_testdetail.TestStatus);

                    _classtypeSpinner.Enabled = false;

                    // Looks up the detail's student class and finds the entry among the student's
                    // classes with the same StudentClassId. The spinner then gets a one-item list
                    // with that class's name.
                    var sclass = Portable.ORM.Db.DbStudentClass.GetStudentClasses(_selecteStudent.StudentId).Find(x =>
                        x.StudentClassId == DbStudentClass.GetStudentClass(_testdetail.StudentClassId)
                            ?.StudentClassId);
                    var clz = new List<StudentClass>();
                    clz.Add(sclass);
                    var clzstr = clz?.Select(cls => DbSchclass.ClassToString(cls.ClassId)).ToList();
                    _classtypeSpinner.Adapter =
                        new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, clzstr);

                    // The title shows that an existing entry is being changed.
                    Title = " Bearbeiten";
                }
            }
            catch (Exception ex)
            {
                // Any exception during setup is reported to AppCenter Crashes with a location tag
                // and the user name, and the activity stays open.
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                  {"Location:", "WriteTextActivity.OnCreate"},
                  {"Username", AppSettings.UserName}
                });
            }
        }

        /// <summary>
        /// Back asks whether to save. "Nein" closes without saving. "Ja" runs the same checks as
        /// the toolbar edit item and then saves. The "Nein" of each later confirmation dialog
        /// leaves the activity open.
        /// </summary>
        public override void OnBackPressed()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetMessage("Möchten Sie den Datensatz speichern?");
            alert.SetNegativeButton("Nein", (senderAlert, args2) =>
            {
                Finish();
            });

            alert.SetPositiveButton("Ja", (senderAlert, args2) =>
            {
                // Without a student nothing can be saved; the message is shown and the activity
                // stays open.
                if (_selecteStudent == null)
                {
                    MyDialog md = new MyDialog(this, "Es wurde kein Kunden ausgewählt!");
                    md.ShowDialog();
                    return;
                }

                // Type 1 with no return number needs confirmation. The return keeps the date check
                // below from running too.
                if ((_test.TestType == 1) && (string.IsNullOrEmpty(_selecteStudent.StudentRuck)))
                {
                    AlertDialog.Builder alert2 = new AlertDialog.Builder(this);
                    alert2.SetTitle("Dieser Kunden hat keine Rücklaufnummer!");
                    alert2.SetMessage("Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?");
                    alert2.SetPositiveButton("Ja", (senderAlert2, args22) =>
                    {
                        SaveLesson();
                    });

                    alert2.SetNegativeButton("Nein", (senderAlert2, args22) =>
                    {
                        return;
                    });
                    alert2.Create().Show();
                    return;
                }

                // Type 1 with a return date: if the test date is within a year of that date, it
                // saves at once; otherwise the user must confirm. A type 1 student with a return
                // number but no date falls through to the unchecked SaveLesson at the end.
                if ((_test.TestType == 1) &&
                    (_selecteStudent.StudentRuckDate != null))
                {
                    if (!_test.DateTime.MoreThanAYear(_selecteStudent.StudentRuckDate))
                    {
                        SaveLesson();
                    }
                    else
                    {
                        AlertDialog.Builder alert2 = new AlertDialog.Builder(this);
                        alert2.SetTitle("Rücklaufnummer ist abgelaufen!");
                        alert2.SetMessage("Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?");
                        alert2.SetPositiveButton("Ja", (senderAlert2, args22) => { SaveLesson(); });

                        alert2.SetNegativeButton("Nein", (senderAlert2, args22) => { return; });
                        alert2.Create().Show();
                    }

                    return;
                }

                // Type 0: the selected class name maps to a class id, then to the student's class
                // entry, whose StudentClassId is used to look up a passed theory test.
                if (_test.TestType == 0)
                {
                    var theorytest =
                        DbTest.GetStudentSuccessfulTheoryTest(_selecteStudent.StudentId,
                            DbStudentClass.GetStudentClassById(_selecteStudent.StudentId,
                                DbSchclass.GetClassId(_classtypeSpinner.SelectedItem.ToString())).StudentClassId);


                    // With a passed theory test, it saves directly when the test date is within a
                    // year of it; otherwise the user must confirm.
                    if (theorytest != null)
                    {
                        if (!_test.DateTime.MoreThanAYear(theorytest.DateTime))
                        {
                            SaveLesson();
                        }
                        else
                        {
                            AlertDialog.Builder alert2 = new AlertDialog.Builder(this);
                            alert2.SetTitle("Mehr als ein Jahr ist vergangen seit der Kunden die " +
                                            "Theorie-Prüfung bestanden hat!");
                            alert2.SetMessage("Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?");
                            alert2.SetPositiveButton("Ja", (senderAlert2, args22) => { SaveLesson(); });

                            alert2.SetNegativeButton("Nein", (senderAlert2, args22) => { return; });
                            alert2.Create().Show();
                        }
                    }
                    else
                    {
                        // With no passed theory test, the class id of the selected class decides
                        // whether the test may go ahead anyway.
                        var studentClass = DbStudentClass.GetStudentClassById(_selecteStudent.StudentId,
                            DbSchclass.GetClassId(_classtypeSpinner.SelectedItem.ToString()));

                        var pZid = studentClass.ClassId;

                        // Class ids 12, 15 and 18, and students with Aufstieg set to 1, need no
                        // theory test. Only the return date is checked, and a student with no
                        // return date saves at once.
                        if ((pZid == 12) || (pZid == 15) || (pZid == 18) || (_selecteStudent.Aufstieg == 1))
                        {
                            if (_selecteStudent.StudentRuckDate != null)
                            {
                                if (!_test.DateTime.MoreThanAYear(_selecteStudent.StudentRuckDate))
                                {
                                    SaveLesson();
                                }
                                else
                                {
                                    AlertDialog.Builder alert2 = new AlertDialog.Builder(this);
                                    alert2.SetTitle("Rücklaufnummer ist abgelaufen!");
                                    alert2.SetMessage("Sind Sie sicher, dass Sie diesen Kunden zur " +
                                                      "Liste hinzufügen möchten?");
                                    alert2.SetPositiveButton("Ja",
                                        (senderAlert2, args22) => { SaveLesson(); });
                                    alert2.SetNegativeButton("Nein", (senderAlert2, args22) => { return; });

                                    alert2.Create().Show();
                                }
                            }
                            else
                            {
                                SaveLesson();
                            }
                        }
                        else
                        {
                            // For other classes the user must confirm the missing theory test. A
                            // "Ja" still runs the return-date check, which can bring up a second
                            // confirmation.
                            AlertDialog.Builder alert2 = new AlertDialog.Builder(this);
                            alert2.SetTitle("Dieser Kunden hat die Theorieprüfung noch nicht bestanden!");
                            alert2.SetMessage("Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?");
                            alert2.SetPositiveButton("Ja", (senderAlert2, args22) =>
                            {
                                if (_selecteStudent.StudentRuckDate != null)
                                {
                                    if (!_test.DateTime.MoreThanAYear(_selecteStudent.StudentRuckDate))
                                    {
                                        SaveLesson();
                                    }
                                    else
                                    {
                                        AlertDialog.Builder alert3 = new AlertDialog.Builder(this);
                                        alert3.SetTitle("Rücklaufnummer ist abgelaufen!");
                                        alert3.SetMessage("Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen " +
                                                          "möchten?");
                                        alert3.SetPositiveButton("Ja", (senderAlert3, args23) => { SaveLesson(); });
                                        alert3.SetNegativeButton("Nein", (senderAlert3, args23) => { return; });

                                        alert3.Create().Show();
                                    }
                                }
                                else
                                {
                                    SaveLesson();
                                }
                            });
                            alert2.SetNegativeButton("Nein", (senderAlert2, args22) =>
                            {
                            });
                            alert2.Create().Show();
                        }
                    }


                    // Stops type 0 from reaching the unchecked save below; every type 0 save
                    // happens inside the branches above.
                    return;
                }

                // Reached for test types other than 0 and 1, and for type 1 students with a return
                // number but no return date.
                SaveLesson();
            });

            alert.Create().Show();
        }

        /// <summary>
        /// Opens the student list with the extra "rowcklikable" set to "false". Request code 0 is
        /// the one OnActivityResult handles.
        /// </summary>
        private void _selectStudentButton_Click(object sender, EventArgs e)
        {
            Intent studentActivity = new Intent(this, typeof(StudentActivity));
            studentActivity.PutExtra("rowcklikable", "false");
            StartActivityForResult(studentActivity, 0);
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Writes the change locally and queues it for upload, then closes the activity. Edit mode
        /// updates one row. Add mode creates one row per chosen student class.
        /// </summary>
        private void SaveLesson()
        {
            if (_selecteStudent == null)
            {
                MyDialog md = new MyDialog(this, "Es wurde kein Kunden ausgewählt!");
                md.ShowDialog();
                return;
            }

            // The queue entry built below is an "updatestatus" call carrying the detail id and the
            // new state.
            if (_isedit == 1)
            {
                // Serialized to JSON and then lowercased as a whole, so letters in both names and
                // values are sent in lower case.
                UploadParameters[] testParameters =
                    new UploadParameters[]
                    {
                      new UploadParameters
                      {
                        id = _testdetail.TestDetailId.ToString(),
                        state = _teststatusesSpinner.SelectedItemPosition.ToString(),
                      }
                    };

                _testdetail.TestStatus = (short)_teststatusesSpinner.SelectedItemPosition;

                // Queue entries are found by controller, function and OriginalTableId. Setting
                // OriginalTableId to the detail id is what lets a later edit of the same row find
                // this entry.
                var tstUpdate = new ToUpload
                {
                    Text = _test.TestId.ToString(),
                    StudentId = _selecteStudent.StudentId,
                    Type = _test.TestType.ToString(),
                    OriginalTableId = _testdetail.TestDetailId,
                    IsFailed = false,
                    Parameter = JsonConvert.SerializeObject(testParameters).ToLower(),
                    Controller = "testpt",
                    Function = "updatestatus",
                    DateTime = _test.DateTime,
                    Bemerkung = _selecteStudent.ToString()
                };

                //If an update is already queued, it is replaced; otherwise a new one is queued.
                var existingTstUpdate = DbToUpload.GetToUploadByOriginalId("testpt", "updatestatus",
                    _testdetail.TestDetailId);

                //If an existing insert has not been executed yet, do the Update
                var existingTstInsert =
                    DbToUpload.GetToUploadByOriginalId("testpt", "insertstudentsfortp", _testdetail.TestDetailId);
                // An update already queued for this row is overwritten by giving the new entry its
                // Id. If the row's insert is still queued, that insert is rewritten with the new
                // status and no update is queued. Only when neither exists is a new update entry
                // inserted.
                if (existingTstUpdate != null)
                {
                    tstUpdate.Id = existingTstUpdate.Id;
                    DbRepository.GetInstance().Update(tstUpdate);
                }
                //If the insert has already been made, change the insert and do not perform an update
                else if (existingTstInsert != null)
                {
                    // The insert entry keeps its Id and function. Its parameters are rebuilt in
                    // the insert shape (student id, class id, status), the same shape add mode
                    // uses.
                    tstUpdate.Id = existingTstInsert.Id;
                    tstUpdate.Function = "insertstudentsfortp";

                    testParameters = new UploadParameters[]
                    {
                      new UploadParameters()
                      {
                        id = _selecteStudent.StudentId.ToString(),
                        cls = Portable.ORM
                          .Db.DbStudentClass.GetStudentClass(_testdetail.StudentClassId).ClassId.ToString(),
                        status = _teststatusesSpinner.SelectedItemPosition.ToString()
                      }
                    };

                    tstUpdate.Parameter = JsonConvert.SerializeObject(testParameters).ToLower();

                    DbRepository.GetInstance().Update(tstUpdate);
                }
                else
                {
                    DbRepository.GetInstance().Insert(tstUpdate);
                }

                // The local test detail is saved with the new status in all three queue cases.
                DbRepository.GetInstance().Update(_testdetail);
            }
            else
            {
                // Add mode: the student classes are collected first, then one TestDetail is
                // created for each.
                List<TestDetail> testdetails = new List<TestDetail>();

                List<StudentClass> stdClasses = new List<StudentClass>();

                string classname = _classtypeSpinner.SelectedItem.ToString();

                // "Alle", compared case-insensitively, expands to every class of the student.
                // ClassSpinnerFill offers it only for type 1 tests when the student has more than
                // one class.
                if (classname.ToLower() == "alle")
                {
                    stdClasses.AddRange(DbStudentClass.GetStudentClasses(_selecteStudent.StudentId));
                }
                else
                {
                    // A single class is found by mapping its name to a class id and searching all
                    // of the student's class entries for that id.
                    int clsid = DbSchclass.GetClassId(classname);
                    var stdClassesAll = DbStudentClass.GetAllStudentClasses(_selecteStudent.StudentId);
                    stdClasses.Add(stdClassesAll?.Find(x => x.ClassId == clsid));
                }

                // Each row takes its id from DbTest.GetNextTestDetailId, and that call is made
                // after the previous row has been inserted. Rows start unsynced and carry the
                // current teacher's id as a string.
                foreach (var cls in stdClasses)
                {
                    TestDetail td = new TestDetail()
                    {
                        TestDetailId = DbTest.GetNextTestDetailId(),
                        StudentId = _selecteStudent.StudentId,
                        TestType = _test.TestType,
                        DateTime = _test.DateTime,
                        Synced = false,
                        TeacherId = DbTeacher.GetCurrenTeacher().TeacherId.ToString(),
                        TestStatus = (short)_teststatusesSpinner.SelectedItemPosition,
                        TestId = _testid,
                        StudentClassId = cls.StudentClassId
                    };
                    // The row is saved locally first; its queue entry is built in the second loop.
                    DbRepository.GetInstance().Insert(td);
                    testdetails.Add(td);
                }

                // Queues one "insertstudentsfortp" entry per new row, with OriginalTableId set to
                // that row's id. This is how a later edit finds a pending insert and rewrites it.
                foreach (TestDetail td in testdetails)
                {
                    UploadParameters[] testParameters =
                        new UploadParameters[]
                        {
                      new UploadParameters
                      {
                        // The class is sent as the class id behind the row's StudentClassId, not
                        // as the StudentClassId itself.
                        id = _selecteStudent.StudentId.ToString(),
                        cls = DbStudentClass.GetStudentClass(td.StudentClassId).ClassId.ToString(),
                        status = _teststatusesSpinner.SelectedItemPosition.ToString(),
                      }
                        };

                    ToUpload tstInsert = new ToUpload
                    {
                        Text = _test.TestId.ToString(),
                        StudentId = _selecteStudent.StudentId,
                        Type = _test.TestType.ToString(),
                        OriginalTableId = td.TestDetailId,
                        IsFailed = false,
                        Parameter = JsonConvert.SerializeObject(testParameters).ToLower(),
                        Controller = "testpt",
                        Function = "insertstudentsfortp",
                        DateTime = _test.DateTime,
                        Bemerkung = _selecteStudent.ToString()
                    };
                    DbRepository.GetInstance().Insert(tstInsert);
                }
            }

            // Both modes close after saving. Only the no-student guard above leaves the activity
            // open.
            Finish();
        }

        /// <summary>
        /// Handles the result of the student picker started with request code 0. A cancelled pick
        /// leaves the current selection unchanged.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                if (requestCode == 0)
                {
                    // The student id comes back as a string extra and is parsed with int.Parse.
                    _selecteStudent = DbStudent.GetStudentById(int.Parse(data.GetStringExtra("studentid")));
                    var name = _selecteStudent.StudentName + ", " + _selecteStudent.StudentSurname;
                    _selectStudentButton.Text = name;

                    // The class list is rebuilt for the newly picked student. With no classes the
                    // spinner is emptied and disabled, and the pick is not kept.
                    ClassSpinnerFill(_selecteStudent.StudentId, _test.TestType);
                }
            }
        }

        /// <summary>
        /// Fills the class spinner from the student's classes. Example: a student with two classes
        /// gets "Alle" followed by both names for a type 1 test, and just the two names for a type
        /// 0 test. A student with one class never gets "Alle". With no classes the spinner is
        /// emptied and disabled, and the selected student is cleared, so saving is refused until
        /// another student is picked.
        /// </summary>
        private void ClassSpinnerFill(int stdid, long testtype)
        {
            var clzs = DbStudentClass.GetStudentClasses(stdid);
            if ((clzs != null) && (clzs.Count > 0))
            {
                List<string> clzstr = clzs.Select(cls => DbSchclass.ClassToString(cls.ClassId)).ToList();

                if ((testtype == 1) && (clzstr.Count > 1))
                {
                    clzstr.Insert(0, "Alle");
                }

                _classtypeSpinner.Adapter =
                    new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem,
                        clzstr);
                _classtypeSpinner.Enabled = true;
            }
            else
            {
                _classtypeSpinner.Adapter =
                    new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem,
                        new List<string>());
                _classtypeSpinner.Enabled = false;
                _selecteStudent = null;
            }
        }

        #endregion

        #region Toolbar Buttonfocus

        /// <summary>
        /// Inflates the toolbar menu and keeps the edit item, which triggers the save, always
        /// visible.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbarmenu, menu);
            var item = menu.FindItem(Resource.Id.menu_edit);
            item.SetShowAsAction(ShowAsAction.Always);
            return base.OnCreateOptionsMenu(menu);
        }


        /// <summary>
        /// The edit item saves through the same checks as the "Ja" answer of the Back dialog, in
        /// the same order. Returning true marks the item as handled, also when a message or
        /// confirmation is shown instead of saving.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            //Button 1
            if (item.ItemId == Resource.Id.menu_edit)
            {
                if (_selecteStudent == null)
                {
                    MyDialog md = new MyDialog(this, "Es wurde kein Kunden ausgewählt!");
                    md.ShowDialog();
                    return true;
                }

                // Type 1 with no return number: a "Ja" saves, and a "Nein" does nothing, leaving
                // the activity open.
                if ((_test.TestType == 1) && (string.IsNullOrEmpty(_selecteStudent.StudentRuck)))
                {
                    AlertDialog.Builder alert2 = new AlertDialog.Builder(this);
                    alert2.SetTitle("Dieser Kunden hat keine Rücklaufnummer!");
                    alert2.SetMessage("Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?");
                    alert2.SetPositiveButton("Ja", (senderAlert2, args22) =>
                    {
                        SaveLesson();
                    });

                    alert2.SetNegativeButton("Nein", (senderAlert2, args22) =>
                    {
                        ;
                    });
                    alert2.Create()?.Show();
                    return true;
                }

                // Same one-year rule on the return date as in OnBackPressed. A type 1 student with
                // a return number but no date goes to the final else and saves unchecked.
                if ((_test.TestType == 1) &&
                    (_selecteStudent.StudentRuckDate != null))
                {
                    if (!_test.DateTime.MoreThanAYear(_selecteStudent.StudentRuckDate))
                    {
                        SaveLesson();
                    }
                    else
                    {
                        AlertDialog.Builder alert2 = new AlertDialog.Builder(this);
                        alert2.SetTitle("Rücklaufnummer ist abgelaufen!");
                        alert2.SetMessage("Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?");
                        alert2.SetPositiveButton("Ja", (senderAlert2, args22) => { SaveLesson(); });

                        alert2.SetNegativeButton("Nein", (senderAlert2, args22) => { ; });
                        alert2.Create()?.Show();
                    }

                    return true;
                }

                // Type 0 uses the theory test for the class selected in the spinner, looked up
                // through the same chain of class name, class id and StudentClassId.
                if (_test.TestType == 0)
                {
                    var theorytest =
                        DbTest.GetStudentSuccessfulTheoryTest(_selecteStudent.StudentId,
                            DbStudentClass
                                .GetStudentClassById(_selecteStudent.StudentId,
                                    DbSchclass.GetClassId(_classtypeSpinner.SelectedItem.ToString())).StudentClassId);

                    if (theorytest != null)
                    {
                        if (!_test.DateTime.MoreThanAYear(theorytest.DateTime))
                        {
                            SaveLesson();
                        }
                        else
                        {
                            AlertDialog.Builder alert2 = new AlertDialog.Builder(this);
                            alert2.SetTitle("Mehr als ein Jahr ist vergangen seit der Kunden die " +
                                            "Theorie-Prüfung bestanden hat!");
                            alert2.SetMessage("Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?");
                            alert2.SetPositiveButton("Ja", (senderAlert2, args22) => { SaveLesson(); });

                            alert2.SetNegativeButton("Nein", (senderAlert2, args22) => { return; });
                            alert2.Create()?.Show();
                        }
                    }
                    else
                    {
                        var studentClass = DbStudentClass.GetStudentClassById(_selecteStudent.StudentId,
                            DbSchclass.GetClassId(_classtypeSpinner.SelectedItem.ToString()));

                        var pZid = studentClass.ClassId;

                        // Class ids 12, 15 and 18, and Aufstieg set to 1, bypass the theory-test
                        // requirement; only the return date is checked.
                        if ((pZid == 12) || (pZid == 15) || (pZid == 18) || (_selecteStudent.Aufstieg == 1))
                        {
                            if (_selecteStudent.StudentRuckDate != null)
                            {
                                if (!_test.DateTime.MoreThanAYear(_selecteStudent.StudentRuckDate))
                                {
                                    SaveLesson();
                                }
                                else
                                {
                                    AlertDialog.Builder alert2 = new AlertDialog.Builder(this);
                                    alert2.SetTitle("Rücklaufnummer ist abgelaufen!");
                                    alert2.SetMessage("Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?");
                                    alert2.SetPositiveButton("Ja", (senderAlert2, args22) => { SaveLesson(); });
                                    alert2.SetNegativeButton("Nein", (senderAlert2, args22) => { return; });

                                    alert2.Create()?.Show();
                                }
                            }
                            else
                            {
                                SaveLesson();
                            }
                        }
                        else
                        {
                            // For other classes without a passed theory test the user must
                            // confirm, and a "Ja" still runs the return-date check.
                            AlertDialog.Builder alert2 = new AlertDialog.Builder(this);
                            alert2.SetTitle("Dieser Kunden hat die Theorieprüfung noch nicht bestanden!");
                            alert2.SetMessage("Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?");
                            alert2.SetPositiveButton("Ja", (senderAlert2, args22) =>
                            {
                                if (_selecteStudent.StudentRuckDate != null)
                                {
                                    if (!_test.DateTime.MoreThanAYear(_selecteStudent.StudentRuckDate))
                                    {
                                        SaveLesson();
                                    }
                                    else
                                    {
                                        AlertDialog.Builder alert3 = new AlertDialog.Builder(this);
                                        alert3.SetTitle("Rücklaufnummer ist abgelaufen!");
                                        alert3.SetMessage("Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?");
                                        alert3.SetPositiveButton("Ja", (senderAlert3, args23) => { SaveLesson(); });
                                        alert3.SetNegativeButton("Nein", (senderAlert3, args23) => { return; });

                                        alert3.Create()?.Show();
                                    }
                                }
                                else
                                {
                                    SaveLesson();
                                }
                            });
                            alert2.SetNegativeButton("Nein", (senderAlert2, args22) => { });
                            alert2.Create()?.Show();
                        }
                    }
                }
                else
                {
                    // Other test types save without checks.
                    SaveLesson();
                }

                return true;
            }

            // Items other than the edit item are left to the base handling.
            return base.OnOptionsItemSelected(item);
        }

        #endregion
    }
}
