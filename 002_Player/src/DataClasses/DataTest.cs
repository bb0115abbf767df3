/*
 * Holds a loaded test: its header fields, keys, exams, sections and content images, with linear
 * lookups by exam name, image name, image dump and question id. SetTestInfo copies a
 * TestManifest.TestInfo into these fields, and clearObject resets them and empties the exams and
 * sections.
 */
using System;
using System.Collections.ObjectModel;

namespace Player.DataClasses
{
    public class DataTest
    {
        public int id { get; set; }
        public string name { get; set; }
        public string number { get; set; }
        public int passingScore { get; set; }
        public int timeLimitMinutes { get; set; }
        public string description { get; set; }
        public string shortDescription { get; set; }
        public string fileName { get; set; }
        public string testVersion { get; set; }
        public string dateDate { get; set; }
        public string examAuthor { get; set; }
        public ToggleState testType = ToggleState.On;
        public TestKeys keys = new TestKeys();
        public ObservableCollection<DataExam> exams
        {
            get
            {
                return _exams;
            }
            set
            {
                _exams = value;
            }
        }
        public ObservableCollection<ContentImage> contentImages = new ObservableCollection<ContentImage>();
        private ObservableCollection<DataExam> _exams = new ObservableCollection<DataExam>();
        public ObservableCollection<DataSection> sections
        {
            get
            {
                return _sections;
            }
            set
            {
                _sections = value;
            }
        }
        private ObservableCollection<DataSection> _sections = new ObservableCollection<DataSection>();

        public DataTest()
        {
            id = timeLimitMinutes = 0;
            passingScore = 0;
            description = fileName = number = name = "";
        }

        /// <summary>
        /// Returns the first exam whose name equals the argument exactly, or null when none does.
        /// </summary>
        public DataExam examByName(string exam)
        {
            foreach (DataExam dataExam in exams)
            {
                if (exam == dataExam.name) return dataExam;
            }
            return null;
        }

        /// <summary>
        /// Returns the first content image with that name, or null; FindContentImageByDump below
        /// does the same by comparing the stored dump string.
        /// </summary>
        public ContentImage dataImageInContentByImageName(string imageName)
        {
            foreach (ContentImage dataContentImage in contentImages)
            {
                if (dataContentImage.imageName == imageName)
                {
                    return dataContentImage;
                }
            }
            return null;
        }

        public ContentImage FindContentImageByDump(string imageDump)
        {
            foreach (ContentImage dataContentImage in contentImages)
            {
                if (dataContentImage.imageDump == imageDump)
                {
                    return dataContentImage;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches every question of every exam in order and returns the first one with that id,
        /// or null, so a duplicate id resolves to the earliest exam.
        /// </summary>
        public DataQuestion questionById(int id)
        {
            foreach (DataExam exam in exams)
            {
                foreach (DataQuestion question in exam.questions)
                {
                    if (question.id == id) return question;
                }
            }
            return null;
        }

        /// <summary>
        /// keys is replaced by a new TestKeys built from the two key strings rather than changed in
        /// place; shortDescription, testType and contentImages are left as they are.
        /// </summary>
        public void SetTestInfo(TestManifest.TestInfo testInfo)
        {
            name = testInfo.name;
            number = testInfo.number;
            passingScore = testInfo.passingScore;
            timeLimitMinutes = testInfo.timeLimitMinutes;
            description = testInfo.description;
            fileName = testInfo.fileName;
            testVersion = testInfo.testVersion;
            dateDate = testInfo.dateDate;
            examAuthor = testInfo.examAuthor;
            id = testInfo.id;
            keys = new TestKeys()
            {
                fileKey = testInfo.fileKey,
                resultKey = testInfo.resultKey
            };
        }

        public void clearObject()
        {
            id = timeLimitMinutes = 0;
            // Unlike the constructor, which leaves passingScore at 0, clearing sets it to 800.
            passingScore = 800;
            description = fileName = number = name = "";
            dateDate = examAuthor = testVersion = "";
            foreach (DataExam exam in exams)
            {
                exam.clearObject();
            }
            try
            {
                // sections is cleared through the application dispatcher so the change runs on the
                // UI thread, where WPF needs collections bound to controls to be changed; any
                // exception is shown in a message box and clearing goes on.
                System.Windows.Application.Current.Dispatcher.Invoke(delegate 
                {
                    sections.Clear();
                });
            }
            catch(Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
            // Each exam has already been cleared above before the list itself is emptied.
            exams.Clear();
        }
    }

    public class DataTestlet
    {
        public DataTestlet() { }
    }
}
