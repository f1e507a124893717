/*
 * Shared constants for the app. They include enums of numeric codes for event types, operations,
 * test types, notification types and log types, plain int constants for modules, branding and path
 * strings, and German user-facing texts. Most texts are grouped into nested classes with a Title
 * and a Message for alerts. Several enum members are aliases that share a numeric value with
 * another member. Const values are fixed at compile time, while the static string fields are built
 * when their class is first used.
 */
namespace Portable.Helpers
{
    /// <summary>
    /// Numeric event type codes. The basic types use 1 to 6 and the summary types sit at 100 and
    /// above, so the two ranges never overlap.
    /// </summary>
    public enum EventTypes
    {
        Privat = 1,
        Fahrstunde = 2,
        Theoriestunde = 3,
        Sonstige = 4,
        Holiday = 5,
        Terminanfrage = 6,

        PraktischGesamt = 100,
        Vehicle = 101,

        /// <summary>
        /// Booked lessons are the theory lessons (stored under their lesson id) and logs keep the
        /// Fahrstunde type; the calculator and extra entries are summaries that only the week view
        /// builds, and are never stored or sent. The minute totals are the practical totals (100)
        /// and the extra entries the vehicle events (101), whose raw titles the calendar shows.
        /// </summary>
        Fahrstunden = Theoriestunde,
        /// <summary>
        /// LogEvent has the same value, 2, as Fahrstunde. Enum.ToString and switch statements
        /// cannot tell aliases apart, so code must compare by value; the name printed for 2 may be
        /// either one.
        /// </summary>
        LogEvent = Fahrstunde,
        FZusatzEvent = Vehicle,
        MCalculatorEvent = PraktischGesamt,
        /// <summary>
        /// Of the alias block, PCalculatorEvent alone has a value of its own, 104, which no other
        /// member uses.
        /// </summary>
        PCalculatorEvent = 104

    }

    /// <summary>
    /// Operation codes. Edit and booking actions use 1 to 5, signature and new log use 10 and 11,
    /// and Terminanfrage uses 20. Adding members inside the gaps does not shift existing values.
    /// </summary>
    public enum Operation
    {
        New = 1,
        Edit = 2,
        Delete = 3,
        Copy = 4,
        Book = 5,

        Signiture = 10,
        NewLog = 11,
        Terminanfrage = 20
    }

    /// <summary>
    /// PraktischePrüfung is 0, the default of any TestTypes field or variable that was never
    /// assigned.
    /// </summary>
    public enum TestTypes
    {
        PraktischePrüfung = 0,
        TheoretischePrufung = 1
    }

    /// <summary>
    /// Notification is an alias for Information, so both names stand for 2 and cannot be told apart
    /// once stored.
    /// </summary>
    public enum BellNotificationType
    {
        ExternalLink = 1,
        Information = 2,
        Notification = Information,
        // The bell list opens an FSM entry's link: the entries OneSignalWrapper stores with a link.
        FSM = ExternalLink,
    }

    /// <summary>
    /// Calendar event types under the names the theory checks use.
    /// </summary>
    public enum CalendarType
    {
        /// <summary>
        /// Theorie takes its value, 3, from EventTypes.Theoriestunde. Casting an EventTypes value
        /// to CalendarType, or back, keeps the meaning, and changing Theoriestunde changes this
        /// member too.
        /// </summary>
        Theorie = EventTypes.Theoriestunde
    }

    /// <summary>
    /// Log types that run without a vehicle.
    /// </summary>
    public enum LogTypeIds
    {
        /// <summary>
        /// Log type ids 12 and 13 are kept apart from the event type codes, which stop at 6 for the
        /// basic types.
        /// </summary>
        Laufend = 12,
        BKLaufend = 13
    }

    /// <summary>
    /// Module numbers are plain int constants rather than an enum, so they compare directly with
    /// int fields without a cast.
    /// </summary>
    public static class Modul
    {
        public const int Fahrschuler = 1;
        public const int Weiterbildung = 2;
        public const int Kostentrager = 3;
    }

