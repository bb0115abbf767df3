/*
 * Runs a test player window: loading restores window state, reads the license, prepares the shared
 * data, starts a background update check, and then either loads the current test file or shows the
 * home view. Screens are panels: HideViewsExcept collapses all but one, and the Show* methods fade
 * in the one wanted and set the toolbar buttons. A test moves from ReloadTestView to the start or
 * settings view, then to StartNewTest, GotoQuestion, ShowNextQuestion and ShowPreviousQuestion,
 * and ends in FinishTest. Before the answers panel is rebuilt or grading runs,
 * RefreshCurrentQuestionSelections copies the on-screen choices into the current question. Updates
 * take three steps: one worker asks the service, a second downloads the installer and records it
 * in ConfigStore, and CheckPendingUpdate offers that installer at a later start. State shared
 * between these steps sits on the App object, reached through CurrentApp: ViewModel, DataWork,
 * Timer, TestFile and IsTestInProgress.
 */
using Player.Controls;
using Player.DataClasses;
using Player.ServiceClasses;
using Player.Windows;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;

namespace Player
{
    using RenneVan;
    using System.Collections.Specialized;
    using Microsoft.Win32;
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public enum CurrentView
        {
            WelcomeView = 0
        }

        /// <summary>
        /// Only builds the UI and hides things here; license, data and timer setup wait for
        /// MainWindow_Loaded. The welcome panel is the only thing visible until Loaded moves on to
        /// the home view or loads a file.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();
            // Passing null matches no panel, so every view is collapsed and every overlay is
            // closed before the toolbar buttons are hidden one by one.
            this.HideViewsExcept(null);

