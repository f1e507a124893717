/*
 * Extension methods on string that check e-mail addresses and phone numbers against fixed regular
 * expressions. The URL pattern is exposed as a constant only.
 */
using System.Text.RegularExpressions;
using Microsoft.AppCenter.Crashes;

namespace Portable.Helpers
{
    /// <summary>
    /// Regular expression helpers for validation.
    /// </summary>
    public static class RegexUtilities
    {
        public const string EmailPattern = @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-0-9a-z]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";
        /// <summary>
        /// Accepts 6 to 14 digits with an optional leading plus and nothing else, so "+1234567"
        /// matches and "123 4567" does not.
        /// </summary>
        public const string PhonePattern = @"^(\+[0-9]{6,14}|[0-9]{6,14})$";
        public const string UrlPattern = @"(http|https):\/\/([\w\-_]+(?:(?:\.[\w\-_]+)+))([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])?";

        public static bool IsValidEmail(this string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;
            try
            {
                return Regex.IsMatch(email, EmailPattern, RegexOptions.IgnoreCase);
            }
            catch (System.Text.RegularExpressions.RegexMatchTimeoutException)
            {
                // A match timeout counts as an invalid address rather than an error.
                return false;
            }
        }

        public static bool IsPhoneNumber(this string number)
        {
            // Unlike IsValidEmail, a blank value passes here, so an empty phone field is not
            // reported as invalid.
            if (string.IsNullOrWhiteSpace(number))
                return true;
            return Regex.Match(number, PhonePattern).Success;
        }
    }
}