    /// <summary>
    /// Branding, identifier and path strings. Several of them are empty service keys or ids that
    /// must be filled in before the related features can work.
    /// </summary>
    public static class AppStrings
    {
        public const string App = "FSC";
        public const string AppstoreAppName = "zalmelin";
        public const string AppstoreAppId = "YOUR_APPSTORE_APP_ID";
        public const string OneSignalId = "YOUR_ONESIGNAL_APP_ID";
        public const string StudentActivityShortcut = "de.zalmelin.fahrschule.StudentActivity";
        public const string SyncShortcutDomain = "de.zalmelin.SyncShortcut";
        public const string AppDomain = "de.zalmelin.app";

        public const string AppName = "zalmelin";
        public const string AppNameLong = "zalmelin";

        public const string LearnAppName = "drive.buzz";

        /// <summary>
        /// Several labels come in pairs: the capitalized form and the all lower-case form of the
        /// same word. Renaming one of a pair means renaming its partner as well.
        /// </summary>
        public const string Kontrolle = "Service";
        public const string kontrolle = "service";

        public const string Fahrschuller = "Kunden";
        public const string fahrschuller = "kunden";

        /// <summary>
        /// The word for customers is written out here rather than built from Fahrschuller, so
        /// changing that constant does not change this text.
        /// </summary>
        public const string Fahrsculer_wahlen = "Kunden wählen ...";

        public const string Erfassung = "Theorie";
        public const string erfassung = "theorie";

        public const string AppCenterKeysAndroid = "YOUR_APPCENTER_ANDROID_KEY";
        public const string AppCenterKeysIos = "YOUR_APPCENTER_IOS_KEY";

        public const string Bank = "Überweisung";
        public const string bank = "überweisung";

        public const string Kasse = "Bar";
        public const string kasse = "bar";

        public const string Prefix = "FSC";

        public const string Bemerkung = "Notiz";
        public const string bemerkung = "notiz";
        public const string bemerkungen = "notizen";
        public const string Bemerkungen = "Notizen";

        public const string LeistungIcon = "🛒";

        public const string Fahrlehrern = "Benutzer";

        /// <summary>
        /// CalendarName is the compile-time value of AppName, so renaming the app renames the
        /// calendar as well.
        /// </summary>
        public const string CalendarName = AppName;
        /// <summary>
        /// A hex RGB color string, a dark gray.
        /// </summary>
        public const string CalendarColor = "#2b2b2b";

        public const string RootPath = "https://app.zalmelin.example/";
        public const string RootPathBeta = "https://beta.zalmelin.example/";
        /// <summary>
        /// Both service paths are the matching root path plus the "services/" segment, so changing
        /// a root path moves its services path too.
        /// </summary>
        public const string ServicesPath = RootPath + "services/";
        public const string ServicesPathBeta = RootPathBeta + "services/";
    }

    /// <summary>
    /// German alert texts and messages, mostly grouped as a Title and a Message per situation.
    /// </summary>
    public static class StaticStrings
    {
        /// <summary>
        /// Holds the same value as AppStrings.App but is a separate constant; changing one does not
        /// change the other.
        /// </summary>
        public const string App = "FSC";


        /// <summary>
        /// The file name of the local database. Changing it points any code that opens the database
        /// by this name at a different file.
        /// </summary>
        public const string DbName = "fsm.db3";

        #region AlertEveryoneExceptLF V1.3.5 (22)
        /// <summary>
        /// The notice that the daily minute limit has been reached.
        /// </summary>
        public const string TLimitExceed = "Ihr tägliches Minutenlimit ist erreicht.";
        #endregion
        #region SyncingCalendars V1.3.4 (21)
        /// <summary>
        /// Told to the user when contact syncing carries on in the background.
        /// </summary>
        public const string ContactsSyncOnBackground = "Die Kontaktsynchronisierung wird im Hintergrund weitergeführt.";
        /// <summary>
        /// Shown when a contact sync is started while another one is still running.
        /// </summary>
        public const string ContactsIsAlreadySynconizing = "Die Kontakte synchronisieren sich bereits";
        #endregion

