/*
 * Two email checks: a pattern test after converting the domain to its ASCII (IDN) form, and a test
 * of whether System.Net.Mail.MailAddress accepts the string.
 */
namespace RenneVan.Validators
{
    using System;
    using System.Globalization;
    using System.Net.Mail;
    using System.Text.RegularExpressions;

    public class EmailValidator {
        public static bool IsValidEmail(string email)
        {
            // Rewrites the text from the first @ onward with the domain in ASCII form.
            // IdnMapping.GetAscii throws ArgumentException on invalid labels, and the catch below
            // turns that into false.
            string DomainMapper(Match match)
            {
                IdnMapping idnMapping = new IdnMapping();
                string domainName = idnMapping.GetAscii(match.Groups[2].Value);
                return match.Groups[1].Value + domainName;
            }

            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }
            try
            {
                email = Regex.Replace(email, "(@)(.+)$", DomainMapper, RegexOptions.None, TimeSpan.FromMilliseconds(200.0));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            try
            {
                return Regex.IsMatch(email, "^[^@\\s]+@[^@\\s]+\\.[^@\\s]+$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250.0));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        public static bool IsValidMailAddress(string email)
        {
            try
            {
                // Any exception from the constructor, including one for null, yields false.
                new MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
