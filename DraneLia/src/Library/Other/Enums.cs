using Portable.Helpers;

namespace DraneLia.Library.Other
{
    /// <summary>
    /// Modules of a driving school as the server numbers them (Modul in Portable holds the same
    /// ids; Teorie is the school's own theory lessons, LessonFWModule Modul.Fahrschuler).
    /// </summary>
    public enum ModuleEnumaration
    {
        Teorie = 1,
        Weiterbildung = 2
    }

    /// <summary>
    /// Log types of the fee list ("gebühren") in the control tab; the student log builds the same
    /// list from the ids 8, 10 and 16.
    /// </summary>
    public enum LogTypeId
    {
        Fuhrungszeugnis = 8,
        Jugendführungszeugnis = 10,
        Referalgebuhren = 16
    }

    /// <summary>
    /// Lesson types that are not counted as a normal driving lesson when minutes are booked.
    /// </summary>
    public enum LogTypes
    {
        Bereich2 = 11,
        Trial = 12,
        Pruefung = 13
    }

    /// <summary>
    /// Log types written by the note and payment sheets (the adapters show 6 as payment and 7 as
    /// a text-only note).
    /// </summary>
    public enum LogTypesEnum
    {
        Payment = 6,
        Bemerkung = 7
    }

    /// <summary>
    /// Calendar event types of appointment requests; a theory request is stored as a request.
    /// </summary>
    public enum CalendarEventTypes
    {
        TerminanfrageTheorie = EventTypes.Terminanfrage
    }

    /// <summary>
    /// Where the app resumes after a restart (AppSettings.ResumePoint); the values are the tabs of
    /// MainTabPage.Tab.
    /// </summary>
    public enum ResumePoints
    {
        Kontrolle = 7
    }
}