        #region SomethingWentWrong 1.3.3 (20)
        /// <summary>
        /// A generic failure text that TerminanfrageHelper also returns as its error result.
        /// </summary>
        public const string SomethingWentWrong = "Das hat nicht funktioniert";
        #endregion

        #region ContactUs V1.3.1 (18)
        public static class ContactUs
        {
            public const string Title = "Kontaktinformationen";
            /// <summary>
            /// A static field rather than a const, because AppSettings.ContactEmail is not a
            /// compile-time value. The string is built once, when ContactUs is first used, and
            /// keeps the address of that moment.
            /// </summary>
            public static string Message = "Für weitere Informationen kontaktieren Sie uns unter " + AppSettings.ContactEmail;
        }
        #endregion

        #region NoMailClient V1.3.1 (18)
        public static class NoMailClient
        {
            public const string Title = "Oops!";
            /// <summary>
            /// Built once, like ContactUs.Message, with the contact address read at first use of
            /// NoMailClient. Later changes to that setting are not reflected.
            /// </summary>
            public static string Message = "Wir konnten auf ihrem Gerät keine Mail-App finden, um Ihre Anfrage zu versenden. " +
                "Bitte installieren Sie eine, falls Sie keine haben, oder senden Sie Ihre Anfrage direkt an " + AppSettings.ContactEmail;
        }
        #endregion

        #region AlertButtonNames V1.3.0 (17)
        /// <summary>
        /// Shared button captions for alert dialogs.
        /// </summary>
        public static class AlertButtonNames
        {
            public const string OK = "OK";
            public const string Continue = "Fortfahren";
            public const string Cancel = "Abbrechen";
        }
        #endregion

        public static class AlreadyBooked
        {
            public const string Title = "Achtung!";
            public const string Message = "Leistung bereits gebucht!";
        }

        public static class BegleitfahrzeugKonflikt
        {
            public const string Title = "Oops!";
            public const string Message = "Das Begleitfahrzeug ist nicht verfügbar";
        }

        public static class CalendarPermissionDenied
        {
            public const string Title = "Kalender Erlaubnis wurde verweigert!";
            /// <summary>
            /// A compile-time concatenation. The "\n" splits the text in two lines, and the
            /// settings path contains AppName as it stood at build time.
            /// </summary>
            public const string Message = "Bitte aktivieren Sie die Kalender-Berechtigung für unsere App \n" +
                                          "durch Einstellungen > " + AppStrings.AppName + " > Kalender";
        }

        public static class CalendarPermissionNeed
        {
            public const string Title = "Kalender Erlaubnis wurde verweigert!";
            public const string Message = "Zugriff auf Kalender, ist erforderlich, um fortzufahren.";
        }

        public static class CantDelete
        {
            public const string Title = "Oops!";
            public const string Message = "Diese Leistung ist bereits abgerechnet und kann nicht gelöscht oder geändert werden. Bitte löschen/ändern Sie am PC!";
        }

        public static class CantDeleteLesson
        {
            public const string Title = "Oops!";
            public const string Message = "Diese Leistung kann nicht gelöscht oder geändert werden. Bitte löschen/ändern Sie am PC!";
        }

        public static class CantDeleteLogs
        {
            public const string Title = "Achtung !";
            public const string Message = "Sie haben keine Rechte diese Leistung zu löschen!";
        }

        public static class CarRequiredForClass
        {
            public const string Title = "Oops!";
            public const string Message = "Fahrzeugzuordnung erforderlich wegen Bescheinigung!";
        }

        public static class ClasroomFull
        {
            public const string Title = "Oops!";
            public const string Message = "Alle Prüfplätze sind besetzt!";
        }

