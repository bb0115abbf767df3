using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Ionic.Zip;
using Newtonsoft.Json;
using Player.DataClasses;

namespace Player
{
    /// <summary>
    /// Reads a test file: a zip holding manifest.json (TestManifest), questions.json (the
    /// DataQuestion list) and images.json (the ContentImage list).
    /// </summary>
    public class DataWork
    {
        public MainWindow MainWindowInstance;

        /// <summary>
        /// The filter handed to PrepareQuestions; "" asks for every question.
        /// </summary>
        public string MyFilter = "";

        private static App CurrentApp
        {
            get { return (App)Application.Current; }
        }

        public void InitializeDataContext()
        {
            CurrentApp.ViewModel.dataTestContext = new DataTest();
            CurrentApp.ViewModel.dataSettings.LoadSettings();
        }

        /// <summary>
        /// Reads the test into ViewModel.dataTestContext and shows it; a file that can't be read
        /// is reported and the home view shown.
        /// </summary>
        public void LoadData(string path)
        {
            // The existing DataTest is cleared and refilled, not replaced. contentImages is
            // emptied on its own line, separately from clearObject.
            DataTest test = CurrentApp.ViewModel.dataTestContext;
            try
            {
                test.clearObject();
                test.contentImages.Clear();
                using (ZipFile zip = ZipFile.Read(path))
                {
                    // manifest.json and questions.json must both be present. A missing entry or
                    // bad JSON throws and ends in the error message.
                    TestManifest manifest = JsonConvert.DeserializeObject<TestManifest>(ReadEntry(zip, "manifest.json"));
                    List<DataQuestion> questions = JsonConvert.DeserializeObject<List<DataQuestion>>(ReadEntry(zip, "questions.json"));
                    // images.json is optional; without it the test has no images.
                    List<ContentImage> images = zip.ContainsEntry("images.json") ? JsonConvert.DeserializeObject<List<ContentImage>>(ReadEntry(zip, "images.json")) : new List<ContentImage>();

                    test.SetTestInfo(manifest.testInfo);
                    // The short description starts out as the full description.
                    test.shortDescription = test.description;
                    foreach (DataSection section in manifest.sections)
                        test.sections.Add(section);
                    foreach (ContentImage image in images)
                        test.contentImages.Add(image);
                    foreach (DataQuestion question in questions)
                    {
                        // Each question's section is swapped for the manifest section of the same
                        // name so they share one object; a question with no match keeps its own
                        // section.
                        question.section = test.sections.FirstOrDefault(x => x.name == question.section?.name) ?? question.section;
                        question.LoadExhibitsFromPaths();
                    }
                    foreach (TestManifest.ExamInfo examInfo in manifest.examsInfo)
                    {
                        DataExam exam = new DataExam() { id = examInfo.id, name = examInfo.name, caseStudy = examInfo.caseStudy ?? "" };
                        // Exam order follows examInfo.questions; ids with no matching question are
                        // skipped.
                        foreach (int id in examInfo.questions)
                        {
                            DataQuestion question = questions.FirstOrDefault(x => x.id == id);
                            if (question != null) exam.questions.Add(question);
                        }
                        test.exams.Add(exam);
                    }
                }
            }
            catch (Exception)
            {
                // Whatever was read before the failure stays in dataTestContext, because nothing
                // is rolled back.
                MessageBox.Show(Properties.Resources.Text_Failed_To_Load_File, Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                MainWindowInstance.ShowHomeView();
                return;
            }
            // This line is reached only when the whole file was read.
            MainWindowInstance.ReloadTestView();
        }

        private static string ReadEntry(ZipFile zip, string name)
        {
            // The reader decodes with UTF-8 unless the entry starts with a byte order mark.
            using (var reader = new StreamReader(zip[name].OpenReader()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
