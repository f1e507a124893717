/*
 * Offers the follow-up entries for a given start time and teacher: a lesson, an exam, a payment or
 * a note. Construction matches NewEventClick: the start time is rounded down to a five-minute
 * step, the teacher falls back to the current one, and the parameterless constructor logs and
 * relaunches the app. SetupDialog inflates the layout and shows the payment row only when the user
 * has the "make-payment" permission. Each row opens its fragment with the same start time, refresh
 * callback and teacher, then dismisses this sheet.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DraneLia.Fragments.BottomSheetFragmants;
using DraneLia.Library.Other;
using Google.Android.Material.BottomSheet;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace DraneLia.Fragments.EventFragments
{
    [Activity(Label = "NewLeistungClick")]
    public class NewLeistungClick : BottomSheetDialogFragment
    {
        private DateTime _startDate;
        private Context context;
        private Teacher _teacher;
        Action RefreshCallBack = () => { };

        public NewLeistungClick(Android.Content.Context cont, DateTime date, Action Refresh, Teacher teacher = null)
        {
            context = cont;
            // Rounds down to a five-minute step; 9:58 gives 58 % 5 = 3 and becomes 9:55.
            _startDate = date.AddMinutes(-(date.Minute % 5));
            RefreshCallBack = Refresh;

            // Uses the current teacher from the database when none is passed.
            _teacher = teacher ?? DbTeacher.GetCurrenTeacher();

        }
        public NewLeistungClick()
        {
            //Logging Error
            Analytics.TrackEvent("NewLeistungClick() consturction called",
                new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() },
                    { "Location", "NewLeistungClick()" } });

            // Context is unset here, so the restart works through the application context.
            RestartApp();
        }

        /// <summary>
        /// Posts the relaunch to the main looper from a background task. The new task replaces the
        /// existing one, since ClearTask takes effect together with NewTask.
        /// </summary>
        private void RestartApp()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    var appContext = global::Android.App.Application.Context;
                    var intent = appContext.PackageManager
                        .GetLaunchIntentForPackage(appContext.PackageName);

                    intent.AddFlags(ActivityFlags.ClearTask);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.NewTask);

                    global::Android.App.Application.Context.StartActivity(intent);
                });

                Analytics.TrackEvent("AppRestarted NewLeistungClick",
                    new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() } });
            });
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Registers the caller's activity with the plugins before the sheet is shown. A failure,
        /// such as context being null, is swallowed, and the base view is returned.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                CrossCurrentActivity.Current.Init(((Activity)context), savedInstanceState);
                UserDialogs.Init(((Activity)context));
            }
            catch
            {
            }

            return base.OnCreateView(inflater, container, savedInstanceState);

        }

        public override void SetupDialog(Dialog dialog, int style)
        {
            base.SetupDialog(dialog, style);

            // Without a context, left unset by the parameterless constructor, the dialog gets no
            // content.
            if (context == null) { return; }


            View contentView = null;
            contentView = View.Inflate(context, Resource.Layout.leistung_fragment, null);
            UserDialogs.Init(((Activity)context));

            try
            {
                var _icClose = contentView.FindViewById<ImageView>(Resource.Id.icClose);
                var FahrstundeRow = contentView.FindViewById<RelativeLayout>(Resource.Id.FahrstundeRow);
                var PrufungenRow = contentView.FindViewById<RelativeLayout>(Resource.Id.PrufungenRow);
                var ZahlungRow = contentView.FindViewById<RelativeLayout>(Resource.Id.ZahlungRow);

                // Hides the payment row for users without the permission, so its handler is never
                // reached for them.
                if (!DbUserPermissions.UserCan("make-payment"))
                {
                    ZahlungRow.Visibility = ViewStates.Gone;
                }
                else
                {
                    ZahlungRow.Visibility = ViewStates.Visible;
                }

                var BemerkungRow = contentView.FindViewById<RelativeLayout>(Resource.Id.BemerkungRow);

                //Events here
                _icClose.Click += CloseBtn_Click;
                FahrstundeRow.Click += Fahrstunde_Click;
                PrufungenRow.Click += PrufungenRow_Click;
                ZahlungRow.Click += ZahlungRow_Click;
                BemerkungRow.Click += BemerkungRow_Click;
            }
            catch (Exception ex)
            {
                // An exception stops the wiring, but the content view is still set below, so the
                // sheet can open with some rows not wired.
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Location", "NewEventFragment.OnCreate" },
                { "Line", StaticGlobalHelper.GetLineNumber(ex).ToString() } });
            }
            dialog.SetContentView(contentView);
        }

        private void Fahrstunde_Click(object sender, EventArgs e)
        {
            FahrstundeFragment bottomSheetStep = new FahrstundeFragment(context, _startDate, RefreshCallBack, _teacher);

            // Unlike NewEventClick, no duration is passed here, so FahrstundeFragment keeps its
            // own value.
            bottomSheetStep._isFahrstunde = true;
            bottomSheetStep.SetStyle(DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogTheme);
            bottomSheetStep.Show(((FragmentActivity)context).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }

        private void BemerkungRow_Click(object sender, EventArgs e)
        {
            // Cast to DialogFragment so the same SetStyle and Show calls apply to each follow-up
            // fragment.
            var c = new WriteBemerkungFragment(context, _startDate, RefreshCallBack, _teacher) as DialogFragment;
            c.SetStyle(DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogTheme);
            c.Show(((FragmentActivity)context).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }

        private void ZahlungRow_Click(object sender, EventArgs e)
        {
            var c = new WritePaymentFragment(context, _startDate, RefreshCallBack, _teacher) as DialogFragment;
            c.SetStyle(DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogTheme);
            c.Show(((FragmentActivity)context).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }

        private void PrufungenRow_Click(object sender, EventArgs e)
        {
            var c = new WriteSinglePrufungFragment(context, _startDate, RefreshCallBack, _teacher) as DialogFragment;
            c.SetStyle(DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogTheme);
            c.Show(((FragmentActivity)context).SupportFragmentManager, "modalMenu");
            CloseDialog();
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }
        /// <summary>
        /// Null-conditional, so the call is a no-op when no dialog exists.
        /// </summary>
        private void CloseDialog()
        {
            Dialog?.Dismiss();
        }


    }
}