        public static class ContactsPermissionDenied
        {
            public const string Title = "Kontakte Erlaubnis wurde verweigert!";
            /// <summary>
            /// Built the same way as the calendar text, with the settings path ending at the
            /// contacts permission instead.
            /// </summary>
            public const string Message = "Bitte aktivieren Sie die Kontakte-Berechtigung für unsere App \n" +
                                          "durch Einstellungen > " + AppStrings.AppName + " > Kontakte";
        }

        public static class ContactsPermissionNeed
        {
            public const string Title = "Kontakte sind erforderlich";
            public const string Message = "Zugriff auf Kontakte, ist erforderlich, um fortzufahren.";
        }

        public static class Delete
        {
            public const string Title = "Löschen?";
            public const string Message = "Möchten Sie den Datensatz löschen?";
            /// <summary>
            /// The Delete group has two extra variants of the question: one for deleting another
            /// user's appointment and one warning that the linked service entry is deleted as well.
            /// </summary>
            public const string OthersItemMessage = "Sie versuchen, einen Termin zu löschen, der nicht Ihrer ist. Sind Sie sicher, dass Sie fortfahren möchten?";
            public const string WithLeistungMessage = "Wenn Sie diesen Termin im Terminplaner löschen, wird es automatisch auch in Leistungen gelöscht. Sind Sie sicher?";
        }

        public static class DidntPassTheory
        {
            public const string Title = "Dieser Kunden hat die Theorieprüfung noch nicht bestanden!";
            public const string Message = "Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?";
        }

        public static class EmptyFields
        {
            public const string Title = "Anmeldefehler";
            public const string Message = "Benutzername oder Passwort-Feld ist leer!";
        }

        public static class ErfasungNoRecordsFound
        {
            public const string Title = "Oops!";
            public const string Message = "Zu ausgewählten Terminen wurden keine Aufnahmen gefunden!";
        }

        public static class ErfasungNotProperClass
        {
            public const string Title = "Oops!";
            public const string Message = "Klasse nicht verfügbar!";
        }

        public static class ErfasungNotUniqueStudent
        {
            public const string Title = "Oops!";
            public const string Message = "Kunden bereits in der Liste vorhanden!";
        }

        public static class FahrzeugKonflikt
        {
            public const string Title = "Oops!";
            public const string Message = "Das Fahrzeug ist nicht verfügbar";
        }

        public static class FailedLogin
        {
            public const string Title = "Login nicht erfolgreich ausgeführt!";
            public const string Message = "Bitte überprüfen Sie Ihren Benutzernamen und Ihr Passwort!";
        }

        public static class FormNotFilled
        {
            public const string Title = "Oops!";
            public const string Message = "Das Formular ist nicht ausgefüllt!";
        }

        public static class InternetDown
        {
            public const string Title = "Internetverbindung fehlgeschlagen!";
            public const string Message = "Internetverbindung fehlgeschlagen! Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.";
        }

        public static class IsBooked
        {
            public const string Title = "Gebucht!";
            public const string Message = "Der Temin wurde erfolgreich gebucht!";
        }

        public static class IsDeleted
        {
            public const string Title = "Gelöscht!";
            public const string Message = "Der Datensatz wurde erfolgreich gelöscht!";
        }

        public static class IsSaved
        {
            public const string Title = "Gespeichert!";
            public const string Message = "Der Datensatz wurde erfolgreich gespeichert!";
        }

        public static class LehrerKonflikt
        {
            public const string Title = "Oops!";
            /// <summary>
            /// LehrerKonflikt, FahrzeugKonflikt, BegleitfahrzeugKonflikt and SchulerKonflikt each
            /// report a time clash for one kind of resource: teacher, vehicle, escort vehicle and
            /// customer.
            /// </summary>
            public const string Message = "Der Fahrlehrer hat bereits ein Termin in dieser Zeitspanne!";
        }

        public static class Loading
        {
            /// <summary>
            /// Loading has a message only and no title.
            /// </summary>
            public const string Message = "Wird geladen";
        }