            this.ReviewButton.Visibility = Visibility.Collapsed;
            this.ResetButton.Visibility = Visibility.Collapsed;
            this.FinishButton.Visibility = Visibility.Collapsed;
            this.NavigationPanel.Visibility = Visibility.Collapsed;
            this.ActivateButton.Visibility = Visibility.Collapsed;
            this.CloseViewButton.Visibility = Visibility.Collapsed;
            this.ShowWelcomeView();
        }

        /// <summary>
        /// Runs once the window is shown. The view model and DataWork get their back-reference to
        /// this window before any file is loaded, because loading runs through DataWork.
        /// CheckPendingUpdate comes last because it may shut the application down.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = String.Concat(Player.Properties.Resources.AppTitle, " ", CurrentApp.GetAppVersion().ToString());
            CurrentApp.License = new LicenseStatus();
            // The activate button stays visible only while the freshly created license reports
            // itself invalid; OnActivateClick repeats the same check after the activation dialog.
            if (!CurrentApp.License.IsValid)
            {
                this.ActivateButton.Visibility = Visibility.Visible;
            }
            else
            {
                this.ActivateButton.Visibility = Visibility.Collapsed;
            }
            CurrentApp.DataWork.InitializeDataContext();
            CurrentApp.ViewModel.MainWindowInstance = this;
            CurrentApp.DataWork.MainWindowInstance = this;
            this.DataContext = CurrentApp.ViewModel;
            // The timer is set to one-second ticks and its handler is attached here, once.
            // StartNewTest only starts it, so running several tests does not stack Tick handlers.
            CurrentApp.Timer.Interval = new TimeSpan(0, 0, 1);
            CurrentApp.Timer.Tick += new EventHandler(Timer_Tick);
            // ReadValue returns false when the value cannot be read, and the XAML default state is
            // then kept. Otherwise the stored integer is cast back to WindowState; for example a
            // stored 2 becomes Maximized. Window_Closing writes this value under the same key and
            // value names.
            int maximized = 0;
            if (ConfigStore.ReadValue<int>(RegistryHive.CurrentUser, StringDecoder.__ds("VWSkVVViB2+K3o/hFBAJvjPzD9NAZS61MzrwjHEu8OLbBvGDqKackspVJghNR50c"), StringDecoder.__ds("if68abQGOXc="), Microsoft.Win32.RegistryValueKind.DWord, ref maximized))
            {
                this.WindowState = (WindowState)maximized;
            }

            // The update query runs on a BackgroundWorker so the network call does not block
            // loading. Its completion handler is raised on the UI thread and starts the download
            // worker.
            var worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(Worker_CheckForUpdates);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
            worker.RunWorkerAsync();

            // If TestFile already points to an existing file, that test is loaded at once;
            // otherwise the home view is shown.
            if (File.Exists(CurrentApp.TestFile))
            {
                CurrentApp.DataWork.LoadData(CurrentApp.TestFile);
            }
            else
            {
                ShowHomeView();
            }

            this.CheckPendingUpdate();
        }

        /// <summary>
        /// Saves the window state for the next start under the key and value names that
        /// MainWindow_Loaded reads. The key is created with read/write access when it does not
        /// exist yet. Minimized is saved as Normal so the window never reopens minimized; Maximized
        /// is saved as 2.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(StringDecoder.__ds("VWSkVVViB2+K3o/hFBAJvjPzD9NAZS61MzrwjHEu8OLbBvGDqKackspVJghNR50c"), true);
            if (rk == null) rk = Registry.CurrentUser.CreateSubKey(StringDecoder.__ds("VWSkVVViB2+K3o/hFBAJvjPzD9NAZS61MzrwjHEu8OLbBvGDqKackspVJghNR50c"), RegistryKeyPermissionCheck.ReadWriteSubTree);
            rk.SetValue(StringDecoder.__ds("if68abQGOXc="), (int)(WindowState.Minimized == this.WindowState ? WindowState.Normal : this.WindowState));
            rk.Close();
        }

        /// <summary>
        /// Every shared object this window uses (view model, DataWork, timer, license, test path)
        /// is reached through this cast of the running Application to App.
        /// </summary>
        public static App CurrentApp
        {
            get
            {
                return (App)Application.Current;
            }
        }

        /// <summary>
        /// Shows the intro panel while the file loads. TestFile is set before LoadData because
        /// StartNewTest later passes the same path to PrepareQuestions.
        /// </summary>
        public void OpenFile(string fileName)
        {
            this.ShowIntroView();
            CurrentApp.TestFile = fileName;
            CurrentApp.DataWork.LoadData(CurrentApp.TestFile);
        }

        /// <summary>
        /// Binds Ctrl+A to the explanation toggle and Ctrl+C to the case-study toggle through
        /// routed commands. Window_KeyUp ignores keys pressed with a modifier, so these two
        /// bindings do not clash with the plain A and C answer shortcuts. Any exception while
        /// binding is caught and ignored.
        /// </summary>
        private void KeyGestureCommandBindingHandler()
        {
            try
            {
                RoutedCommand explanationCommand = new RoutedCommand();
                explanationCommand.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control));
                this.CommandBindings.Add(new CommandBinding(explanationCommand, ExplanationButton_Click));

                RoutedCommand viewCommand = new RoutedCommand();
                viewCommand.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control));
                this.CommandBindings.Add(new CommandBinding(viewCommand, CaseStudyButton_Click));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called after a test has loaded. It rebinds the window to the shared view model, hides
        /// the intro, binds the shortcuts and builds a title such as "AppTitle 1.2 -
        /// 101&lt;separator&gt;Name". The number and its separator are left out when the number is
        /// blank after trimming.
        /// </summary>
        public void ReloadTestView()
        {
            this.DataContext = CurrentApp.ViewModel;
            HideIntroView();
            KeyGestureCommandBindingHandler();

            this.Title = Player.Properties.Resources.AppTitle + " " + CurrentApp.GetAppVersion().ToString() + " - " +
                ("" != CurrentApp.ViewModel.dataTestContext.number.Trim() ? CurrentApp.ViewModel.dataTestContext.number + StringDecoder.__ds("0gk6wgK2FeQ=") : "") +
                CurrentApp.ViewModel.dataTestContext.name;

            // The choice depends on shortDescription, yet ShowStartView displays the full
            // description. With no short description the start screen is skipped and the settings
            // view opens directly.
            if ("" != CurrentApp.ViewModel.dataTestContext.shortDescription)
                ShowStartView();
            else
                ShowSettingsView();
        }

        /// <summary>
        /// Offers an installer that an earlier run downloaded. Its version is taken from the
        /// installer's file name without the extension. If that version is not newer than the
        /// running one, or building or comparing it throws, the installer and its settings are
        /// removed.
        /// </summary>
        private void CheckPendingUpdate()
        {
            string installerPath = ConfigStore.ReadString(App.AppName, StringDecoder.__ds("FjvTgz/wbOw="));
            if (installerPath != null && File.Exists(installerPath))
            {
                try
                {
                    UpdateInfo pending = new UpdateInfo() { version = Path.GetFileNameWithoutExtension(installerPath) };
                    if (!pending.IsNewerThan(CurrentApp.GetAppVersion()))
                    {
                        ClearPendingUpdate(installerPath);
                        return;
                    }
                }
                catch (Exception)
                {
                    ClearPendingUpdate(installerPath);
                    return;
                }

                try
                {
                    // The prompt is limited to once per calendar day. Today's day number is
                    // written before the question is asked, so a "No" is not asked again until the
                    // day changes. DownloadUpdate_DoWork resets the stored day to 0, which makes
                    // the first start after a download always differ from today and show the
                    // prompt.
                    double lastPrompt = ConfigStore.ReadDouble(App.AppName, StringDecoder.__ds("f5SBm/MDO5WPaz8QQox0vA=="));
                    double today = ConversionHelper.ToDayNumber(DateTime.Now);
                    ConfigStore.WriteDouble(App.AppName, StringDecoder.__ds("f5SBm/MDO5WPaz8QQox0vA=="), today);
                    if (lastPrompt != today)
                    {
                        // On "Yes" the installer is launched and the application shuts down so the
                        // installer can replace it; any exception along the way is caught and
                        // ignored.
                        if (MessageBox.Show(StringDecoder.__ds("eskUCmeAJ4kYLXi7t0qEWc8WCJME/AkywAhep1+nRiAQEJsUTuUG88L1bUgZTNwsIbkA0VNrWjs="), App.AppName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            Process.Start(installerPath);
                            Application.Current.Shutdown();
                            return;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Deletes the installer file and resets the three settings DownloadUpdate_DoWork writes:
        /// the installer path, the last prompt day and the recorded version. After this,
        /// CheckPendingUpdate finds nothing to offer.
        /// </summary>
        private void ClearPendingUpdate(string installerPath)
        {
            FileHelper.DeleteFile(installerPath);
            ConfigStore.WriteString(App.AppName, StringDecoder.__ds("FjvTgz/wbOw="), "");
            ConfigStore.WriteDouble(App.AppName, StringDecoder.__ds("f5SBm/MDO5WPaz8QQox0vA=="), 0d);
            ConfigStore.WriteString(App.AppName, StringDecoder.__ds("NwnhO+VKp4rMxCzosxG2aw=="), "");
        }

        /// <summary>
        /// e.Result stays null when Worker_CheckForUpdates failed, because it catches its own
        /// exceptions, or when the response deserialized to null. In either case no download is
        /// started. Otherwise a second worker receives the UpdateInfo as its argument.
        /// </summary>
        void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                var data = e.Result as UpdateInfo;
                if (data != null)
                {
                    var worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(DownloadUpdate_DoWork);
                    worker.RunWorkerAsync(data);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a worker thread and downloads only a version newer than the running one. If an
        /// installer file for that version already exists, nothing is downloaded again.
        /// </summary>
        void DownloadUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            var data = e.Argument as UpdateInfo;
            if (data != null)
            {
                if (data.IsNewerThan(CurrentApp.GetAppVersion()))
                {
                    string directory = FileHelper.GetDataDirectory(App.AppName);
                    string downloadPath = directory + StringDecoder.__ds("6i0dOjLlsT3gWnHjtAM3Fg==");
                    string installerPath = directory + StringDecoder.__ds("Bh+YBqmYp84=") + data.version + StringDecoder.__ds("lz7+ScZShtM=");
                    if (!Directory.Exists(directory))
                        Directory.CreateDirectory(directory);
                    if (!File.Exists(installerPath))
                    {
                        try
                        {
                            // Before downloading, it deletes every .exe in the data directory and
                            // clears the pending-update settings. If the download then fails, no
                            // stale installer or path remains for CheckPendingUpdate.
                            foreach (string oldInstaller in Directory.EnumerateFiles(directory, "*.exe"))
                                FileHelper.DeleteFile(oldInstaller);
                            ConfigStore.WriteString(App.AppName, StringDecoder.__ds("FjvTgz/wbOw="), "");
                            ConfigStore.WriteDouble(App.AppName, StringDecoder.__ds("f5SBm/MDO5WPaz8QQox0vA=="), 0d);
                            ConfigStore.WriteString(App.AppName, StringDecoder.__ds("NwnhO+VKp4rMxCzosxG2aw=="), "");
                            FileHelper.DeleteFile(downloadPath);
                            // The file is downloaded to a temporary path and moved to its final
                            // name only when complete. A partial download therefore never carries
                            // the installer name that the File.Exists check and CheckPendingUpdate
                            // look for.
                            using (WebClient webClient = new WebClient())
                            {
                                webClient.DownloadFile(data.installUrl, downloadPath);
                            }
                            File.Move(downloadPath, installerPath);
                            // Path, prompt day 0 and version are recorded only after the move
                            // succeeds. Any exception ends the attempt with the settings still
                            // cleared.
                            ConfigStore.WriteString(App.AppName, StringDecoder.__ds("FjvTgz/wbOw="), installerPath);
                            ConfigStore.WriteDouble(App.AppName, StringDecoder.__ds("f5SBm/MDO5WPaz8QQox0vA=="), 0d);
                            ConfigStore.WriteString(App.AppName, StringDecoder.__ds("NwnhO+VKp4rMxCzosxG2aw=="), data.version);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Posts the application code name, a "current" flag (true.ToString() gives "True") and the
        /// license key to the update service. It then deserializes the JSON reply into UpdateInfo.
        /// A fresh LicenseStatus supplies the key here; any exception leaves e.Result unset, which
        /// Worker_RunWorkerCompleted treats as no update.
        /// </summary>
        void Worker_CheckForUpdates(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Make request to check version number and see if an update is available.
                ApiClient apiClient = new ApiClient(CurrentApp.ServiceUrl);
                LicenseStatus license = new LicenseStatus();
                NameValueCollection webParameters = new NameValueCollection();
                webParameters["codeName"] = App.AppCodeName;
                webParameters["current"] = true.ToString();
                webParameters["lic"] = license.LicenseKey;
                string responseRaw = apiClient.Post(StringDecoder.__ds("n0arKJ4pijL6FB/3N7Zex1uwEO6ig4RrwaKyxMlaS9khU45c1/3FTzpXbUVrPDs9"), webParameters);
                UpdateInfo responseData = JsonConvert.DeserializeObject<UpdateInfo>(responseRaw);

                e.Result = responseData;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The DataContext is set to a throwaway TestViewModel and then back, so every binding
        /// re-reads the shared view model. The comment in ShowSettingsView describes one side
        /// effect of this swap.
        /// </summary>
        public void StartNewTest()
        {
            ShowTestView();

            this.DataContext = new TestViewModel();
            this.DataContext = CurrentApp.ViewModel;
            // currentQuestion is cleared before PrepareQuestions builds the question list for the
            // chosen filter, so no question from an earlier run stays selected.
            CurrentApp.ViewModel.currentQuestion = null;
            CurrentApp.ViewModel.PrepareQuestions(CurrentApp.DataWork.MyFilter, CurrentApp.TestFile, CurrentApp.ViewModel.dataTestContext);
            // Every question starts with an empty answer, result and mark. userAnswer must be a
            // string and not null, because GotoQuestion calls IndexOf on it.
            foreach (DataQuestion question in CurrentApp.ViewModel.dataQuestionList)
            {
                question.userAnswer = "";
                question.result = "";
                question.isMarked = false;
            }
            GotoQuestion(0);
            // The countdown runs only when the test has a positive limit and the timer setting is
            // on. The limit is converted to seconds; for example 90 minutes gives 5400.
            if (0 < CurrentApp.ViewModel.dataTestContext.timeLimitMinutes && CurrentApp.ViewModel.dataSettings.isTimerOn)
            {
                TimerDisplay.timeRemaining = CurrentApp.ViewModel.dataTestContext.timeLimitMinutes * 60;
                CurrentApp.Timer.Start();
            }
        }

        /// <summary>
        /// Once TimerDisplay's remaining time reaches zero or below, every view is hidden and the
        /// test is finished; FinishTest also stops the timer, so this runs once.
        /// </summary>
        void Timer_Tick(object sender, EventArgs e)
        {
            TimerDisplay.UpdateTime();
            if (0 >= TimerDisplay.timeRemaining)
            {
                HideViewsExcept(null);
                FinishTest();
            }
        }

        /// <summary>
        /// Copies the choices shown in the answers panel back into the current question. It must
        /// run before the panel is cleared or rebuilt, and before grading, or the last choices
        /// would be lost. For that reason navigation, review and FinishTest call it first.
        /// </summary>
        private void RefreshCurrentQuestionSelections()
        {
            DataQuestion currentQuestion = CurrentApp.ViewModel.currentQuestion;
            if (null == currentQuestion)
                return;
            if ((currentQuestion.type == QuestionType.MultipleChoiceMultipleSelection) || (currentQuestion.type == QuestionType.MultipleChoiceSingleSelection))
            {
                // The answer is rebuilt from scratch so unchecked items drop out. With several
                // selections it is the letters of the checked items in panel order; for example,
                // checking A and C gives "AC".
                currentQuestion.userAnswer = "";
                if (currentQuestion.type == QuestionType.MultipleChoiceMultipleSelection)
                {
                    foreach (AnswerItemControl item in AnswersPanel.Children)
                    {
                        if (item.checkBoxAnswer.IsChecked.Value)
                            currentQuestion.userAnswer += item.textBlockNumber.Text;
                    }
                }
                if (currentQuestion.type == QuestionType.MultipleChoiceSingleSelection)
                {
                    // For single selection, the letter of the last checked radio button is kept,
                    // and the answer stays "" when none is checked.
                    foreach (AnswerItemControl item in AnswersPanel.Children)
                    {
                        if (item.radioButtonAnswer.IsChecked.Value)
                            currentQuestion.userAnswer = item.textBlockNumber.Text;
                    }
                }
            }
            // Fill-in answers come straight from the text box; other question types keep their
            // userAnswer unchanged.
            if (currentQuestion.type == QuestionType.FillInTheBlank)
            {
                currentQuestion.userAnswer = FillInAnswerBox.Text;
            }
        }

        /// <summary>
        /// Moves forward and wraps from the last question to the first. With 10 questions, index 9
        /// gives ix 10, which is not below Count, so index 0 is shown. When the current question is
        /// not in the list, IndexOf gives -1, ix becomes 0 and the first question is shown.
        /// </summary>
        private void ShowNextQuestion()
        {
            TestViewModel dataContext = this.DataContext as TestViewModel;
            if (null == dataContext || 0 == dataContext.dataQuestionList.Count)
                return;

            // When the review list is showing, navigating returns to the question view first.
            if (ResultsBorder.Visibility == Visibility.Visible)
                ShowTestView();

            if (dataContext.currentQuestion != null)
            {
                RefreshCurrentQuestionSelections();

                int ix = dataContext.dataQuestionList.IndexOf(dataContext.currentQuestion) + 1;
                if (ix < dataContext.dataQuestionList.Count)
                    dataContext.currentQuestion = dataContext.dataQuestionList[ix];
                else
                    dataContext.currentQuestion = dataContext.dataQuestionList[0];
            }
            else
            {
                dataContext.currentQuestion = dataContext.dataQuestionList[0];
            }
            GotoQuestion();
        }

        /// <summary>
        /// Moves backward and wraps from the first question to the last. At index 0, ix is -1, so
        /// index Count - 1 is shown. A current question missing from the list gives -2 and also
        /// lands on the last question.
        /// </summary>
        private void ShowPreviousQuestion()
        {
            TestViewModel dataContext = this.DataContext as TestViewModel;
            if (null == dataContext || 0 == dataContext.dataQuestionList.Count)
                return;

            if (ResultsBorder.Visibility == Visibility.Visible)
                ShowTestView();

            if (dataContext.currentQuestion != null)
            {
                RefreshCurrentQuestionSelections();

                int ix = dataContext.dataQuestionList.IndexOf(dataContext.currentQuestion) - 1;
                if (0 > ix)
                    dataContext.currentQuestion = dataContext.dataQuestionList[dataContext.dataQuestionList.Count - 1];
                else
                    dataContext.currentQuestion = dataContext.dataQuestionList[ix];
            }
            else
            {
                dataContext.currentQuestion = dataContext.dataQuestionList[0];
            }
            GotoQuestion();
        }

        /// <summary>
        /// Marks the test as in progress, clears answer marks and saves the choices of the question
        /// being left, then switches. An index outside the list keeps the current question and only
        /// renders it again; for example, -1 with 10 questions changes nothing.
        /// </summary>
        private void GotoQuestion(int index)
        {
            CurrentApp.IsTestInProgress = true;
            HideAnswerMarks();
            RefreshCurrentQuestionSelections();

            TestViewModel dataContext = this.DataContext as TestViewModel;
            if (null == dataContext)
                return;
            if (0 <= index && index < dataContext.dataQuestionList.Count)
                dataContext.currentQuestion = dataContext.dataQuestionList[index];

            GotoQuestion();
        }

        /// <summary>
        /// Renders currentQuestion into every part of the test view. With testType On, question
        /// text is passed to SetRichText as is; otherwise XAML is extracted from its HTML first.
        /// The same split applies to answers, explanation and description.
        /// </summary>
        private void GotoQuestion()
        {
            TestViewModel dataContext = this.DataContext as TestViewModel;
            if (null == dataContext)
                return;

            if (CurrentApp.ViewModel.dataTestContext.testType == ToggleState.On)
            {
                RichTextUtilities.SetRichText(QuestionRichText, dataContext.currentQuestion.question, null);
                RichTextUtilities.InsertImages(QuestionRichText, CurrentApp.ViewModel.dataTestContext, -1);
            }
            else
            {
                RichTextUtilities.SetRichText(QuestionRichText, RichTextUtilities.ExtractXamlFromHtml(dataContext.currentQuestion.question), DataFormats.Xaml);
                RichTextUtilities.InsertImages(QuestionRichText, CurrentApp.ViewModel.dataTestContext, -1);
            }

            // The handler is detached while SelectedIndex is set from code. Otherwise the change
            // would raise OnQuestionSelectionChanged, which calls GotoQuestion and renders the
            // question again.
            QuestionSelector.SelectionChanged -= OnQuestionSelectionChanged;
            QuestionSelector.SelectedIndex = CurrentApp.ViewModel.dataQuestionList.IndexOf(dataContext.currentQuestion);
            QuestionSelector.SelectionChanged += OnQuestionSelectionChanged;

            // The answer controls are rebuilt for the new question, which is why
            // RefreshCurrentQuestionSelections must already have read the old ones.
            AnswersPanel.Children.Clear();
            if (dataContext.currentQuestion.type == QuestionType.MultipleChoiceMultipleSelection || dataContext.currentQuestion.type == QuestionType.MultipleChoiceSingleSelection)
            {
                foreach (DataAnswer answer in dataContext.currentQuestion.answers)
                {
                    AnswerItemControl item = new AnswerItemControl();

                    item.Tag = answer;
                    item.clear();

                    if (CurrentApp.ViewModel.dataTestContext.testType == ToggleState.On)
                    {
                        RichTextUtilities.SetRichText(item.richTextBoxAnswer, answer.answer, null);
                        RichTextUtilities.InsertImages(item.richTextBoxAnswer, CurrentApp.ViewModel.dataTestContext, -1);
                    }
                    else
                    {
                        RichTextUtilities.SetRichText(item.richTextBoxAnswer, RichTextUtilities.ExtractXamlFromHtml(answer.answer), DataFormats.Xaml);
                        RichTextUtilities.InsertImages(item.richTextBoxAnswer, CurrentApp.ViewModel.dataTestContext, -1);
                    }

                    // Each letter is taken from AnswerLetters by the panel's child count before
                    // the item is added, so answers get the letters at positions 0, 1, 2 and so
                    // on. These letters are what userAnswer stores and what rightAnswers is
                    // matched against.
                    item.textBlockNumber.Text = CurrentApp.AnswerLetters[AnswersPanel.Children.Count].ToString();
                    item.buttonToggle.Tag = dataContext.currentQuestion;

                    if (dataContext.currentQuestion.type == QuestionType.MultipleChoiceMultipleSelection)
                    {
                        // A box is checked when its letter occurs in the saved answer; for
                        // example, "AC" checks A and C and leaves B and D clear.
                        if (0 <= dataContext.currentQuestion.userAnswer.IndexOf(item.textBlockNumber.Text))
                            item.checkBoxAnswer.IsChecked = true;
                        else
                            item.checkBoxAnswer.IsChecked = false;

                        item.radioButtonAnswer.Visibility = Visibility.Collapsed;
                        item.checkBoxAnswer.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        if (0 <= dataContext.currentQuestion.userAnswer.IndexOf(item.textBlockNumber.Text))
                            item.radioButtonAnswer.IsChecked = true;

                        item.checkBoxAnswer.Visibility = Visibility.Collapsed;
                        item.radioButtonAnswer.Visibility = Visibility.Visible;
                    }

                    AnswersPanel.Children.Add(item);
                }
            }

            // The fill-in box is reset for every question so text does not carry over, and shown
            // again only for fill-in questions with their saved answer.
            FillInBlankGrid.Visibility = Visibility.Collapsed;
            FillInAnswerBox.Text = "";
            if (dataContext.currentQuestion.type == QuestionType.FillInTheBlank)
            {
                FillInBlankGrid.Visibility = Visibility.Visible;
                FillInAnswerBox.Text = dataContext.currentQuestion.userAnswer;
            }

            // In a practice exam the explanation panel is filled in advance. Its title shows the
            // right answers, passed through JoinWithAnd when a multiple-selection question has
            // more than one right letter (for example "AC").
            if (dataContext.isPracticeExamType)
            {
                if (dataContext.currentQuestion.type == QuestionType.MultipleChoiceMultipleSelection && 1 < dataContext.currentQuestion.rightAnswers.Length)
                {
                    ExplanationPanel.TitleText.Text = RichTextUtilities.JoinWithAnd(dataContext.currentQuestion.rightAnswers);
                }
                else
                    ExplanationPanel.TitleText.Text = dataContext.currentQuestion.rightAnswers;

                if (CurrentApp.ViewModel.dataTestContext.testType == ToggleState.On)
                {
                    if ("" != dataContext.currentQuestion.explanation)
                        RichTextUtilities.SetRichText(ExplanationPanel.ContentEditor, dataContext.currentQuestion.explanation, null);
                    else
                        RichTextUtilities.SetRichText(ExplanationPanel.ContentEditor, Player.Properties.Resources.Text_NoAnswer, DataFormats.Text);
                    RichTextUtilities.InsertImages(ExplanationPanel.ContentEditor, CurrentApp.ViewModel.dataTestContext, -1);
                }
                else
                {
                    // With testType off, images are fitted to the explanation panel's width minus
                    // 40; everywhere else -1 is passed as the width.
                    RichTextUtilities.SetRichText(ExplanationPanel.ContentEditor, RichTextUtilities.ExtractXamlFromHtml(dataContext.currentQuestion.explanation), DataFormats.Xaml);
                    RichTextUtilities.InsertImages(ExplanationPanel.ContentEditor, CurrentApp.ViewModel.dataTestContext, ExplanationPanel.Width - 40);
                }
            }

            // One 44-pixel-high button is created per exhibit, styled from an application
            // resource. Its image is also the key Exhibit_Click uses to decide between showing and
            // hiding the viewer.
            ExhibitsPanel.Children.Clear();
            if (0 < dataContext.currentQuestion.GetExhibitCount())
            {
                for (int index = 0; index < dataContext.currentQuestion.GetExhibitCount(); ++index)
                {
                    Button button = new Button();
                    button.Style = CurrentApp.Resources[StringDecoder.__ds("+bWGctf8oa68FVVNf+nq6w==")] as Style;

                    Image image = new Image();
                    image.Source = dataContext.currentQuestion.getExhibit(index);
                    button.Content = image;
                    button.Height = 44;
                    button.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    button.Click += new RoutedEventHandler(Exhibit_Click);
                    ExhibitsPanel.Children.Add(button);
                }
            }

            // shortCaseStudy caches the tag-stripped case study the first time the question is
            // shown; null means it has not been computed yet. Hidden, unlike Collapsed, keeps the
            // button's layout space.
            if (dataContext.currentQuestion.shortCaseStudy == null)
                dataContext.currentQuestion.shortCaseStudy = RichTextUtilities.StripHtmlTags(dataContext.currentQuestion.caseStudy);

            if (String.IsNullOrEmpty(dataContext.currentQuestion.shortCaseStudy))
            {
                CaseStudyButton.Visibility = Visibility.Hidden;
            }
            else
            {
                CaseStudyButton.Visibility = Visibility.Visible;

                string testCaseStudy = RichTextUtilities.StripHtmlTags(dataContext.currentQuestion.caseStudy).Trim();
                string examCaseStudy = RichTextUtilities.StripHtmlTags(dataContext.currentQuestion.examCaseStudy).Trim();

                if ("" == testCaseStudy)
                    CaseStudyPanel.tabItemQuestionCaseStudy.Visibility = Visibility.Collapsed;
                else
                {
                    // Adds a handler that turns off the browser's context menu. The match is the
                    // exact upper-case "<BODY>". The result is stored back on the question, and
                    // "<BODY oncontextmenu=" does not contain "<BODY>", so visiting again does not
                    // add it twice.
                    dataContext.currentQuestion.caseStudy = dataContext.currentQuestion.caseStudy.Replace("<BODY>", "<BODY oncontextmenu=\"return false;\">");

                    CaseStudyPanel.tabItemQuestionCaseStudy.Visibility = Visibility.Visible;
                    // The image markers are replaced once and the result is stored on the
                    // question, so later visits navigate to HTML that already has its images
                    // inlined.
                    dataContext.currentQuestion.caseStudy = FixCaseStudyImages(dataContext.currentQuestion.caseStudy);
                    CaseStudyPanel.wbCaseStudyQuestion.NavigateToString(dataContext.currentQuestion.caseStudy);
                    CaseStudyPanel.tabItemQuestionCaseStudy.IsSelected = true;
                }

                if ("" == examCaseStudy)
                    CaseStudyPanel.tabItemExamCaseStudy.Visibility = Visibility.Collapsed;
                else
                {
                    dataContext.currentQuestion.examCaseStudy = dataContext.currentQuestion.examCaseStudy.Replace("<BODY>", "<BODY oncontextmenu=\"return false;\">");

                    CaseStudyPanel.tabItemExamCaseStudy.Visibility = Visibility.Visible;
                    dataContext.currentQuestion.examCaseStudy = FixCaseStudyImages(dataContext.currentQuestion.examCaseStudy);
                    CaseStudyPanel.wbCaseStudyExam.NavigateToString(dataContext.currentQuestion.examCaseStudy);
                    // The exam tab is selected last, so when both case studies exist the exam one
                    // is shown first.
                    CaseStudyPanel.tabControl.SelectedIndex = 1;
                    CaseStudyPanel.tabItemExamCaseStudy.IsSelected = true;
                }
            }

            ShowTestView();
        }

        private string FixCaseStudyImages(string html)
        {
            string caseStudyWithImages = html;
            int start = caseStudyWithImages.IndexOf("[@_img_");
            while (0 <= start)
            {
                int end = caseStudyWithImages.IndexOf("_@]", start);
                if (0 > end)
                    break;
                string marker = caseStudyWithImages.Substring(start, (end - start) + 3);

                string imageName = marker.Replace("[@_", "").Replace("_@]", "");
                foreach (ContentImage image in CurrentApp.ViewModel.dataTestContext.contentImages)
                {
                    if (image.imageName == imageName)
                    {
                        caseStudyWithImages = caseStudyWithImages.Replace(marker, "<img src='data:image/png;base64," + ConversionHelper.ToBase64(image.GetImageData()) + "' />");
                        break;
                    }
                }
                start = caseStudyWithImages.IndexOf("[@_img_", start + 1);
            }

            return caseStudyWithImages;
        }

        /// <summary>
        /// The exhibit viewer works as a toggle. Clicking the exhibit already shown closes it; any
        /// other click closes the other overlays and shows the clicked image.
        /// </summary>
        private void Exhibit_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (null == button)
                return;
            Image image = button.Content as Image;
            if (ExhibitViewer.Visibility == Visibility.Visible && image.Source == ExhibitViewer.imageExhibit.Source)
            {
                HideOverlays();
            }
            else
            {
                HideOverlays();
                ExhibitViewer.imageExhibit.Source = image.Source;
                ExhibitViewer.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The order matters. The timer stops first so no tick can finish the test a second time,
        /// and the last question's choices are saved before GradeTest runs. ResultsView's
        /// DataContext is set to null and back so it rebinds to the graded view model.
        /// </summary>
        public void FinishTest()
        {
            CurrentApp.IsTestInProgress = false;
            CurrentApp.Timer.Stop();
            RefreshCurrentQuestionSelections();
            TimerDisplay.timeRemaining = 1;
            TimerDisplay.UpdateTime();
            CurrentApp.ViewModel.GradeTest();
            ResultsView.DataContext = null;
            ResultsView.DataContext = CurrentApp.ViewModel;
            ShowResultsView();
        }

        /// <summary>
        /// Double-clicking a question in the review list returns to the test view at that question;
        /// a click that selected nothing is ignored.
        /// </summary>
        private void QuestionList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataQuestion question = QuestionList.SelectedItem as DataQuestion;
            if (question == null)
                return;
            ShowTestView();
            int ix = CurrentApp.ViewModel.dataQuestionList.IndexOf(question);
            GotoQuestion(ix);
        }

        /// <summary>
        /// Also bound to Ctrl+A. It works only during a test, with the review list closed, in a
        /// practice exam. On opening, each answer is marked right or wrong by whether its letter
        /// occurs in rightAnswers. For example, with "AC", A and C get the right border and B and D
        /// the wrong one.
        /// </summary>
        private void ExplanationButton_Click(object sender, RoutedEventArgs e)
        {
            TestViewModel dataContext = this.DataContext as TestViewModel;
            if (null == dataContext)
                return;
            if (CurrentApp.IsTestInProgress && ResultsBorder.Visibility == Visibility.Collapsed && dataContext.isPracticeExamType)
            {
                if (ExplanationPanel.Visibility == Visibility.Visible)
                    HideOverlays();
                else
                {
                    HideOverlays();
                    foreach (AnswerItemControl item in AnswersPanel.Children)
                    {
                        if (0 <= dataContext.currentQuestion.rightAnswers.IndexOf(item.textBlockNumber.Text))
                            item.borderRightAnswer.Visibility = Visibility.Visible;
                        else
                            item.borderWrongAnswer.Visibility = Visibility.Visible;
                    }
                    ExplanationPanel.Tag = this;
                    ExplanationPanel.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Clears the right/wrong borders on every answer and closes the explanation. GotoQuestion
        /// and HideOverlays call it so marks never stay on when the question or view changes.
        /// </summary>
        public void HideAnswerMarks()
        {
            foreach (AnswerItemControl item in AnswersPanel.Children)
            {
                item.borderRightAnswer.Visibility = Visibility.Collapsed;
                item.borderWrongAnswer.Visibility = Visibility.Collapsed;
            }
            ExplanationPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Selector items are 1-based question numbers held as ints, so item 1 maps to index 0.
        /// When the review list is open, the test view is shown first.
        /// </summary>
        public void OnQuestionSelectionChanged(object sender, RoutedEventArgs e)
        {
            if (QuestionSelector.SelectedItem != null)
            {
                if (ResultsBorder.Visibility == Visibility.Visible)
                    ShowTestView();
                int ix = (int)QuestionSelector.SelectedItem;
                GotoQuestion(ix - 1);
            }
        }

        /// <summary>
        /// The message box is modal, so the countdown is stopped for as long as it is open. The
        /// timer restarts only if it was running, which keeps untimed tests untimed.
        /// </summary>
        public void OnPauseClick(object sender, RoutedEventArgs e)
        {
            bool isTimed = CurrentApp.Timer.IsEnabled;
            CurrentApp.Timer.Stop();
            RichTextUtilities.FadeIn(PauseBorder);
            MessageBox.Show(Player.Properties.Resources.Text_ExamIsPaused, Player.Properties.Resources.Text_Paused, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            RichTextUtilities.FadeOut(PauseBorder);
            if (isTimed)
                CurrentApp.Timer.Start();
        }

        private void DismissButton_Click(object sender, RoutedEventArgs e)
        {
            RichTextUtilities.FadeOut(StartBorder);
            ShowSettingsView();
        }

        /// <summary>
        /// PageDown and PageUp (Key.Next and Key.Prior) move between questions unless the results
        /// view is showing. F1 opens help and Escape closes overlays. Answer shortcuts act only
        /// without modifiers and only when the panel holds answer items. Fill-in questions have
        /// none, so typing in their text box toggles nothing.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Next)
            {
                if (ResultsView.Visibility != Visibility.Visible)
                    ShowNextQuestion();
            }

            if (e.Key == Key.Prior)
            {
                if (ResultsView.Visibility != Visibility.Visible)
                    ShowPreviousQuestion();
            }

            if (e.Key == Key.F1)
            {
                HelpWindow helpWindow = new HelpWindow();
                helpWindow.Owner = this;
                helpWindow.ShowDialog();
            }

            if (e.Key == Key.Escape)
            {
                HideOverlays();
            }

            if (AnswersPanel.Children.Count > 0 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                switch (e.Key)
                {
                    // Digits 1-9, letters A-I and numpad 1-9 select answers 0-8; letters J-Z
                    // continue from 9 to 25.
                    case Key.D1:
                    case Key.A:
                    case Key.NumPad1:
                        KeyEventHandler_PanelAnswer(0);
                        break;
                    case Key.D2:
                    case Key.B:
                    case Key.NumPad2:
                        KeyEventHandler_PanelAnswer(1);
                        break;
                    case Key.D3:
                    case Key.C:
                    case Key.NumPad3:
                        KeyEventHandler_PanelAnswer(2);
                        break;
                    case Key.D4:
                    case Key.D:
                    case Key.NumPad4:
                        KeyEventHandler_PanelAnswer(3);
                        break;
                    case Key.D5:
                    case Key.E:
                    case Key.NumPad5:
                        KeyEventHandler_PanelAnswer(4);
                        break;
                    case Key.D6:
                    case Key.F:
                    case Key.NumPad6:
                        KeyEventHandler_PanelAnswer(5);
                        break;
                    case Key.D7:
                    case Key.G:
                    case Key.NumPad7:
                        KeyEventHandler_PanelAnswer(6);
                        break;
                    case Key.D8:
                    case Key.H:
                    case Key.NumPad8:
                        KeyEventHandler_PanelAnswer(7);
                        break;
                    case Key.D9:
                    case Key.I:
                    case Key.NumPad9:
                        KeyEventHandler_PanelAnswer(8);
                        break;
                    case Key.J:
                        KeyEventHandler_PanelAnswer(9);
                        break;
                    case Key.K:
                        KeyEventHandler_PanelAnswer(10);
                        break;
                    case Key.L:
                        KeyEventHandler_PanelAnswer(11);
                        break;
                    case Key.M:
                        KeyEventHandler_PanelAnswer(12);
                        break;
                    case Key.N:
                        KeyEventHandler_PanelAnswer(13);
                        break;
                    case Key.O:
                        KeyEventHandler_PanelAnswer(14);
                        break;
                    case Key.P:
                        KeyEventHandler_PanelAnswer(15);
                        break;
                    case Key.Q:
                        KeyEventHandler_PanelAnswer(16);
                        break;
                    case Key.R:
                        KeyEventHandler_PanelAnswer(17);
                        break;
                    case Key.S:
                        KeyEventHandler_PanelAnswer(18);
                        break;
                    case Key.T:
                        KeyEventHandler_PanelAnswer(19);
                        break;
                    case Key.U:
                        KeyEventHandler_PanelAnswer(20);
                        break;
                    case Key.V:
                        KeyEventHandler_PanelAnswer(21);
                        break;
                    case Key.W:
                        KeyEventHandler_PanelAnswer(22);
                        break;
                    case Key.X:
                        KeyEventHandler_PanelAnswer(23);
                        break;
                    case Key.Y:
                        KeyEventHandler_PanelAnswer(24);
                        break;
                    case Key.Z:
                        KeyEventHandler_PanelAnswer(25);
                        break;
                }
            }
        }

        /// <summary>
        /// Indexes past the last answer are ignored; for example, pressing E (index 4) on a
        /// four-answer question does nothing. Otherwise the item's own toggle handler runs as if
        /// its button had been clicked.
        /// </summary>
        private void KeyEventHandler_PanelAnswer(int index)
        {
            if (index < AnswersPanel.Children.Count)
            {
                AnswerItemControl item = AnswersPanel.Children[index] as AnswerItemControl;
                if (null != item)
                {
                    item.ToggleAnswer(item.buttonToggle, null);
                }
            }
        }

        private void WebsiteLink_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the site through the shell so the default browser handles it.
            Process.Start(new ProcessStartInfo(StringDecoder.__ds("pJ+yqagFHPRW17K/wUbZzkaF5LkchAd3LaO49zLe6x3T+w1Nl9Xj3g==")) { UseShellExecute = true });
        }

        /// <summary>
        /// Also bound to Ctrl+C, so it checks the same conditions as the button itself: a test in
        /// progress, the review list closed and a case study present. Opening closes the other
        /// overlays; a second press only collapses the panel.
        /// </summary>
        private void CaseStudyButton_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentApp.IsTestInProgress && ResultsBorder.Visibility == Visibility.Collapsed && CaseStudyButton.Visibility == Visibility.Visible)
            {
                if (CaseStudyPanel.Visibility == Visibility.Visible)
                    CaseStudyPanel.Visibility = Visibility.Collapsed;
                else
                {
                    HideOverlays();
                    CaseStudyPanel.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Toggles between the question view and the review list. Choices are saved before the list
        /// is shown, and ItemsSource is reset to null first so the list displays the current
        /// answers.
        /// </summary>
        private void ReviewButton_Click(object sender, RoutedEventArgs e)
        {
            if (ResultsBorder.Visibility == Visibility.Visible)
            {
                ShowTestView();
            }
            else
            {
                RefreshCurrentQuestionSelections();
                ShowReviewView();
                QuestionList.ItemsSource = null;
                QuestionList.ItemsSource = CurrentApp.ViewModel.dataQuestionList;
            }
        }

        private void FinishButton_Click(object sender, RoutedEventArgs e)
        {
            HideViewsExcept(null);
            FinishTest();
        }

        /// <summary>
        /// Returns to the settings view for another run. It drops the results binding and clears
        /// the answer controls; the question data itself is reset by StartNewTest.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            ResetToolbar();
            ResultsView.DataContext = null;
            foreach (AnswerItemControl item in AnswersPanel.Children)
                item.clear();
            ShowSettingsView();
        }

        /// <summary>
        /// Shows the activation dialog modally, then reads the license status again to decide
        /// whether the activate button stays visible.
        /// </summary>
        public void OnActivateClick(object sender, RoutedEventArgs e)
        {
            ActivationWindow activationWindow = new ActivationWindow();
            activationWindow.Owner = this;
            activationWindow.ShowDialog();

            if (!CurrentApp.License.IsValid)
            {
                this.ActivateButton.Visibility = Visibility.Visible;
            }
            else
            {
                this.ActivateButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Clears any right/wrong marks before moving on so they do not flash on the next question.
        /// </summary>
        private void NavigationButtonRight_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HideAnswerMarks();
            ShowNextQuestion();
        }

        private void CloseViewButton_Click(object sender, RoutedEventArgs e)
        {
            QuestionScroller.Visibility = Visibility.Collapsed;
            ResetButton.Visibility = Visibility.Collapsed;
            CloseViewButton.Visibility = Visibility.Collapsed;
            ShowHomeView();
        }

        /// <summary>
        /// Hides every view and the test toolbar. When a test view model is bound, it also drops
        /// the results binding and clears the loaded test context, so going home discards the
        /// current test.
        /// </summary>
        public void ShowHomeView()
        {
            HideViewsExcept(null);
            RichTextUtilities.FadeIn(HomeView);

            CloseViewButton.Visibility = Visibility.Collapsed;
            ResetButton.Visibility = Visibility.Collapsed;
            ReviewButton.Visibility = Visibility.Collapsed;
            FinishButton.Visibility = Visibility.Collapsed;
            NavigationPanel.Visibility = Visibility.Collapsed;

            TestViewModel dataContext = this.DataContext as TestViewModel;
            if (null == dataContext)
                return;
            ResultsView.DataContext = null;
            dataContext.dataTestContext.clearObject();
        }

        /// <summary>
        /// QuestionScroller and QuestionBorder are faded in together, matching HideViewsExcept,
        /// which collapses both when the scroller is not the view to keep. The review, finish and
        /// navigation controls appear only here.
        /// </summary>
        private void ShowTestView()
        {
            HideViewsExcept(null);
            RichTextUtilities.FadeIn(QuestionScroller);
            RichTextUtilities.FadeIn(QuestionBorder);

            CloseViewButton.Visibility = Visibility.Collapsed;
            ResetButton.Visibility = Visibility.Collapsed;
            ReviewButton.Visibility = Visibility.Visible;
            FinishButton.Visibility = Visibility.Visible;
            NavigationPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the test's full description on the start screen, rendered in the same two formats
        /// as the questions.
        /// </summary>
        private void ShowStartView()
        {
            HideViewsExcept(StartBorder);
            RichTextUtilities.FadeIn(StartBorder);

            if (CurrentApp.ViewModel.dataTestContext.testType == ToggleState.On)
            {
                RichTextUtilities.SetRichText(DescriptionTextBox, CurrentApp.ViewModel.dataTestContext.description, null);
                RichTextUtilities.InsertImages(DescriptionTextBox, CurrentApp.ViewModel.dataTestContext, -1);
            }
            else
            {
                RichTextUtilities.SetRichText(DescriptionTextBox, RichTextUtilities.ExtractXamlFromHtml(CurrentApp.ViewModel.dataTestContext.description), DataFormats.Xaml);
                RichTextUtilities.InsertImages(DescriptionTextBox, CurrentApp.ViewModel.dataTestContext, -1);
            }
        }

        private void ShowSettingsView()
        {
            HideViewsExcept(null);
            SettingsView.tabControlSettings.SelectedIndex = 0;
            // StartNewTest's DataContext swap empties the exam list for a moment and loses its
            // selection, so the first exam is selected again when none is.
            if (SettingsView.ExamComboBox.SelectedIndex < 0)
                SettingsView.ExamComboBox.SelectedIndex = 0;
            RichTextUtilities.FadeIn(SettingsView);
        }

        /// <summary>
        /// Only collapses the intro panel; any other view stays as it is.
        /// </summary>
        private void HideIntroView()
        {
            IntroView.Visibility = Visibility.Collapsed;
        }

        private void ShowIntroView()
        {
            HideViewsExcept(IntroView);
            RichTextUtilities.FadeIn(IntroView);
        }

        private void ShowWelcomeView()
        {
            HideViewsExcept(null);
            RichTextUtilities.FadeIn(WelcomeBorder);
        }

        /// <summary>
        /// ResultsBorder is the panel for the review list that ReviewButton_Click fills. Navigation
        /// and the explanation and case-study toggles check its visibility to tell whether review
        /// is open.
        /// </summary>
        private void ShowReviewView()
        {
            HideViewsExcept(ResultsBorder);
            RichTextUtilities.FadeIn(ResultsBorder);
        }

        /// <summary>
        /// While results are shown, navigation, finish and review are replaced by reset and close.
        /// </summary>
        private void ShowResultsView()
        {
            HideViewsExcept(ResultsView);
            RichTextUtilities.FadeIn(ResultsView);

            NavigationPanel.Visibility = Visibility.Collapsed;
            ResetButton.Visibility = Visibility.Visible;
            CloseViewButton.Visibility = Visibility.Visible;
            FinishButton.Visibility = Visibility.Collapsed;
            ReviewButton.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Leaves only the close button on the toolbar; ResetButton_Click then opens the settings
        /// view.
        /// </summary>
        private void ResetToolbar()
        {
            HideViewsExcept(null);

            ReviewButton.Visibility = Visibility.Collapsed;
            NavigationPanel.Visibility = Visibility.Collapsed;
            ResetButton.Visibility = Visibility.Collapsed;
            QuestionScroller.Visibility = Visibility.Collapsed;
            CloseViewButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Collapses each known view except the one passed, compared by reference; null hides them
        /// all. It does not fade anything in, which is left to the caller. Overlays and answer
        /// marks are always closed, even when a view is kept.
        /// </summary>
        public void HideViewsExcept(object notThisView = null)
        {
            if (notThisView != ResultsBorder)
                ResultsBorder.Visibility = Visibility.Collapsed;
            if (notThisView != WelcomeBorder)
                WelcomeBorder.Visibility = Visibility.Collapsed;
            if (notThisView != HomeView)
                HomeView.Visibility = Visibility.Collapsed;
            if (notThisView != IntroView)
                IntroView.Visibility = Visibility.Collapsed;
            if (notThisView != SettingsView)
                SettingsView.Visibility = Visibility.Collapsed;
            if (notThisView != StartBorder)
                StartBorder.Visibility = Visibility.Collapsed;
            if (notThisView != QuestionScroller)
            {
                QuestionScroller.Visibility = Visibility.Collapsed;
                QuestionBorder.Visibility = Visibility.Collapsed;
            }
            if (notThisView != ResultsView)
                ResultsView.Visibility = Visibility.Collapsed;
            if (notThisView != ResultsView.DetailView)
                ResultsView.DetailView.Visibility = Visibility.Collapsed;

            HideOverlays();
        }

        /// <summary>
        /// Closes the case study, the exhibit viewer and, through HideAnswerMarks, the explanation
        /// panel and answer marks.
        /// </summary>
        private void HideOverlays()
        {
            CaseStudyPanel.Visibility = Visibility.Collapsed;
            ExhibitViewer.Visibility = Visibility.Collapsed;
            HideAnswerMarks();
        }
    }
}
