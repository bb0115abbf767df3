/*
 * Checks the secrets file against the current user name. The file is expected to hold text of the
 * form name:hash. IsCurrentUserLicensed joins the lower-case and upper-case user name, hashes the
 * result with ValueConverter.ToHash and compares it with the text after the colon. GetLicensedUser
 * repeats that check and then returns the part before the colon, or an empty string.
 */
using Newtonsoft.Json;
using RenneVan;
using System;
using System.Data.SQLite;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace PasswordManager.Services
{
    public class LicenseChecker
    {
        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        static string _L(string _l)
        {
            return _l;
        }
        /// <summary>
        /// A missing file is read as an empty string.
        /// </summary>
        public static string ReadLicenseFile()
        {
            if (File.Exists(AppPaths.SecretsFilePath))
            {
             
                return File.ReadAllText(AppPaths.SecretsFilePath);
            }
            return "";
        }
        public static bool IsCurrentUserLicensed()
        {
            // For the user name Ann, the text passed to the hash is annANN.
            string key = System.Environment.UserName.ToLower() + System.Environment.UserName.ToUpper();

            key = ValueConverter.ToHash(key);

            string[] parts = LicenseChecker.ReadLicenseFile().Split(':');
            // Any text without exactly one colon fails the check. An empty string splits into a
            // single part, so a missing file fails here as well.
            if (2 == parts.Length)
            {
                if (parts[1] == key)
                {
                  return true;
                }
            }
            return false;
        }
        public static string GetLicensedUser()
        {
            if(LicenseChecker.IsCurrentUserLicensed())
            {
                string[] parts = LicenseChecker.ReadLicenseFile().Split(':');
                if (2 == parts.Length)
                {
                    return parts[0];
                }
            }
            return "";
        }
    }



}