        public static class LoginRolbackProblem
        {
            public const string Title = "Oops!";
            public const string Message = "Beim Anmelden ist ein Fehler aufgetreten. Für weitere Informationen wenden Sie sich bitte an den Support.";
        }

        public static class LogoutPrompt
        {
            public const string Title = "Abmelden?";
            public const string Message = "Sind Sie sicher, dass alle ihre persönlichen Daten vom Handy entfernt werden sollen?";
        }

        public static class MaintenseMode
        {
            public const string Title = "Wartungsmodus";
            public const string Message = "Wir führen derzeit einige notwendige Wartungsarbeiten durch. Bitte versuchen Sie es später noch einmal.";
        }

        public static class MakeACall
        {
            public const string Title = "Die Nummer anrufen?";
            public const string Message = "Sind Sie sicher, dass Sie diese Nummer anrufen möchten?";
        }

        public static class MinuteOver495
        {
            public const string Title = "Oops!";
            /// <summary>
            /// The 495-minute figure is written into the text. If the daily limit is changed in
            /// code, this message must be updated by hand.
            /// </summary>
            public const string Message = "Dieser Fahrlehrer wird an diesem Tag mehr als 495 Minuten haben. Sind Sie sicher, dass Sie fortfahren wollen?";
        }

        public static class NachfartConfirm
        {
            public const string Title = "Oops!";
            /// <summary>
            /// Asks for confirmation when a night drive is entered at an unusual time; the user may
            /// still continue.
            /// </summary>
            public const string Message = "Es ist nicht die richtige Zeit, um eine Nachtfahrt zu schreiben. Sind Sie sicher, dass Sie fortfahren wollen?";
        }

        public static class NoClassSelected
        {
            public const string Title = "Oops!";
            public const string Message = "Bitte wählen Sie eine Klasse aus!";
        }

        public static class NoDurationSelected
        {
            public const string Title = "Oops!";
            public const string Message = "Bitte tragen Sie die Dauer der Leistung ein!";
        }

        public static class NoFahrstundeArtSelected
        {
            public const string Title = "Oops!";
            public const string Message = "Bitte wählen Sie eine Fahrstundeart aus!";
        }

        public static class NoGoogleMaps
        {
            public const string Title = "Wir können momentan nicht navigieren!";
            public const string Message = "Bitte überprüfen Sie Ihre Google Maps";
        }

        public static class NoInternet
        {
            public const string Title = "Kein Internetzugriff!";
            public const string Message = "Bitte prüfen Sie Ihre Internetverbindung und versuchen Sie es erneut.";
        }

        public static class NoMailClientTeacher
        {
            public const string Title = "Oops!";
            public const string Message = "Wir konnten auf ihrem Gerät keine Mail-App finden, um Ihre Anfrage zu versenden!";
        }

        public static class NoPhoneApp
        {
            public const string Title = "Oops!";
            public const string Message = "Der telefonat kann nicht stattfinden weil wir auf ihrem Gerät keine Telefon-app finden konnten!";
        }

        public static class NoRucklauf
        {
            public const string Title = "Dieser Kunden hat keine Rücklaufnummer!";
            public const string Message = "Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?";
        }

        public static class NoStudentOrCarSelected
        {
            public const string Title = "Oops!";
            public const string Message = "Kunden- oder Fahrzeugfeld ist leer!";
        }

        public static class NoStudentSelected
        {
            public const string Title = "Oops!";
            public const string Message = "Es wurde kein Kunden ausgewählt!";
        }

        public static class NoStudentsFound
        {
            public const string Title = "Ihnen sind keine Kunden zugewiesen.";
            public const string Message = "Bitten Sie Ihren Administrator, Ihnen neue Kunden zuzuweisen.";
        }

        public static class NoVehicles
        {
            public const string Title = "Oops!";
            public const string Message = "In Ihrer Fahrschule sind keine Fahrzeuge konfiguriert";
        }

