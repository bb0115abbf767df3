/*
 * Prepares the app at startup and turns any exception that escapes the UI dispatcher into a crash
 * report. Startup creates the app directories, loads settings and gives the configured service URL
 * to both the crash reporter and the feedback sender.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using RSSReader.Data;
using RenneVan;

namespace RSSReader
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            AppPaths.EnsureDirectories();
            Settings.Instance.Load();
            CrashReporter.ServiceUrl = Settings.Instance.ServiceUrl;
            FeedbackSender.ServiceUrl = Settings.Instance.ServiceUrl;
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            CrashReport log = new CrashReport("", e.Exception);
            log.app_version = AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location).Version.ToString();
            log.app_language = System.Globalization.CultureInfo.CurrentCulture.Name;
            log.api_token = Guid.Empty.ToString();
            log.app_name = RSSReader.Properties.Resources.AppCodeName;
            CrashReporter.sendLogFail(log);
            // Marking the exception handled keeps WPF from shutting the app down after the report
            // is sent.
            e.Handled = true;
        }
    }
}
