/*
 * Reads and writes per-app values under HKEY_CURRENT_USER\Software\{app}. ReadValue converts a
 * value only when it exists and has the requested registry kind, and it swallows any exception.
 * The string and double helpers build on ReadValue, and doubles are stored as text.
 */
using System;
using Microsoft.Win32;

namespace RenneVan
{
    /// <summary>
    /// The current user's registry values, kept under Software\{app name}. A value that can't be
    /// read gives the default; a failed write is ignored.
    /// </summary>
    public class ConfigStore
    {
        public static bool ReadValue<T>(RegistryHive hive, string key, string name, RegistryValueKind kind, ref T value)
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
                using (RegistryKey rk = baseKey.OpenSubKey(key))
                {
                    // A value of another kind, such as a DWORD when a string is asked for, counts
                    // as missing, and value keeps what the caller passed in.
                    if (rk != null && rk.GetValue(name) != null && rk.GetValueKind(name) == kind)
                    {
                        value = (T)Convert.ChangeType(rk.GetValue(name), typeof(T));
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static string ReadString(string app, string name)
        {
            string value = null;
            ReadValue(RegistryHive.CurrentUser, AppKey(app), name, RegistryValueKind.String, ref value);
            return value;
        }

        public static double ReadDouble(string app, string name)
        {
            string value = ReadString(app, name);
            // Both a missing value and text that does not parse give 0.
            return value == null ? 0d : ValueConverter.ToDouble(value);
        }

        public static void WriteString(string app, string name, string value)
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(AppKey(app)))
                {
                    // A null value is stored as the empty string.
                    rk.SetValue(name, value ?? "", RegistryValueKind.String);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void WriteDouble(string app, string name, double value)
        {
            // This uses the current culture's number format, and ReadDouble's parse uses the same
            // format.
            WriteString(app, name, value.ToString());
        }

        private static string AppKey(string app)
        {
            return @"Software\" + app;
        }
    }
}
