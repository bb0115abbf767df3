using System;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using RenneVan;
using RenneVan.AIS;

namespace Player
{
    public partial class App : Application
    {
        public static string AppName = "Player";
        public static string AppCodeName = "player";

        /// <summary>
        /// The service address (update check, activation), from the setting ServiceUrl.
        /// </summary>
        public string ServiceUrl = Player.Properties.Settings.Default.ServiceUrl;

        public LicenseStatus License = new LicenseStatus();
        public DataWork DataWork = new DataWork();
        public TestViewModel ViewModel = new TestViewModel();
        public DispatcherTimer Timer = new DispatcherTimer();

        /// <summary>
        /// The test file given as the first command-line argument.
        /// </summary>
        public string TestFile = "";
        public bool IsTestInProgress = false;
        public string AnswerLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        public double fadeAnimationTime = 0.3;

        /// <summary>
        /// -1 lifts the trial limit of 5 questions: only for a valid licence.
        /// </summary>
        public int questionLimitMode
        {
            get { return License.IsValid ? -1 : 0; }
        }

        public Version GetAppVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length > 0)
            {
                TestFile = e.Args[0];
            }
            AppLicense.GetInstance().ServerUrl = ServiceUrl;
            AppLicense.GetInstance().LicenseFilePath = FileHelper.GetDataDirectory(AppName) + "license.dat";
        }
    }
}