        public static class NoVehiclesForUser
        {
            public const string Title = "Oops!";
            public const string Message = "Ihnen sind keine Fahrzeuge zugewiesen";
        }

        public static class NoWhatsapp
        {
            public const string Title = "Leider haben wir WhatsApp bei Ihnen nicht gefunden";
            public const string Message = "Bitte überprüfen Sie, ob die WhatsApp App installiert ist.";
        }

        public static class NotFoundStudentIsArchived
        {
            public const string Title = "Oops!";
            public const string Message = "Dieser Kunden wurde nicht gefunden. Überprüfen Sie, ob er archiviert ist.";
        }

        public static class OneYearPassed
        {
            public const string Title = "Mehr als ein Jahr ist vergangen seit der Kunden die Theorie-Prüfung bestanden hat!";
            public const string Message = "Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?";
        }

        public static class OutOfWorkingHours
        {
            public const string Title = "Sind Sie sicher?";
            public const string Message = "Sie möchten einen Termin außerhalb des Arbeitskorridors einfügen.";
        }

        /// <summary>
        /// PasswordChanged has no Title. Instead it holds the prompt, the input placeholder, both
        /// button captions and the text shown when the sync is canceled.
        /// </summary>
        public static class PasswordChanged
        {
            public const string Message = "Ihr Passwort wurde geändert.";
            public const string Placeholder = "Geben Sie Ihr neues Passwort hier ein.";
            public const string CancelText = "Abbrechen";
            public const string OkText = "Anmelden";
            public const string SyncCanceled = "Diese Synchronisierung war nicht erfolgreich.";
        }

        public static class RucklaufExpired
        {
            public const string Title = "Rücklaufnummer ist abgelaufen!";
            public const string Message = "Sind Sie sicher, dass Sie diesen Kunden zur Liste hinzufügen möchten?";
        }

        public static class SameVehicle
        {
            public const string Title = "Oops!";
            public const string Message = "Das Fahrzeug und das Begleitfahrzeug können nicht dasselbe Fahrzeug sein.";
        }

        public static class SchulerKonflikt
        {
            public const string Title = "Oops!";
            public const string Message = "Der Kunden hat bereits ein Termin in dieser Zeitspanne!";
        }

        public static class SyncSuccess
        {
            public const string Title = "Info!";
            public const string Message = "Synchronisation erfolgreich.";
        }

        public static class SyncingCalendars
        {
            /// <summary>
            /// SyncingCalendars and SyncingContacts carry a title only.
            /// </summary>
            public const string Title = "Kalender-Synchronisierung";
        }

        public static class SyncingContacts
        {
            public const string Title = "Kontakt-Synchronisierung";
        }

        public static class SyncingData
        {
            /// <summary>
            /// The title and message shown while app data is syncing.
            /// </summary>
            public const string Title = "Bitte warten ...";
            public const string Message = "App-Daten werden synchronisiert";
        }

        public static class TerminIsEdited
        {
            public const string Title = "Bearbeitet!";
            public const string Message = "Der Temin wurde erfolgreich bearbeitet!";
        }

        public static class TerminIsSaved
        {
            public const string Title = "Gespeichert!";
            public const string Message = "Der Temin wurde erfolgreich gespeichert!";
        }

        public static class UnexpectedError
        {
            public const string Title = "Fehler!";
            public const string Message = "Ein unerwarteter Fehler ist aufgetreten.";
        }

        public static class UpdateAvailable
        {
            public const string Title = "Ein neues Update ist verfügbar!";
            public const string Message = "Möchten Sie die App aktualisieren?";
        }

        public static class YouAreArchive
        {
            public const string Title = "Oops!";
            /// <summary>
            /// Shown when the signed-in user has been archived and cannot use the app.
            /// </summary>
            public const string Message = "Sie können diese App nicht verwenden, da Ihr Benutzer archiviert wurde. Für weitere Informationen wenden Sie sich bitte an Ihren Geschäftsleiter.!";
        }
    }
}
