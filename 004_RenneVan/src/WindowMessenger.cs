/*
 * Thin Windows helpers: sending a message to a window handle through user32 SendMessage, and
 * building a version string from the registry's CurrentVersion key.
 */
namespace RenneVan
{
    using System;
    using System.Runtime.InteropServices;

    public class WindowMessenger
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        public static void SendWindowMessage(IntPtr windowHandle, uint msg, int wParam, int lParam)
        {
            // A zero handle is skipped. SendMessage blocks until the target window has handled the
            // message, and its return value is discarded.
            if (IntPtr.Zero != windowHandle)
            {
                SendMessage(windowHandle, msg, wParam, lParam);
            }
        }
    }

    public class WinVerInfo
    {
        public static string getWindowsVersion()
        {
            try
            {
                using Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
                string currentVersion = registryKey.GetValue("CurrentVersion").ToString();
                string updateBuild = registryKey.GetValue("UBR").ToString();
                string currentBuild = registryKey.GetValue("CurrentBuild").ToString();
                // Joins the values as CurrentVersion.CurrentBuild.UBR, so 6.3, 19045 and 1234 give
                // "6.3.19045.1234".
                return currentVersion + "." + currentBuild + "." + updateBuild;
            }
            catch
            {
            }
            // Reached after any failure, including a missing key or value whose ToString call then
            // throws.
            return "0.0.0.0";
        }
    }
}
