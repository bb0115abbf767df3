/*
 * Describes a test apart from its questions. TestInfo carries the same header fields as DataTest
 * plus the file and result keys, and ExamInfo names an exam with its test id, case study and a
 * list of integers. The manifest groups one TestInfo with the exam list and the sections.
 * TestInfo(DataTest) and DataTest.SetTestInfo copy the same fields in opposite directions.
 */
using System.Collections.ObjectModel;

namespace Player.DataClasses
{
    /// <summary>
    /// Класс для хранения информации о тесте
    /// </summary>
    public class TestManifest
    {
        /// <summary>
        /// Null until assigned, so it must be set before its fields are read.
        /// </summary>
        public TestInfo testInfo = null;
        public ObservableCollection<ExamInfo> examsInfo = new ObservableCollection<ExamInfo>();
        public ObservableCollection<DataSection> sections = new ObservableCollection<DataSection>();

        public TestManifest() { }

        /// <summary>
        /// Класс для хранения информации о тесте
        /// </summary>
        public class TestInfo
        {
            public int id { get; set; }
            public string name { get; set; }
            public string number { get; set; }
            public int passingScore { get; set; }
            public int timeLimitMinutes { get; set; }
            public string description { get; set; }
            public string fileName { get; set; }
            public string testVersion { get; set; }
            public string dateDate { get; set; }
            public string examAuthor { get; set; }
            public string fileKey { get; set; }
            public string resultKey { get; set; }

            public TestInfo()
            {
                // Zeros and empty strings mean no field of a new instance is null.
                id = 0;
                name = "";
                number = "";
                passingScore = 0;
                timeLimitMinutes = 0;
                description = "";
                fileName = "";
                testVersion = "";
                dateDate = "";
                examAuthor = "";
                fileKey = resultKey = "";
            }

            public TestInfo(DataTest dataTest)
            {
                // Copies every header field from dataTest and both keys from dataTest.keys;
                // dataTest and its keys must not be null.
                id = dataTest.id;
                name = dataTest.name;
                number = dataTest.number;
                passingScore = dataTest.passingScore;
                timeLimitMinutes = dataTest.timeLimitMinutes;
                description = dataTest.description;
                fileName = dataTest.fileName;
                testVersion = dataTest.testVersion;
                dateDate = dataTest.dateDate;
                examAuthor = dataTest.examAuthor;
                fileKey = dataTest.keys.fileKey;
                resultKey = dataTest.keys.resultKey;
            }
            ~TestInfo()
            {
            }
        }

        /// <summary>
        /// Класс для хранения информации об экзамене
        /// </summary>
        public class ExamInfo
        {
            public int id { get; set; }
            public string name { get; set; }
            public int testId { get; set; }
            public string caseStudy { get; set; }
            /// <summary>
            /// Starts as an empty list; the setter replaces the whole list rather than adding to
            /// it.
            /// </summary>
            public ObservableCollection<int> questions
            {
                get
                {
                    return _questions;
                }
                set
                {
                    _questions = value;
                }
            }
            private ObservableCollection<int> _questions = new ObservableCollection<int>();
        }
    }
}
