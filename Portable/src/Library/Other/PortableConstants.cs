using System.Collections.Generic;

namespace Portable.Library.Other
{
    /// <summary>
    /// Fixed choices offered by the dropdowns and dialogs of the app.
    /// </summary>
    public static class PortableConstants
    {
        /// <summary>
        /// Lesson lengths in minutes that the duration dialogs offer.
        /// </summary>
        public static List<int> MinuteTypes => new List<int> { 15, 30, 45, 60, 90, 135, 180 };

        /// <summary>
        /// Indexed by the stored test status, in the order of PortableTranslatorHelper.TestStatus.
        /// </summary>
        public static List<string> TestStatuses => new List<string> { "gemeldet", "krank", "mit Erfolg", "ohne Erfolg", "abgebrochen", "nicht erschienen" };

        /// <summary>
        /// Indexed by the test type, in the order of PortableGlobalHelper.GetPracticeType.
        /// </summary>
        public static List<string> TestTypes => new List<string> { "Praktische Prüfung", "Theoretische Prüfung" };

        /// <summary>
        /// The student log filters; the fragments switch on their lower-case text. "Termine" is position 7, the
        /// one StudentLogFragment offers "Bearbeiten"/"Buchen" for (they act on its calendar rows).
        /// </summary>
        public static List<string> FilterDropdown => new List<string> { "Gesamtübersicht", "Fahrstunden", "Zahlungen", "Theoriestunden", "Prüfungen", "Gebühren", "Notizen", "Termine" };
        public static List<string> FilterWBDropdown => new List<string> { "Gesamtübersicht", "Modul", "Termine", "Zahlungen", "Gebühren", "Notizen" };

        /// <summary>
        /// The service control filters; the fragment switches on their lower-case text.
        /// </summary>
        public static List<string> KontrolleDropdown => new List<string> { "Gesamtübersicht", "Fahrstunden", "Theoriestunden", "Zahlungen", "Gebühren", "Prüfungen", "Notizen" };
        public static List<string> KontrolleWBDropdown => new List<string> { "Gesamtübersicht", "Fahrstunden", "Theoriestunden", "Weiterbildung", "Zahlungen", "Gebühren", "Prüfungen", "Notizen" };

        /// <summary>
        /// Time zone of the driving schools, used for sunrise and sunset.
        /// </summary>
        public const string TimeZone = "Europe/Berlin";
    }
}
