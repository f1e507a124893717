/*
 * Builds the display strings for one calendar entry: a title, a description, a combined title for
 * the calendar view, and an HH:mm time range. The constructor branches on the entry's event type.
 * For driving lessons, theory lessons and appointment requests, it looks up students, log types,
 * classes, vehicles, lessons and theory classes in the local database. Any exception is reported
 * to App Center with the stored user name. All four properties start as empty strings and keep
 * whatever had been set before the failure.
 */
using System;
using Portable.Helpers;
using Portable.ORM.Db;
using Portable.ORM.Model;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Portable.Library.Other
{
    public class PortableList
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Time { get; set; }
        public string TitleForCalendar { get; set; }


        public PortableList(Calendar calendar)
        {
            try
            {
                //Get Title and Description based on the Events
                Title = "";
                Description = "";
                Time = "";
                TitleForCalendar = "";
                var placeTitle = calendar.CalendarTitle.Split(' ');
                // Appended to most descriptions. An empty CalendarDescript adds nothing; otherwise
                // it adds " • " followed by the text.
                string postFix = string.IsNullOrEmpty(calendar.CalendarDescript) ?  "" : " • " + calendar.CalendarDescript;

                // Values without a named case fall to default, where only 100 and 101 produce
                // text. Any other value leaves everything but Time empty.
                switch ((EventTypes)calendar.EventType)
                {
                    case EventTypes.Privat:
                        Title = "Privat";
                        Description = calendar.CalendarTitle + postFix;
                        TitleForCalendar = $"({Title}) " + calendar.CalendarTitle + postFix;
                        break;
                    case EventTypes.Fahrstunde:
                        // A non-numeric StudentId parses to 0 and is looked up as 0. If no student
                        // is found, the archived label is shown.
                        int.TryParse(calendar.StudentId, out var studentId);

                        var student = DbStudent.GetStudentById(studentId);
                        if (student == null)
                        {
                            Title = "FS ist archiviert";
                        }
                        else
                            Title = student?.ToString();

                        // As in TypeToString, only the literal "0" keeps log type 0, and any other
                        // value yielding 0 becomes -1. A missing log type leaves the shortcut
                        // blank in the text.
                        int.TryParse(calendar.LogType, out int logTypeId);
                        if (calendar.LogType != "0" && logTypeId == 0)
                        {
                            logTypeId = -1;
                        }
                        var logType = DbLogType.GetLogTypeById(logTypeId);

                        int.TryParse(calendar.ClassId, out int classId);
                        // Booked entries get a check mark, plus a cart symbol when IsLog is set.
                        if (calendar.IsBooked == 1)
                        {
                            Description = $"✓ ({logType?.fl_logtype_shortcut})" + (calendar.IsLog ? " 🛒" : "") + postFix;
                            // The class part is left out only when ClassId is exactly "0". A
                            // ClassId that fails to parse is still passed to ClassToString as 0.
                            if (calendar.ClassId=="0" && classId ==0 )
                                TitleForCalendar =
                                 $"✓ {logType?.fl_logtype_shortcut}"  + (calendar.IsLog ? " 🛒" : "") + $"{Title}" + postFix;
                            else
                                TitleForCalendar =
                                    $"✓ {logType?.fl_logtype_shortcut} ({DbSchclass.ClassToString(classId)}) "+(calendar.IsLog?" 🛒":"")+$"{Title}" + postFix;
                        }
                        else
                        {
                            Description = $"({logType?.fl_logtype_shortcut})" + postFix;
                            TitleForCalendar = $"({logType?.fl_logtype_shortcut}) " + Title + postFix;
                            if (calendar.ClassId=="0"  && classId == 0)
                            {
                                TitleForCalendar = $"{logType?.fl_logtype_shortcut}"+Title + postFix;
                            }
                            else
                            TitleForCalendar = $"{logType?.fl_logtype_shortcut} ({DbSchclass.ClassToString(classId)}) " + Title + postFix;
                        }
                        // The vehicle suffix is added only when IsNullOrDefalultInt does not
                        // reject VehicleId and the vehicle exists. It goes on the same line in
                        // Description and on a new line in TitleForCalendar.
                        if (PortableGlobalHelper.IsNullOrDefalultInt(calendar.VehicleId))
                        {
                            break;
                        }
                        var vehicle = DbVehicle.GetVehicleById(calendar.VehicleId.Value);
                        if (vehicle == null)
                        {
                            break;
                        }
                        string new_string = "🚘 " + vehicle.vehicle_name;
                        Description = Description + " " + new_string;
                        TitleForCalendar = TitleForCalendar + Environment.NewLine + new_string;

                        break;
                    case EventTypes.Theoriestunde:
                        Title = "Theoriestunde";
                        Description = calendar.ClassTypes;
                        // For theory entries, CalendarId is used as the lesson id.
                        Lesson lesson = DbLesson.GetLessonByLessonId(calendar.CalendarId);
                        // Lessons with LessonFWModule 2 show a booked mark and their module. All
                        // others, including a lesson that is not found, show the calendar chapter
                        // instead.
                        if (lesson?.LessonFWModule == 2)
                        {
                            Title = (lesson.LessonIsBooked == 1 ? "✓ " : "") + Title;
                            if (!string.IsNullOrEmpty(lesson?.LessonModule))
                                Description = Description + " : Modul " + lesson?.LessonModule;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(calendar.Chapter))
                                Description = Description + " : " + calendar.Chapter;
                        }
                        TitleForCalendar = Title + " " + Description;
                        break;
                    case EventTypes.Sonstige:
                        Title = "Sonstige";
                        Description = (calendar.IsBooked == 1 ? "✓ " : "") + calendar.CalendarTitle + postFix;
                        TitleForCalendar = (calendar.IsBooked == 1 ? "✓ " : "") + $"({Title}) " + calendar.CalendarTitle + postFix;
                        break;
                    case EventTypes.Holiday:
                        Title = "Feiertag - " + calendar.CalendarTitle;
                        Description = "";
                        TitleForCalendar = Title + " " + Description;
                        break;
                    case EventTypes.Terminanfrage:
                        Title = "Terminanfrage";
                        // For requests, ClassTypes holds the theory class id. LessonGroupId 1
                        // shows "Alle"; otherwise the class group is shown, or nothing when the
                        // class is not found.
                        int.TryParse(calendar?.ClassTypes, out var theory_class_id);
                        var theoryCalss = DBTheoryClasses.GetTheoryClassById(theory_class_id);
                        if (theoryCalss?.LessonGroupId == 1)
                            Description = "Alle";
                        else
                            Description = theoryCalss?.ClassGroup ?? ""; 

                        if (!string.IsNullOrEmpty(calendar.CalendarDescript))
                            Description = Description + " • " + calendar.CalendarDescript;
                        TitleForCalendar = Title + " " + Description;
                        break;

                    default:
                        if (calendar.EventType == 100 || calendar.EventType == 101)
                        {
                            Title = calendar.CalendarTitle;
                            Description = "";
                            TitleForCalendar = calendar.CalendarTitle;
                        }
                        break;
                }
                // Both start and end must have values. A missing one throws here, is reported
                // below, and leaves Time empty.
                Time = calendar.StartDateTime.Value.ToString("HH:mm") + " - " + calendar.EndDateTime.Value.ToString("HH:mm");
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the caller still receives an object.
                Crashes.TrackError(ex,
                    new Dictionary<string, string>
                    {
                        {"UserName", AppSettings.UserName.ToString()},
                        {"Location", "Portable.ist.Portable.ist()"}
                    });
            }
        }
    }
}
