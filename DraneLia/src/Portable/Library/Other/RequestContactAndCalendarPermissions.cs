/*
 * Asks for calendar or contacts permission. Each method checks the current status and, if it is
 * not granted, shows an explanation, waits for the user to dismiss it, then requests the
 * permission. The returned status is the request result. If the result has no entry for that
 * permission, the original status is returned after a "cannot continue" alert. Callers decide what
 * to do from the returned value.
 */
using Acr.UserDialogs;
using System.Threading.Tasks; 

using Plugin.Permissions.Abstractions; 
using Plugin.Permissions;

namespace Portable.Library.Other 
{
    internal class RequestContactAndCalendarPermissions {


        /// <summary>
        /// Alert title shared by both requests; the two strings below are the alert bodies.
        /// </summary>
        private readonly string NEED_ATTENTION_TO_PROCEED = "Für die Durchführung dieser Aktion ist Ihre Zustimmung erforderlich";
        private readonly string NEED_CALENDAR_PERMISSION = " Wir benötigen eine Kalender Genehmigung, um Ihre Termine zu synchronisieren.";
        private readonly string NEED_CONTACT_PERMISSION = "Wir benötigen eine Kontaktgenehmigung, um Ihre Kontaktliste zu aktualisieren.";

        public async Task<PermissionStatus> RequestCalendarPermissionAsync() {
            PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Calendar);

            // Any status other than Granted, including Denied and Unknown, leads to the
            // explanation and a new request.
            if (status != PermissionStatus.Granted) {
                await UserDialogs.Instance.AlertAsync(NEED_CALENDAR_PERMISSION, NEED_ATTENTION_TO_PROCEED, "OK");
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Calendar });

                // Without an entry in the results, status keeps the value from the check above.
                if (results.ContainsKey(Permission.Calendar))
                    status = results[Permission.Calendar];
                else
                   await UserDialogs.Instance.AlertAsync("Kalendersynchronisierung Kann nicht fortgesetzt werden, bitte versuchen Sie es ein anderes Mal", "Kontakte-Erlaubnis verweigert", "OK");
            }

            return status;
        }


        /// <summary>
        /// Same flow as the calendar request, applied to contacts.
        /// </summary>
        public async Task<PermissionStatus> RequestContactPermissionAsync() {


            PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);

            if (status != PermissionStatus.Granted) {
                await UserDialogs.Instance.AlertAsync(NEED_CONTACT_PERMISSION, NEED_ATTENTION_TO_PROCEED, "OK");
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Contacts });

                if (results.ContainsKey(Permission.Contacts))
                    status = results[Permission.Contacts];
                else
                    await UserDialogs.Instance.AlertAsync("Kontaktsynchronisierung Kann nicht fortgesetzt werden, bitte versuchen Sie es ein anderes Mal", "Kontakte-Erlaubnis verweigert", "OK");

            }

            return status;
        }
		
    }
}
