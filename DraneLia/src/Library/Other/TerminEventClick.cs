using System;
using Android.Content;
using AndroidX.Fragment.App;
using DraneLia.Fragments.EventFragments;
using Portable.Helpers;
using Portable.ORM.Db;
using Calendar = Portable.ORM.Model.Calendar;

namespace DraneLia.Library.Other
{
    /// <summary>
    /// Opens an appointment: with a calendar entry, the detail sheet of its type; without one,
    /// New_appointment opens the sheet for a new appointment.
    /// </summary>
    public class TerminEventClick
    {
        private readonly Context _context;
        private readonly Action _refresh;

        public TerminEventClick(Context context, Calendar calendar, Action refresh)
        {
            _context = context;
            _refresh = refresh;

            if (calendar != null)
            {
                // The sheets get their own copy: a copy form marks its source unsynced, which must
                // not change the caller's list entry (a later delete would then skip the server).
                OpenEvent(Newtonsoft.Json.JsonConvert.DeserializeObject<Calendar>(Newtonsoft.Json.JsonConvert.SerializeObject(calendar)));
            }
        }

        private void OpenEvent(Calendar calendar)
        {
            AndroidX.Fragment.App.DialogFragment sheet;
            switch ((EventTypes)calendar.EventType)
            {
                case EventTypes.Fahrstunde:
                    sheet = new FahrstundeClick(_context, calendar, _refresh);
                    break;
                case EventTypes.Theoriestunde:
                    sheet = new TheoriestundeClick(_context, calendar, _refresh);
                    break;
                case EventTypes.Terminanfrage:
                    sheet = new TerminanfrageClick(_context, calendar, _refresh);
                    break;
                case EventTypes.Privat:
                case EventTypes.Sonstige:
                    sheet = new PrivateSonstigeClick(_context, calendar, _refresh);
                    break;
                default:
                    // Holidays and summary events have no detail sheet.
                    return;
            }

            Show(sheet);
        }

        /// <summary>
        /// Opens the sheet for a new appointment at the date, preset to the teacher when given.
        /// fromTimeSlot is set when the week view's empty time slot was tapped, so the date carries
        /// the slot's time; a bare day (midnight) from elsewhere gets the current time of day.
        /// </summary>
        public void New_appointment(DateTime date, int? teacherId, bool fromTimeSlot)
        {
            var teacher = teacherId.HasValue ? DbTeacher.GetAllTeachers().Find(t => t.TeacherId == teacherId.Value) : null;
            var start = !fromTimeSlot && date.TimeOfDay == TimeSpan.Zero ? date.Date + DateTime.Now.TimeOfDay : date;
            Show(new NewEventClick(_context, start, _refresh, teacher));
        }

        private void Show(AndroidX.Fragment.App.DialogFragment sheet)
        {
            sheet.SetStyle(AndroidX.Fragment.App.DialogFragment.StyleNormal, Resource.Style.CustomBottomSheetDialogFragmentTheme);
            sheet.Show(((FragmentActivity)_context).SupportFragmentManager, "modalMenu");
        }
    }
}
