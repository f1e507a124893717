/*
 * Collects a handwritten signature in landscape and returns it to the calling activity. The caller
 * extra picks the confirmation text. studentStats and theorie show fixed texts and hide the
 * balance. Any other value loads the student by id and builds a lesson confirmation with a colored
 * balance from further string extras. On back press the signature is saved as a base64 string in
 * app settings under a new GUID key, and only that key goes into the result intent, together with
 * an isempty flag.
 */
using Android.Graphics;
using Android.App;
using Android.OS;
using Android.Widget;
using Xamarin.Controls;
using Android.Content;
using Android.Views;
using DraneLia.Library.Other;
using Portable.Library.Other;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Plugin.Settings;
using System;

namespace DraneLia.Activities
{
    [Activity(Label = " SignaturePadActivity", Theme = "@style/MyTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class SignaturePadActivity : Activity
    {
        private SignaturePadView _signature;
        /// <summary>
        /// Only set in the default caller branch.
        /// </summary>
        private Student _student;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.signtaturepad);

            var lin = FindViewById<LinearLayout>(Resource.Id.signaturepadlayout);
            var textView = FindViewById<TextView>(Resource.Id.must_signature_message);
            var saldoView = FindViewById<TextView>(Resource.Id.signatureTotalMoneyTv);

            var callerPage = Intent.GetStringExtra("caller");
            //Called from studentStatsActivity
            if (callerPage == "studentStats")
            {
                textView.Text = "Ich bestätige die vorab von mir kontrollierten Theorie- bzw. Fahrstunden!";
                saldoView.Visibility = ViewStates.Gone;
            }
            //Called from theorie (nachtraeglich absenzen)
            else if (callerPage == "theorie")
            {
                textView.Text = "Ich bestätige die Teilnahme am Theorie-Unterricht";
                saldoView.Visibility = ViewStates.Gone;
            }
            else
            {
                // The default branch needs the studentid, date, time, min, type, klasse and total
                // extras; studentid and total are converted from strings.
                _student = DbStudent.GetStudentById(int.Parse(Intent.GetStringExtra("studentid")));
                var date = Intent.GetStringExtra("date");
                var time = Intent.GetStringExtra("time");
                var min = Intent.GetStringExtra("min");
                var type = Intent.GetStringExtra("type");
                var klasse = Intent.GetStringExtra("klasse");

                textView.Text = "Hiermit bestätige ich, " +
                    _student.StudentName + ", " + _student.StudentSurname +
                    ", dass ich am " + date + " um " + time + " Uhr " +
                    min + " Minuten" + "\n" +
                    type + " der Klasse " + klasse +
                    " absolviert habe.";

                //Display total
                var total = Intent.GetStringExtra("total").StringToDecimal();
                // The total string is formatted for display and also converted to a number for the
                // color choice below: a negative total shows green, a positive one red and zero
                // black.
                saldoView.Text = "Saldo: " + PortableGlobalHelper.ToMoney(Intent.GetStringExtra("total"));

                //Set color
                if (total < 0)
                {
                    saldoView.SetTextColor(StaticGlobalHelper.GetColor("greentext"));
                }
                else if (total > 0)
                {
                    saldoView.SetTextColor(StaticGlobalHelper.GetColor("redtext"));
                }
                else
                {
                    saldoView.SetTextColor(Android.Graphics.Color.Black);
                }
            }

            _signature = new SignaturePadView(this)
            {
                Caption = { Text = "Unterschrift" },
                StrokeWidth = 5,
                BackgroundColor = Color.White,
                Background = { Alpha = 0 },
                StrokeColor = Color.Black,
                SignaturePrompt = { Text = "" },
                ClearLabel = { Text = "Zuruecksetzen" }
            };

            lin.AddView(_signature);
        }

        /// <summary>
        /// Replaces the default back behavior without calling base; the activity sets its result
        /// and finishes itself.
        /// </summary>
        public override void OnBackPressed()
        {
            var img = _signature.GetImage(true, true);

            //Prepare result
            var resultIntent = new Intent(this, typeof(SignaturePadActivity));
            // isempty holds the bool's ToString, "True" or "False"; the signature key is added
            // only when something was drawn.
            resultIntent.PutExtra("isempty", _signature.IsBlank.ToString());
            if (!_signature.IsBlank)
            {
                var newKey = Guid.NewGuid().ToString();
                // Storing the image in settings keeps the result intent small; the returned key is
                // the only reference to the stored image.
                CrossSettings.Current.AddOrUpdateValue(newKey, img.BitmapToBase64(), null);
                resultIntent.PutExtra("signature", newKey);
            }

            SetResult(Result.Ok, resultIntent);
            Finish();
            // Resets the orientation to portrait as this landscape activity closes.
            RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
        }
    }
}
